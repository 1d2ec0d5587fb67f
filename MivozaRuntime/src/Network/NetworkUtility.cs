/*
 * Network helper for the whole process, built as a lazily created singleton that must be
 * initialised with an Android context and a server URI. Once set up, it reports whether that
 * server is reachable, the connection type and the device's IPv4 addresses. It also keeps a
 * lock-guarded count of active network operations that switches an activity-indicator callback on
 * at the first and off when none remain.
 */
using System;
using Android.Content;
using System.Net.NetworkInformation;
using System.Linq;
using System.Threading;
using System.Net.Sockets;

namespace Mivoza.Runtime.Network
{
    public class NetworkUtility
    {
        private static NetworkUtility instance;
        
        /// <summary>
        /// Number of active network operations; kept at zero or above and changed only under the
        /// writer lock.
        /// </summary>
        private int Connections;

        private ReaderWriterLock rwl = new ReaderWriterLock();

        private Uri mUri;
        private Context mContext;

        /// <summary>
        /// Optional callback that receives true when the count rises from 0 and false when it falls
        /// to 0; when null, no indicator is shown.
        /// </summary>
        public Action<bool> ShowNetworkActivityIndicator;

        private NetworkUtility ()
        {            
        }
        
        /// <summary>
        /// The first read creates the instance without checks; later reads throw until Initialise
        /// has set a non-null context and URI, so Initialise must follow the first read before any
        /// other access.
        /// </summary>
        public static NetworkUtility Instance
        {
            get{
                if (instance == null) {
                    instance = new NetworkUtility ();                    
                }
                else if(instance.mUri == null || instance.mContext == null)
                {
                    throw new InvalidOperationException("Class not initialised!");
                }
                return instance;
            }
        }

        /// <summary>
        /// Writes through the static instance; both values are used by IsServerAvailable and
        /// GetNetworkType.
        /// </summary>
        public void Initialise(Context context, Uri uri)
        {
            instance.mContext = context;
            instance.mUri = uri;
        }

        public void AddNetworkConnection ()
        {
            try {
                try {
                    // Takes a reader lock, then upgrades it; a lock timeout after one second
                    // throws, is caught below, and the count is left unchanged.
                    rwl.AcquireReaderLock (TimeSpan.FromSeconds (1));
                    LockCookie lc = new LockCookie ();
                    try {
                        // The indicator is raised before the count is incremented, under the
                        // writer lock, so a concurrent remove cannot hide it in between.
                        lc = rwl.UpgradeToWriterLock (TimeSpan.FromSeconds (1));
                        if (Connections == 0 && ShowNetworkActivityIndicator != null) {
                            ShowNetworkActivityIndicator(true);
                        }
                        Connections = Connections + 1;
                    } finally {
                        // Downgrades only if the upgrade succeeded, returning to the reader lock
                        // that ReleaseLock then frees.
                        if (rwl.IsWriterLockHeld) {
                            rwl.DowngradeFromWriterLock(ref lc);
                        }
                    }
                } catch (Exception) {
                }
            } finally {
                rwl.ReleaseLock ();
            }
        }

        public void RemoveNetworkConnection ()
        {
            try {
                try {
                    rwl.AcquireReaderLock (TimeSpan.FromSeconds (1));
                    LockCookie lc = new LockCookie ();
                    try {
                        lc = rwl.UpgradeToWriterLock (TimeSpan.FromSeconds (1));
                        Connections = Connections - 1;
						// Clamps extra removes: with a count of 0, a remove gives -1, which is
						// reset to 0, and the indicator is switched off again.
						if (Connections < 0) {                        
							Connections = 0;
						}
						if (Connections <= 0 && ShowNetworkActivityIndicator != null) {
							ShowNetworkActivityIndicator(false);
						}
                    } finally {
                        if (rwl.IsWriterLockHeld) {
                            rwl.DowngradeFromWriterLock(ref lc);
                        }
                    }
                } catch (Exception) {
                }
            } finally {
                rwl.ReleaseLock ();
            }
        }
        
        public bool IsOnline()
        {
            if(IsServerAvailable())
            {
                return true;
            }
            return false;
        }

        public bool IsServerAvailable ()
        {
            // A fresh Reachability is built for the stored context and URI on each call and
            // disposed after IsReachable is read.
            using (Reachability r = new Reachability(this.mContext, this.mUri, false, true)) {
                return r.IsReachable;
            }
        }               

        public string GetNetworkType()
        {
            return Reachability.ReachabilityForInternet(this.mContext, true).GetReachabilityString();                      
        }

        public string GetDeviceWiFiIP()
        {
            // Returns the first IPv4 address of the interface named exactly wlan0, or an empty
            // string if that interface or an IPv4 address on it is absent; IPv6 addresses are
            // skipped.
            var wifiName = "wlan0";
            var wifiInterfaceList = from x in NetworkInterface.GetAllNetworkInterfaces()
                where x.Name.Equals(wifiName)                
                select x;

            if (wifiInterfaceList.Count() > 0) 
            {
                var allIPv4Addr = from x in wifiInterfaceList.First().GetIPProperties().UnicastAddresses
                                  where x.Address.AddressFamily == AddressFamily.InterNetwork
                    select x;

                if (allIPv4Addr.Count() > 0) 
                {
                    return allIPv4Addr.First().Address.ToString();
                }
            }
            return string.Empty;
        }

        public string GetDeviceWANIP()
        {
            // Same lookup as GetDeviceWiFiIP, but on the interface named ppp0.
            var wwanName = "ppp0";
            var wwanInterfaceList = from x in NetworkInterface.GetAllNetworkInterfaces()
                where x.Name.Equals(wwanName)                
                select x;

            if (wwanInterfaceList.Count() > 0) 
            {
                var allIPv4Addr = from x in wwanInterfaceList.First().GetIPProperties().UnicastAddresses
                                  where x.Address.AddressFamily == AddressFamily.InterNetwork
                    select x;

                if (allIPv4Addr.Count() > 0) 
                {
                    return allIPv4Addr.First().Address.ToString();
                }
            }
            return string.Empty;
        }
    }
}
