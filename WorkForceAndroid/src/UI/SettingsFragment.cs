/*
 * Builds the settings screen from the preferences XML resource and shows the current device IP as
 * the summary of its DEVICE_IP_KEY preference.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using WorkForce.Configuration;

namespace WorkForce.Android.UI
{
	/// <summary>
	/// the Settings fragment
	/// </summary>
	public class SettingsFragment : global::Android.Preferences.PreferenceFragment
	{
		public SettingsFragment ()
		{
		}

		public static readonly string TAG = "SettingsFragment";

		public override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);

			AddPreferencesFromResource (Resource.Xml.preferences);

			var  deviceIpPref = PreferenceScreen.FindPreference ("DEVICE_IP_KEY");

			deviceIpPref.Summary = Settings.DeviceIP;
			// The summary is rewritten on each change, so the screen shows the value just entered
			// rather than the one read when the screen was created.
			deviceIpPref.PreferenceChange += (object sender, global::Android.Preferences.Preference.PreferenceChangeEventArgs e) => {

			e.Preference.Summary = e.NewValue.ToString();
		};
				
	
		}
	
	}
}
