using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using AndroidDevice;

namespace WorkForce.Tests.App
{
	/// <summary>
	/// The dispatch server run in-process with its shipped data, and the Device the app runs on.
	/// </summary>
	public abstract class DeviceSession : IDisposable
	{
		protected WorkForceServer.Server server = WorkForceServer.Server.Start(0, null);
		protected Device device = new Device { SettleLimit = TimeSpan.FromSeconds(20) };

		public virtual void Dispose()
		{
			server.Stop();
		}

		protected static KeyValuePair<string, string> Pref(string key, string value)
		{
			return new KeyValuePair<string, string>(key, value);
		}

		protected string Login(string user, string password, string vehicle = "TRUCK01")
		{
			device.Run("type auth_login_username " + user);
			device.Run("type auth_login_password " + password);
			device.Run("type auth_login_vehicle " + vehicle);
			return device.Run("tap auth_login_button");
		}

		protected List<string> Calls(string method)
		{
			lock (server.Data.Calls)
				return server.Data.Calls.Where(c => c.Contains(" " + method + "(")).ToList();
		}

		/// <summary>Queued calls reach the server from the queue's own thread.</summary>
		protected List<string> WaitFor(string method, int count)
		{
			for (int i = 0; i < 200 && Calls(method).Count < count; i++)
				Thread.Sleep(100);
			return Calls(method);
		}
	}
}
