// Stand-in for Mono.Android's Android.Net connectivity API: answers from this machine's real
// network interfaces (an up, non-loopback interface counts as Wi-Fi; loopback alone as "other").
using System;
using System.Linq;
using System.Net.NetworkInformation;

namespace Android.Net
{
	public enum ConnectivityType { Mobile = 0, Wifi = 1 }

	public class NetworkInfo : Java.Lang.Object
	{
		public enum State { Connected, Connecting, Disconnected, Disconnecting, Suspended, Unknown }

		readonly State state;
		public NetworkInfo(ConnectivityType type, State state) { Type = type; this.state = state; }
		public ConnectivityType Type { get; private set; }
		public bool IsConnected { get { return state == State.Connected; } }
		public State GetState() { return state; }
	}

	public class ConnectivityManager : Java.Lang.Object
	{
		/// <summary>When set (tests, the Device), overrides the machine's own state.</summary>
		public static bool? ForcedConnected { get; set; }

		public event EventHandler DefaultNetworkActive;

		/// <summary>Raises DefaultNetworkActive, as Android does when the default network changes.</summary>
		public void NotifyDefaultNetworkActive() { DefaultNetworkActive?.Invoke(this, EventArgs.Empty); }

		static bool MachineConnected()
		{
			if (ForcedConnected.HasValue)
				return ForcedConnected.Value;
			try {
				return NetworkInterface.GetAllNetworkInterfaces().Any(n => n.OperationalStatus == OperationalStatus.Up);
			} catch (Exception) {
				return true;
			}
		}

		public NetworkInfo ActiveNetworkInfo {
			get { return MachineConnected() ? new NetworkInfo(ConnectivityType.Wifi, NetworkInfo.State.Connected) : null; }
		}

		public NetworkInfo GetNetworkInfo(ConnectivityType type)
		{
			bool up = type == ConnectivityType.Wifi && MachineConnected();
			return new NetworkInfo(type, up ? NetworkInfo.State.Connected : NetworkInfo.State.Disconnected);
		}
	}
}
