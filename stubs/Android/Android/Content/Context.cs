// Stand-in for Mono.Android's Android.Content.Context: the Android host is not on this machine.
using System;
using System.Collections.Generic;

namespace Android.Content
{
	public class Context : Java.Lang.Object
	{
		public const string ConnectivityService = "connectivity";
		public const string LocationService = "location";
		public const string NotificationService = "notification";
		public const string InputMethodService = "input_method";

		static readonly Dictionary<string, Java.Lang.Object> services = new Dictionary<string, Java.Lang.Object>();

		/// <summary>One system service object per name for the whole process, as on a phone.</summary>
		public virtual Java.Lang.Object GetSystemService(string name)
		{
			lock (services) {
				Java.Lang.Object service;
				if (!services.TryGetValue(name, out service)) {
					service = CreateSystemService(name);
					if (service != null)
						services[name] = service;
				}
				return service;
			}
		}

		static Java.Lang.Object CreateSystemService(string name)
		{
			switch (name) {
			case ConnectivityService: return new Android.Net.ConnectivityManager();
			case LocationService: return new Android.Locations.LocationManager();
			case NotificationService: return new Android.App.NotificationManager();
			case InputMethodService: return new Android.Views.InputMethods.InputMethodManager();
			default: return null;
			}
		}

		public virtual Android.Content.Res.Resources Resources { get { return Android.App.Phone.Res; } }
		public virtual Context ApplicationContext { get { return Android.App.Application.Context; } }
		public virtual Context BaseContext { get { return this; } }
		public Android.Content.PM.PackageManager PackageManager { get { return new Android.Content.PM.PackageManager(); } }
		public string GetString(int resId) { return Resources.GetString(resId); }

		public virtual void StartActivity(Intent intent) { Android.App.Phone.StartActivity(this, intent, -1, null); }
		public void StartActivity(Type type) { StartActivity(new Intent(this, type)); }

		/// <summary>Broadcasts (the media scanner here) have no receiver on this phone.</summary>
		public virtual void SendBroadcast(Intent intent) { }
	}

	public class ContextWrapper : Context
	{
		public ContextWrapper() { }
		/// <summary>
		/// Only BaseContext reaches the wrapped context in this stub; Android's ContextWrapper
		/// forwards its other calls, such as GetSystemService and Resources, to it as well.
		/// </summary>
		public ContextWrapper(Context baseContext) { BaseWrapped = baseContext; }
		internal Context BaseWrapped;
		public override Context BaseContext { get { return BaseWrapped ?? this; } }
	}

	[Flags]
	public enum ActivityFlags { NewTask = 0x10000000, ClearWhenTaskReset = 0x80000 }

	public class DialogClickEventArgs : EventArgs
	{
		public DialogClickEventArgs(int which) { Which = which; }
		public int Which { get; private set; }
	}

	public class DialogKeyEventArgs : EventArgs
	{
		public DialogKeyEventArgs(bool handled, Android.Views.Keycode keyCode, Android.Views.KeyEvent e) { Handled = handled; KeyCode = keyCode; Event = e; }
		public bool Handled { get; set; }
		public Android.Views.Keycode KeyCode { get; private set; }
		public Android.Views.KeyEvent Event { get; private set; }
	}

	/// <summary>Receives broadcast intents; the push stand-in hands messages to the app's service.</summary>
	public abstract class BroadcastReceiver : Java.Lang.Object
	{
		public abstract void OnReceive(Context context, Intent intent);
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class BroadcastReceiverAttribute : Attribute
	{
		public string Permission { get; set; }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class IntentFilterAttribute : Attribute
	{
		public IntentFilterAttribute(string[] actions) { Actions = actions; }
		public string[] Actions { get; private set; }
		public string[] Categories { get; set; }
	}
}
