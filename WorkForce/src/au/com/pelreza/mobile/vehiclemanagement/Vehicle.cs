/*
 * Holds one vehicle's descriptive fields as plain get/set properties, with no validation and no
 * defaults beyond null and zero.
 */
using System;

namespace au.com.pelreza.mobile.vehiclemanagement
{
    /// <summary>
    /// [Serializable] marks the type for runtime serialization, which works on the private fields,
    /// so renaming or retyping them changes the serialized form.
    /// </summary>
    [Serializable]
    public class Vehicle
    {
        private int vehicleId;
        private String name;
        private String guid;
        private String description;
        private String make;
        private String model;
        /// <summary>
        /// Year is held as text, so no numeric range or format is enforced.
        /// </summary>
        private String year;
        private String vehicleType;
        private String vehicleStatus;
        public Vehicle()
        {
        }

        public int VehicleId
        {
            get { return vehicleId; }
            set { vehicleId = value; }
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public string Guid
        {
            get { return guid; }
            set { guid = value; }
        }

        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        public string Make
        {
            get { return make; }
            set { make = value; }
        }
        public string Model
        {
            get { return model; }
            set { model = value; }
        }
        public string Year
        {
            get { return year; }
            set { year = value; }
        }

        public string VehicleType
        {
            get { return vehicleType; }
            set { vehicleType = value; }
        }

        public string VehicleStatus
        {
            get { return vehicleStatus; }
            set { vehicleStatus = value; }
        }


    }
}
