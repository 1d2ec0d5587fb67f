/*
 * Cancels every notification this app has posted, through the system notification manager.
 */
using Android.Content;
using Android.App;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Android.OS;

namespace WorkForce.Android
{
	public static class NotificationHelper
	{
		public static void RemoveAllNotifications(Context context)
		{
			var manager = (NotificationManager)context.GetSystemService(
				Context.NotificationService);
			manager.CancelAll();
		}
	}
}
