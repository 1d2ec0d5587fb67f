using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using AndroidDevice;
using WorkForce.Tests.Runtime;
using Xunit;

namespace WorkForce.Tests.App
{
	/// <summary>
	/// The app started on the Device as the README starts it, its server set to Sandbox.Offline
	/// (no user is logged in, so nothing is called). The app re-points the shared statics (log,
	/// network, databases), so they are set back after each test.
	/// </summary>
	[Collection(SharedStatics.Name)]
	public class StartUpTests : IDisposable
	{
		readonly Device device = new Device { SettleLimit = TimeSpan.FromSeconds(20) };

		string Start()
		{
			return device.Start(new[] { new KeyValuePair<string, string>("SERVER_KEY", Sandbox.Offline.ToString().TrimEnd('/')) });
		}

		public void Dispose()
		{
			Sandbox.SetUpStatics();
		}

		[Fact]
		public void SplashPassesToMasterWhichSendsAnUnauthenticatedUserToLogin()
		{
			string screen = Start();

			Assert.StartsWith("== LoginActivity", screen);
			Assert.Contains("#auth_login_username", screen);
			Assert.Equal(new[] { "MasterActivity", "LoginActivity" }, Phone.Activities.Select(a => a.GetType().Name));
		}

		[Fact]
		public void SettingsScreenOpensFromTheLoginMenuAndEditsTheServerAddress()
		{
			Start();

			Assert.StartsWith("== SettingsActivity", device.Run("menu Settings"));
			device.Run("tap Server");
			device.Run("type edit http://127.0.0.1:2");
			string screen = device.Run("press OK");

			Assert.Contains("#SERVER_KEY \"http://127.0.0.1:2\"", screen);
			Assert.Equal("http://127.0.0.1:2", WorkForce.Configuration.Settings.Server);
		}
	}
}
