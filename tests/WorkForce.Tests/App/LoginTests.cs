using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Android.App;
using AndroidDevice;
using WorkForce.Android;
using WorkForce.BusinessLayer;
using WorkForce.BusinessLayer.Managers;
using WorkForce.Configuration;
using WorkForce.DataAccessLayer;
using WorkForce.Tests.Runtime;
using Xunit;
using AuthenticationManager = WorkForce.BusinessLayer.Managers.AuthenticationManager;

namespace WorkForce.Tests.App
{
	/// <summary>
	/// Start-up, login, settings and logout typed on the Device against the dispatch server run
	/// in-process (its shipped data: jsmith / pass123 / TRUCK01 has three jobs).
	/// </summary>
	[Collection(SharedStatics.Name)]
	public class LoginTests : DeviceSession
	{
		/// <summary>A fresh phone (databases cleared) pointed at url, the service login as shipped.</summary>
		string Start(string url, params KeyValuePair<string, string>[] more)
		{
			// A new process on a phone: nobody is logged in.
			AuthenticationManager.current = null;
			device = new Device { SettleLimit = TimeSpan.FromSeconds(20) };
			var prefs = new List<KeyValuePair<string, string>> { Pref("SERVER_KEY", url), Pref("CLEAR_DB_KEY", "true"),
				Pref("USER_NAME_KEY", "PDA"), Pref("PASSWORD_KEY", "PDA") };
			return device.Start(prefs.Concat(more));
		}

		/// <summary>
		/// Carries out the commands, each settling only briefly, while the server holds back its
		/// login answers; true when the commands were done before any login was answered.
		/// </summary>
		bool NoLoginAnswerDuring(Action commands)
		{
			var busy = new ManualResetEvent(false);
			var release = new ManualResetEvent(false);
			var holder = new Thread(() => { lock (server.Data) { busy.Set(); release.WaitOne(5000); } });
			holder.Start();
			busy.WaitOne();
			device.SettleLimit = TimeSpan.FromMilliseconds(300);
			commands();
			bool none = Calls("LoginAndRegister").Count == 0;
			release.Set();
			holder.Join();
			device.SettleLimit = TimeSpan.FromSeconds(20);
			return none;
		}

		static string ClosedServer()
		{
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return "http://127.0.0.1:" + port;
		}

		[Fact]
		public void FirstStartSetsUpTheAppAndASecondStartReplaysTheQueuedUpdates()
		{
			// First start: nothing answers, so a device ping stays in the update queue (this host
			// has no wlan0, so init itself finds no WiFi IP to ping with).
			Start(ClosedServer());
			new TaskQueueDevicePing("Dev123", "10.1.2.3").Enqueue();
			string screen = device.Start(new[] { Pref("SERVER_KEY", server.Url), Pref("CLEAR_DB_KEY", "false") });

			Assert.StartsWith("== LoginActivity", screen);
			string home = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
			Assert.True(File.Exists(Path.Combine(home, "WorkForceAndroid")) && File.Exists(Path.Combine(home, "Mivoza")));
			Assert.Single(AuthenticationRepository.FindByUsername("admin"));
			Assert.Equal("Dev123", Settings.DeviceID);
			Assert.Contains("DevicePing(Dev123 (10.1.2.3)) -> True", WaitFor("DevicePing", 1)[0]);
			Assert.NotEmpty(WaitFor("RegisterDeviceIDForNotifications", 1));
		}

		[Fact]
		public void BlankServiceUsernameStopsInitUntilItIsSetAndTheNextCallRetries()
		{
			Start(server.Url, Pref("USER_NAME_KEY", ""));
			Thread.Sleep(500);
			Assert.Empty(Calls("RegisterDeviceIDForNotifications"));

			Settings.Username = "PDA";
			Phone.RunOnUi(() => WorkForceApplication.getApplication());

			Assert.Single(WaitFor("RegisterDeviceIDForNotifications", 1));
		}

		[Fact]
		public void LoginNeedsAllFieldsShowsTheServersRefusalAndDownloadsTheDriversWork()
		{
			Start(server.Url, Pref("JOB_DUE_DATE_FORMAT_KEY", "dd/MM/yyyy hh:mm"));
			Assert.Contains("dialog \"Exit Application\"", device.Run("back"));
			device.Run("press Cancel");

			string screen = Login("jsmith", "pass123", "");
			Assert.Contains("#auth_login_vehicle [edit] \"\" hint \"Vehicle\" error \"This field is required\"", screen);
			Assert.Empty(Calls("LoginAndRegister"));

			screen = Login("jsmith", "wrong");
			Assert.Contains("error \"Invalid username or password\"", screen);

			screen = Login("jsmith", "pass123");
			Assert.StartsWith("== MasterActivity", screen);
			Assert.Contains("tabs: [Jobs]", screen);
			Assert.Contains("\"JOB-1003\"", screen);
			Assert.NotEmpty(CodeTableManager.GetCodes(CodeTableManager.PDA_CONFIG_CODE_TABLE_NAME));
			// The PDA config table's JobDueDateFormat is applied.
			Assert.Equal("dd/MM/yyyy HH:mm", Settings.JobDueDateFormat);
			Assert.Single(Calls("GetItemTypes"));
			Assert.Single(Calls("GetAssigneeJobs"));
		}

		/// <summary>Back during a login waited on the UI thread until the whole login was done.</summary>
		[Fact]
		public void BackDuringALoginDoesNotWaitForIt()
		{
			Start(server.Url);
			Assert.True(NoLoginAnswerDuring(() => { Login("jsmith", "pass123"); device.Run("back"); }));
			Assert.StartsWith("== MasterActivity", device.Run("screen"));
		}

		/// <summary>
		/// The test screen's button pinged and logged on, on the UI thread, at a fixed address with
		/// a service login written in the code.
		/// </summary>
		[Fact]
		public void TestScreenButtonCallsTheServerOfTheSettingsOffTheUiThread()
		{
			Start(server.Url);
			Phone.RunOnUi(() => Phone.Top.StartActivity(typeof(MainActivity)));
			Assert.Contains("#myButton", device.Run("screen"));
			Assert.True(NoLoginAnswerDuring(() => device.Run("tap myButton")));
			device.Run("screen");
			Assert.Contains("DevicePing(Dev123 (192.168.1.1)) -> True", Calls("DevicePing").Single());
			Assert.Contains("t/Test) -> refused", Calls("LoginAndRegister").Single());
		}

		/// <summary>
		/// A mistyped password before the good login used to be what was stored (the server
		/// sends none with a refusal), so the real one was refused offline.
		/// </summary>
		[Fact]
		public void OfflineLoginTakesTheLastGoodOnlineCredentialsOnly()
		{
			Start(server.Url);
			Login("jsmith", "wrong");
			Login("jsmith", "pass123");
			device.Run("menu Logout");
			device.Run("press YES");
			server.Stop();

			Assert.Contains("error \"Failed to Logon locally - check username and password.\"", Login("jsmith", "wrong"));
			string screen = Login("jsmith", "pass123");
			Assert.StartsWith("== MasterActivity", screen);
			Assert.Contains("\"JOB-1001\"", screen);
		}

		[Fact]
		public void SettingsShowTheDeviceIpAndAChangedServerIsUsedOnTheNextStart()
		{
			Start(ClosedServer());
			Settings.DeviceIP = "10.1.2.3";
			Assert.Contains("#title \"Device IP\"  #summary \"10.1.2.3\"", device.Run("menu Settings"));
			device.Run("tap Server");
			device.Run("type edit " + server.Url);
			device.Run("press OK");
			device.Run("back");

			Assert.StartsWith("== LoginActivity", new Device { SettleLimit = TimeSpan.FromSeconds(20) }.Start());
			Assert.Single(WaitFor("RegisterDeviceIDForNotifications", 1));
		}

		[Fact]
		public void LogoutAfterItsConfirmTellsTheServerAndStopsGps()
		{
			Start(server.Url);
			Login("jsmith", "pass123");
			for (int i = 0; i < 5; i++)
				device.Run("gps -37.81 144.96");
			Assert.Single(WaitFor("ReportGeoPositions", 1));

			device.Run("menu Logout");
			Assert.StartsWith("== MasterActivity", device.Run("press NO"));
			device.Run("menu Logout");
			Assert.StartsWith("== LoginActivity", device.Run("press YES"));
			Assert.Single(Calls("LogoffAndDeRegister"));

			for (int i = 0; i < 5; i++)
				device.Run("gps -37.81 144.96");
			Thread.Sleep(500);
			Assert.Single(Calls("ReportGeoPositions"));
		}
	}
}
