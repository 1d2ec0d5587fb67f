/*
 * A serializable data record for a driver: ids, names and contact details, logon credentials, and
 * references to the driver's Device and Vehicle. Every property stores or returns its field
 * directly with no checks, so null strings and references are allowed, and a new instance has
 * DriverId zero.
 */
using System;
using au.com.pelreza.mobile.drivermanagement;
using au.com.pelreza.mobile.vehiclemanagement;
using au.com.pelreza.mobile.devicemanagement;

namespace au.com.pelreza.mobile.drivermanagement
{
    /// <summary>
    /// Serializing a Driver also serializes the Device and Vehicle it references; Device is marked
    /// serializable as well.
    /// </summary>
    [Serializable]
    public class Driver
    {
        public Driver()
        {

        }

        /// <summary>
        /// The integer id, kept separately from the string DriverGUID; nothing here ties the two
        /// together.
        /// </summary>
        private int driverId;
        private String driverGUID;
        private String busUnitGuid;
        /// <summary>
        /// First name, last name and DisplayName are stored separately, and none is derived from
        /// the others, so callers must set each one they need.
        /// </summary>
        private String fname;
        private String lname;
        private String displayName;
        private String emailAddress;
        private String mobileNumber;
        private String username;
        private String password;
        /// <summary>
        /// Held by reference: setting MyDevice or MyVehicle stores the given object itself, so
        /// later changes to that object show through the driver.
        /// </summary>
        private Device device;
        private Vehicle vehicle;

        public int DriverId
        {
            set
            {
                this.driverId = value;
            }
            get
            {
                return this.driverId;
            }
        }
        /// <summary>
        /// Returns the vehicle field set through this property, which is null until assigned.
        /// </summary>
        public Vehicle MyVehicle
        {
            set
            {
                this.vehicle = value;
            }
            get
            {
                return this.vehicle;
            }
        }
        public String DriverGUID
        {
            set
            {
                this.driverGUID = value;
            }
            get
            {
                return this.driverGUID;
            }
        }
        public String BusUnitGuid
        {
            set
            {
                this.busUnitGuid = value;
            }
            get
            {
                return this.busUnitGuid;
            }
        }
        public String Fname
        {
            set
            {
                this.fname = value;
            }
            get
            {
                return this.fname;
            }
        }
        public String Lname
        {
            set
            {
                this.lname = value;
            }
            get
            {
                return this.lname;
            }
        }
        public String DisplayName
        {
            set
            {
                this.displayName = value;
            }
            get
            {
                return this.displayName;
            }
        }
        public String EmailAddress
        {
            set
            {
                this.emailAddress = value;
            }
            get
            {
                return this.emailAddress;
            }
        }
        public String MobileNumber
        {
            set
            {
                this.mobileNumber = value;
            }
            get
            {
                return this.mobileNumber;
            }
        }
        /// <summary>
        /// Username and Password are kept as given on the profile; nothing here checks or changes
        /// them.
        /// </summary>
        public String Username
        {
            set
            {
                this.username = value;
            }
            get
            {
                return this.username;
            }
        }
        public String Password
        {
            set
            {
                this.password = value;
            }
            get
            {
                return this.password;
            }
        }
        /// <summary>
        /// Exposes the device field; its DeviceId and MivozaDeviceId are independent of this
        /// driver's ids.
        /// </summary>
        public Device MyDevice
        {
            set
            {
                this.device = value;
            }
            get
            {
                return this.device;
            }
        }
    }
}
