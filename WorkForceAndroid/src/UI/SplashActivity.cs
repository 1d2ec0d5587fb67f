/*
 * Shows the splash layout for about a second, then opens MasterActivity and closes itself.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Runtime;

using WorkForce.Core;
using Android.Content.PM;
using System.Threading.Tasks;
using System.Threading;
using Android.Locations;
using WorkForce.Android.UI;

namespace WorkForce.Android.UI
{
	[Activity (Theme = "@style/Theme.Splash", MainLauncher = true, NoHistory = true)]			
	public class SplashActivity : Activity
	{
		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);

			SetContentView (Resource.Layout.Splash);

			Task.Factory.StartNew(() => 
				{
					// Sleeping on a background task keeps the UI thread free to draw the splash;
					// starting the activity must happen back on the UI thread.
					Thread.Sleep(1000);
					RunOnUiThread(()=>
						{
							StartActivity(typeof(MasterActivity));
							Finish();
						});
				});
		}
	}
}
