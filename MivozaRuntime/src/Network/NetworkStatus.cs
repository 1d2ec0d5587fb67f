namespace Mivoza.Runtime.Network
{
    /// <summary>
    /// Ways the device can be connected. NotConnected is 0, the enum's default value.
    /// </summary>
    public enum NetworkStatus
    {
        /// <summary>
        /// Device is not connected.
        /// </summary>
        NotConnected = 0,

        /// <summary>
        /// Device is connected by WiFi.
        /// </summary>
        ViaWiFi = 1,

        /// <summary>
        /// Device is connected by WWAN.
        /// </summary>
        ViaWWAN = 2,

        /// <summary>
        /// Device is connected by another method (ie: Bluetooth tether, ...).
        /// </summary>
        ViaOther = 3
    }
}
