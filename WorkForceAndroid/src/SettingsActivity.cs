/*
 * Shows the settings screen. Redirect starts this activity from any given context, and OnCreate
 * replaces the window's content area with a new SettingsFragment.
 */
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Preferences;

using WorkForce.Android.UI;

using String = System.String;

namespace WorkForce.Android
{

	/// <summary>Activity for App Settings</summary>
	[Activity(Label = "Settings")]
	public class SettingsActivity : PreferenceActivity
	{
		public SettingsActivity() : base()
		{
		}

		public static void Redirect( global::Android.Content.Context context )
		{
			Intent intent = new Intent( context, typeof( SettingsActivity ) );
			context.StartActivity( intent );
		}

		protected override void OnCreate (Bundle bundle)
		{
			// The base call runs before the fragment transaction, because an activity's OnCreate
			// must call through to its base first.
			base.OnCreate (bundle); 

			// Display the fragment as the main content.
			FragmentManager.BeginTransaction().Replace(global::Android.Resource.Id.Content,
				new SettingsFragment()).Commit();
		}
	}
}
