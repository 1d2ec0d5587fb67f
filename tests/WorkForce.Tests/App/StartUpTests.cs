using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Android.App;
using AndroidDevice;
using WorkForce.Tests.Runtime;
using Xunit;

namespace WorkForce.Tests.App
{
	/// <summary>
	/// The app started on the Device as the README starts it, pointed at a server address on
	/// 127.0.0.1 where nothing answers (no user is logged in, so no call is needed).
	/// </summary>
	[Collection(SharedStatics.Name)]
	public class StartUpTests
	{
		static string ClosedServer()
		{
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return "http://127.0.0.1:" + port;
		}

		static Device StartDevice(out string screen)
		{
			var device = new Device { SettleLimit = TimeSpan.FromSeconds(20) };
			screen = device.Start(new[] { new KeyValuePair<string, string>("SERVER_KEY", ClosedServer()) });
			return device;
		}

		[Fact]
		public void SplashPassesToMasterWhichSendsAnUnauthenticatedUserToLogin()
		{
			string screen;
			StartDevice(out screen);

			Assert.StartsWith("== LoginActivity", screen);
			Assert.Contains("#auth_login_username", screen);
			Assert.Equal(new[] { "MasterActivity", "LoginActivity" }, Phone.Activities.Select(a => a.GetType().Name));
		}

		[Fact]
		public void SettingsScreenOpensFromTheLoginMenuAndEditsTheServerAddress()
		{
			string screen;
			var device = StartDevice(out screen);

			Assert.StartsWith("== SettingsActivity", device.Run("menu Settings"));
			device.Run("tap Server");
			device.Run("type edit http://127.0.0.1:1");
			screen = device.Run("press OK");

			Assert.Contains("#SERVER_KEY \"http://127.0.0.1:1\"", screen);
			Assert.Equal("http://127.0.0.1:1", WorkForce.Configuration.Settings.Server);
		}
	}
}
