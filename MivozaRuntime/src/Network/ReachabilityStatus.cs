namespace Mivoza.Runtime.Network
{
    /// <summary>
    /// There is no separate value for other links. Non-WWAN routes count as ViaWiFi.
    /// </summary>
    public enum ReachabilityStatus
    {
        /// <summary>
        /// Not reachable.
        /// </summary>
        NotReachable = 0,

        /// <summary>
        /// Reachable by WiFi or other non-WWAN means.
        /// </summary>
        ViaWiFi = 1,

        /// <summary>
        /// Reachable by WWAN.
        /// </summary>
        ViaWWAN = 2
    }
}
