/*
 * Startup activity that sets up the local database and admin user, then shows the main layout. Its
 * button pings the security service and tries a logon on a background task, logging each outcome.
 * Database errors are caught, so the layout still loads.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Widget;
using Android.OS;

namespace WorkForce.Android
{
	[Activity (Label = "WorkForce", Icon = "@drawable/icon")]
	public class MainActivity : Activity
	{
		protected override void OnCreate(Bundle bundle)
		{            
			base.OnCreate(bundle);
			try
			{
				// Runs before the layout is set, so a database error cannot stop the screen from
				// appearing.
				InitialiseDatabase();
			}
			catch (Exception exe) {
			}


			SetContentView (Resource.Layout.Main);

			Button button = FindViewById<Button> (Resource.Id.myButton);
			
			button.Click += delegate {

				// The ping and the logon are network calls, so they run off the UI thread.
				Task.Factory.StartNew (() => {
					// Settings are applied before the wrapper is built, so the ping below uses the
					// server and service login of the app's settings.
					Services.HessianSecurityWrapper.SetSettings(
						Configuration.Settings.Server,
						"/mobile-security",
						Configuration.Settings.Username,
						Configuration.Settings.Password);
					Services.HessianSecurityWrapper hsw = new Services.HessianSecurityWrapper();
					try{
						// A ping failure is only logged; the logon below is attempted either way.
						bool successPing = hsw.DevicePing("Dev123","192.168.1.1");
						Mivoza.Runtime.Logging.Log.LogInfo("Device Piug Success");
					}catch (Exception exe){
						Mivoza.Runtime.Logging.Log.LogError(exe);
					}
					// The result is written to the log only; nothing on screen changes, since this
					// code runs off the UI thread.
					au.com.pelreza.mobile.securitymanagement.Authentication auth  = BusinessLayer.Managers.AuthenticationManager.Logon("t","t","Test");
					if(auth.IsAuthenticated){
						Mivoza.Runtime.Logging.Log.LogInfo("Authenticated user " + auth.Username + " DriverGUID is " + auth.DriverGUID);
					}else{
						Mivoza.Runtime.Logging.Log.LogInfo("Failed to Authenticate User " + auth.Username + " Reason is " + auth.Error);
					}
				});

			};

			
		}

		/// <summary>
		/// The admin user is created only after the database helper is built, so if that
		/// constructor throws, CreateAdminUser is skipped and the error is logged.
		/// </summary>
		void InitialiseDatabase()
		{
			try{
				var db = new DataLayer.DatabaseHelper ("WorkForceAndroid", Configuration.Settings.ClearDB);
				Mivoza.Runtime.Logging.Log.LogInfo("WorkForce Database Created here - " + db.DBPath);
				Mivoza.Runtime.Logging.Logger.LogInfo("WorkForce Database Created here - " + db.DBPath);
				WorkForce.BusinessLayer.Managers.AuthenticationManager.CreateAdminUser();
			}catch(Exception exe){

				Console.WriteLine(exe);
				Mivoza.Runtime.Logging.Log.LogError(exe);
			}

		}
	}
}
