// Stand-in for Mono.Android's notifications: NotificationManager keeps what is posted so the Device
// can show it and open it; PendingIntent starts its intent when the notification is opened.
using System;
using System.Linq;
using Android.Content;

namespace Android.App
{
	[Flags]
	public enum NotificationDefaults { Sound = 1, Vibrate = 2, Lights = 4, All = -1 }
	[Flags]
	public enum PendingIntentFlags { UpdateCurrent = 0x8000000 }

	public class Notification : Java.Lang.Object
	{
		internal string Title, Text;
		internal int Number;
		internal bool AutoCancel;
		internal PendingIntent ContentIntent;
	}

	public class NotificationManager : Java.Lang.Object
	{
		/// <summary>A notification with the same id replaces the earlier one.</summary>
		public void Notify(int id, Notification notification)
		{
			lock (Phone.Notifications) {
				Phone.Notifications.RemoveAll(n => n.Key == id);
				Phone.Notifications.Add(new System.Collections.Generic.KeyValuePair<int, Notification>(id, notification));
			}
		}

		public void CancelAll() { lock (Phone.Notifications) Phone.Notifications.Clear(); }
	}

	public class PendingIntent : Java.Lang.Object
	{
		readonly Context context;
		readonly Intent intent;
		PendingIntent(Context context, Intent intent) { this.context = context; this.intent = intent; }

		public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
		{
			return new PendingIntent(context, intent);
		}

		public void Send() { context.StartActivity(intent); }
	}
}

namespace Android.Support.V4.App
{
	public class NotificationCompat
	{
		public class Builder : Java.Lang.Object
		{
			readonly Android.App.Notification n = new Android.App.Notification();
			public Builder(Context context) { }
			public Builder SetAutoCancel(bool autoCancel) { n.AutoCancel = autoCancel; return this; }
			public Builder SetContentTitle(string title) { n.Title = title; return this; }
			public Builder SetContentText(string text) { n.Text = text; return this; }
			public Builder SetNumber(int number) { n.Number = number; return this; }
			public Builder SetSmallIcon(int icon) { return this; }
			public Builder SetContentIntent(Android.App.PendingIntent intent) { n.ContentIntent = intent; return this; }
			/// <summary>Full-screen intents show only on a locked screen; this phone is never locked.</summary>
			public Builder SetFullScreenIntent(Android.App.PendingIntent intent, bool highPriority) { return this; }
			public Builder SetDefaults(int defaults) { return this; }
			public Android.App.Notification Build() { return n; }
		}
	}
}

namespace Android.Support.V4.Content
{
	// Imported by the app but nothing of it is used; this keeps the namespace present.
	internal static class NamespacePresent { }
}
