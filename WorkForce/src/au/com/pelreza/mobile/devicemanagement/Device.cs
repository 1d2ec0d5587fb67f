/*
 * A serializable data record for a device: an integer DeviceId, a string device identifier, a GUID
 * string, and free-text description, time zone, type and status. The properties only store and
 * return their fields, with no checks, so null strings and a zero id pass through unchanged.
 */
using System;

namespace au.com.pelreza.mobile.devicemanagement
{
    /// <summary>
    /// Marks the type for runtime serialization, which covers all its private fields.
    /// </summary>
    [Serializable]
    public class Device
    {
        public Device()
        {
        }

        /// <summary>
        /// Backs the integer DeviceId property.
        /// </summary>
        private int devId;
        private String description;
        /// <summary>
        /// Backs MivozaDeviceId, not DeviceId, so the two properties hold different values of
        /// different types.
        /// </summary>
        private String deviceId;
        private String guid;
        private String timeZone;
        private String deviceType;
        private String deviceStatus;

        public int DeviceId
        {
            set
            {
                this.devId = value;
            }
            get
            {
                return this.devId;
            }
        }
        public String Description
        {
            set
            {
                this.description = value;
            }
            get
            {
                return this.description;
            }
        }
        public String MivozaDeviceId
        {
            set
            {
                this.deviceId = value;
            }
            get
            {
                return this.deviceId;
            }
        }
        public String Guid
        {
            set
            {
                this.guid = value;
            }
            get
            {
                return this.guid;
            }
        }
        public String TimeZone
        {
            set
            {
                this.timeZone = value;
            }
            get
            {
                return this.timeZone;
            }
        }
        public String DeviceType
        {
            set
            {
                this.deviceType = value;
            }
            get
            {
                return this.deviceType;
            }
        }
        public String DeviceStatus
        {
            set
            {
                this.deviceStatus = value;
            }
            get
            {
                return this.deviceStatus;
            }
        }
    }
}
