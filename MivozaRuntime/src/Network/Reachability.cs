using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;

using Mivoza.Runtime.DataLayer;
using Mivoza.Runtime.Logging;

namespace Mivoza.Runtime.Network
{
    /// <summary>
    /// 该类用于检查网络是否已连接，是WIFI连接还是DATA连接等。
    /// 比如这样可以实现查询服务状态和网络服务是否可用。
    /// </summary>

    using global::Android.Content;
	using global::Android.Runtime;
	using global::Android.Views;
	using global::Android.Widget;
	using global::Android.OS;
	using global::Android.Net;
	using global::Android.App;

	/// <summary>
	/// Implementing Android Network Checking
	/// </summary>
    public class Reachability : IDisposable, IReachability
    {
		protected int HostPort;
		protected string HostName = "www.google.com";
		// Leave the Timeout at 5 seconds to allow for DNS lookup to complete
		protected int Timeout = 5000;
		// Local net 169.254.0.0 in network byte order
		protected readonly byte[] LocalNetNum = { 0xa9, 0xfe, 0, 0 };

		protected const bool DefaultHasWWAN = true;

		protected Context Context;
		protected ConnectivityManager connectivityManager;
		private NetworkStatus currentNetworkStatus = NetworkStatus.NotConnected;

		/// <summary>
		/// With monitor set, detection and the event subscription run on a task, so both happen
		/// after this constructor returns.
		/// </summary>
		protected Reachability(Context context, string host, int port, int timeout, bool monitor, bool hasWWAN)
		{
			Context = context;
			HostName = host;
			HostPort = port;
			// A timeout of 0 or less keeps the 5000 ms default; the public constructors always
			// pass 0.
			Timeout = timeout > 0 ?
				timeout :
				Timeout;
			HasWWAN = hasWWAN;
			AllowWWAN = true; // everyone is allowed to use the WWAN by default

			connectivityManager = (ConnectivityManager)Context.GetSystemService(Context.ConnectivityService);

			if (monitor) {
				Task.Factory.StartNew (() => {
					currentNetworkStatus = DetectNetwork ();
					// The polling thread starts here only if a network is already up; otherwise
					// HandleDefaultNetworkActive starts it once one appears.
					if (currentNetworkStatus != NetworkStatus.NotConnected) {
						StartReachabilityMonitor ();
					}
					connectivityManager.DefaultNetworkActive += this.HandleDefaultNetworkActive;
				});
			}
		}

		public Reachability (Context context, string hostname, bool monitor, bool hasWWAN = true)
			: this(context, hostname, 0, 0, monitor, hasWWAN)
		{
		}
		public Reachability (Context context, string hostname, int port, bool monitor, bool hasWWAN = true)
			: this(context, hostname, port, 0, monitor, hasWWAN)
		{
		}
		/// <summary>
		/// Uri.Port gives the scheme's default port when the URI names none, so an http URI always
		/// gets a TCP check on port 80.
		/// </summary>
		public Reachability (Context context, System.Uri uri, bool monitor, bool hasWWAN = true)
			: this(context, uri.Host, uri.Port, 0, monitor, hasWWAN)
		{
		}

		public event EventHandler<ReachabilityEventArgs> ReachabilityUpdated;

		protected bool HasWWAN { get; set; }
		public bool AllowWWAN { get; set; }

		/// <summary>
		/// This is a very simple method of checking if you are connected to a WAN or an AdHoc
		/// network and punt if you are not. It is adapted from the SimplePing example in Apple's
		/// "iPhone Reachability" example code.
		/// </summary>
		/// <returns>A new Reachability object bound to 0.0.0.0.</returns>
		/// <param name="hasWWAN">if set to <c>true</c> this device has an internal cellular WWAN radio.</param>
		public static Reachability ReachabilityForInternet (Context context, bool hasWWAN = true)
		{
			// c# doesn't have a super class for SockAddrIn like it does sockaddr,
			IPAddress address = new IPAddress (0L);

			// Port 0 means GetIsReachable only resolves the name and never opens a socket.
			return new Reachability (context, "0.0.0.0", false, hasWWAN);
		}

		public static Reachability ReachabilityForLocalWiFi (Context context, bool hasWWAN = true)
		{
			return new Reachability (context, "169.254.0.0", false, hasWWAN);
		}

		/// <summary>
		/// Each call runs a full CurrentStatus check, which can block for several connect timeouts.
		/// </summary>
		public virtual string GetReachabilityString ()
		{
			switch (this.CurrentStatus) {
			case ReachabilityStatus.ViaWWAN:
				return "Cellular";
			case ReachabilityStatus.ViaWiFi:
				return "WiFi";
			default:
				return "No Connection";
			}
		}

		/// <summary>
		/// 监听网络情况改变。
		/// </summary>
		void HandleDefaultNetworkActive (object sender, EventArgs e)
		{
			// The event fires only when the detected network type changes. It carries
			// CurrentStatus, which runs its own reachability check.
			var currentStatus = this.DetectNetwork ();
			if (currentNetworkStatus != currentStatus) {
				if (currentNetworkStatus == NetworkStatus.NotConnected) {
					StartReachabilityMonitor ();
				} else if (currentStatus == NetworkStatus.NotConnected) {
					StopReachabilityMonitor ();
				}

				currentNetworkStatus = currentStatus;

				if (ReachabilityUpdated != null)
					ReachabilityUpdated (this, new ReachabilityEventArgs (this.CurrentStatus));
			}
		}

		private Thread ReachabilityMonitorThread;
		/// <summary>
		/// Synchronized locks on this instance, so start and stop cannot interleave.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		private void StartReachabilityMonitor ()
		{
			ReachabilityMonitorThread = new Thread (() => {
				try {
					// Starting from NotReachable means the first pass raises the event only if the
					// host is already reachable.
					var _lastStatus = ReachabilityStatus.NotReachable;
					while (true) {
						try {
							var s = this.CurrentStatus;
							if (s != _lastStatus) {
								_lastStatus = s;
								if (ReachabilityUpdated != null)
									ReachabilityUpdated (this, new ReachabilityEventArgs (s));
							}
						} 
						catch (ThreadAbortException ex) {
							throw ex;
						}
						catch(Exception ex) {
							Mivoza.Runtime.Logging.Log.LogErrorStr("ReachabilityMonitor Error", ex);
						}
						// Polls every 10 seconds. One pass can call GetIsReachable up to three
						// times, so with a port set it may take 15 s before sleeping.
						Thread.Sleep(10000);
					}
				} catch (ThreadAbortException) {
					Mivoza.Runtime.Logging.Log.LogWarn ("ReachabilityMonitor Thread Abort Received");
				}
			});
			ReachabilityMonitorThread.IsBackground = true;
			ReachabilityMonitorThread.Name = "ReachabilityMonitor";
			ReachabilityMonitorThread.Start ();
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		private void StopReachabilityMonitor ()
		{
			if (ReachabilityMonitorThread != null) {
				try {
					ReachabilityMonitorThread.Abort ();
					ReachabilityMonitorThread = null;
				} catch {
				}
			}
		}

		/// <summary>
		/// With port 0 this is true whenever the name resolves; with a port it also needs a TCP
		/// connect within Timeout ms.
		/// </summary>
		public virtual bool IsReachable {
			get { 
				return GetIsReachable (HostName, HostPort, Timeout); 
			}
		}
		public virtual bool IsReachableViaWWAN {
			get {
				// First check the WWAN property.. Need a way to verify if this device has a WWAN radio. Will let user set that.
				if (!HasWWAN)
					return false;

				return DetectNetwork () == NetworkStatus.ViaWWAN 
					&& IsReachable;
			}
		}
		public virtual bool IsReachableViaWiFi {
			get { 
				return DetectNetwork () == NetworkStatus.ViaWiFi
					&& IsReachable;
			}
		}
		/// <summary>
		/// Example: cellular and Wi-Fi both connected gives ViaWWAN, because DetectNetwork checks
		/// cellular first and so IsReachableViaWiFi is false.
		/// </summary>
		public virtual ReachabilityStatus CurrentStatus {
			get {
				// Next we check to see if we have access to a network at all
				if (!IsReachable)
					return ReachabilityStatus.NotReachable;

				// Finally we check what type of network we are on
				if (IsReachableViaWiFi)
					return ReachabilityStatus.ViaWiFi;
				if (IsReachableViaWWAN)
					return ReachabilityStatus.ViaWWAN;

				// Reached when the host answers but the network is ViaOther, or is cellular while
				// HasWWAN is false.
				return ReachabilityStatus.NotReachable;
			}
		}

		#region IDisposable Members

		/// <summary>
		///	Dispose of any resources that the current instance might use.
		/// </summary>
		~Reachability ()
		{
			this.Dispose (false);
		}

		public void Dispose ()
		{
			this.Dispose (true);
			GC.SuppressFinalize (this);
		}

		bool _disposed;

		/// <summary>
		/// Dispose of any resources that the current instance might use.
		/// </summary>
		/// <param name="disposing">true if managed objects should be disposed, otherwise false.</param>
		protected virtual void Dispose (bool disposing)
		{
			// Makes repeated Dispose calls, and the finalizer after Dispose, no-ops.
			if (_disposed) {
				return;
			}

			connectivityManager.DefaultNetworkActive -= this.HandleDefaultNetworkActive;
			this.StopReachabilityMonitor ();

			_disposed = true;
		}

		#endregion
    

		/// <summary>
		/// Determines if an IP/host is reachable from this device
		/// </summary>
		/// <returns><c>true</c>, if the IP/host is reachable, <c>false</c> otherwise.</returns>
		/// <param name="host">The IP address or hostname.</param>
		/// <param name="port">The port of the host to connect on. (0 for ICMP)</param>
		/// <param name="timeout">The number of milliseconds to try to connect.</param>
		private bool GetIsReachable(string host, int port, int timeout)
		{
			//ping? It's not supported on Android without the root permission.

			try {
				// A name that does not resolve throws UnknownHostException and yields false.
				Java.Net.InetAddress addr = Java.Net.InetAddress.GetByName(host);
				if (addr != null) {
					NetworkUtility.Instance.GetDeviceWANIP();
				}
			} catch (Java.Net.UnknownHostException e) {
				return false;
			}  

			if (port > 0)
			{
				try
				{
					using (var socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp))
					{
						var result = socket.BeginConnect(host, port, null, null);

						// Waits at most timeout ms. A connect still pending then counts as
						// unreachable and is dropped when the socket is disposed.
						var success = result.AsyncWaitHandle.WaitOne(timeout, true);
						return success && socket.Connected;
					}
				}
				catch(Exception ex)
				{
					// Refused connections and other socket errors all count as unreachable.
					Log.LogError("Reachability::GetIsReachable Failed " + ex.Message);
					return false;
				}
			} 

			return true;

		}
			
		/// <summary>
		/// Detect the connected network type.
		/// </summary>
		/// <returns>The network type ID.</returns>
		private NetworkStatus DetectNetwork ()
		{
			try {
				var activeConnection = connectivityManager.ActiveNetworkInfo;
				// A null ActiveNetworkInfo means there is no active network at all.
				if (activeConnection == null || !activeConnection.IsConnected) 
					return NetworkStatus.NotConnected;

				// Cellular is checked before Wi-Fi, so a device with both up reports ViaWWAN. A
				// device without one of the two radios gets null network info for that type.
				var cellState = connectivityManager.GetNetworkInfo (ConnectivityType.Mobile)?.GetState ();
				if (cellState == NetworkInfo.State.Connected) {
					return NetworkStatus.ViaWWAN;
				}

				var wiFiState = connectivityManager.GetNetworkInfo (ConnectivityType.Wifi)?.GetState ();
				if (wiFiState == NetworkInfo.State.Connected) {
					return NetworkStatus.ViaWiFi;
				}
			} catch (Exception ex) {
				Mivoza.Runtime.Logging.Log.LogErrorStr("DetectNetwork - Error", ex);
				return NetworkStatus.NotConnected;
			}

			// Connected, but neither cellular nor Wi-Fi reports Connected.
			return NetworkStatus.ViaOther;
		}
	}
}
