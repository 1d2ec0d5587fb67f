/*
 * Holds one stop of a job: address parts, coordinates, status and ordinal, contact details,
 * arrival and departure times, reason code, due date, task state, and lists of items, attribute
 * values and PODs. It sits in Job.Locations and is passed whole to HessianTaskWrapper's location
 * calls. All properties store exactly what they are given.
 */
using System;
using System.Collections.Generic;
using au.com.pelreza.mobile.attributemanagement;

namespace au.com.pelreza.mobile.taskmanagement
{
    [Serializable]
    public class JobLocation
    {
        #region Private Attributes
		private int jobLocationId;
		private int mivoZaJobID;
		/// <summary>
		/// In this block the private fields use capitalised names and the public properties
		/// lower-case ones, the reverse of the rest of the class. Under [Serializable] the field
		/// spelling is what gets serialized, while callers use the property spelling.
		/// </summary>
		private string Name;
		private string Address1;
		private string Address2;
		private string Suburb;
		private string Postcode;
		private string State;
		private string Country;
		private TaskType taskType;
		private string Status;
		/// <summary>
		/// Latitude, longitude and ordinal are kept as strings, so no number or range check is
		/// applied to them.
		/// </summary>
		private string Latitude;
		private string Longitude;
		private string Ordinal;
		
		private string contactName;
		private string contactNumber;
		private string comment;
		/// <summary>
		/// Unset times read as DateTime.MinValue, and nothing checks that departure follows
		/// arrival.
		/// </summary>
		private DateTime arriveTime;
		private DateTime departTime;
		private string reasonCodeGUID;
		private DateTime dueDate;
		private string taskState;

        /// <summary>
        /// The three lists start empty, so Items, AttributeValues and Pods are non-null on a new
        /// location until a setter assigns null. The setters keep the given list, not a copy.
        /// </summary>
        private List<JobItem> items = new List<JobItem>();
        private List<JobLocationAttributeValue> attributeValues = new List<JobLocationAttributeValue>();
		private List<POD> pods = new List<POD>();
        #endregion

        #region Constructors

        public JobLocation()
        {
        }
        #endregion

        #region Public Properties
		public int JobLocationId
		{
			get {return this.jobLocationId;} 
			set {this.jobLocationId = value;}
		}
		
		/// <summary>
		/// An int the class never ties to any Job object; the capital ID spelling differs from
		/// Job's MivoZaJobId.
		/// </summary>
		public int MivoZaJobID
		{
			get {return this.mivoZaJobID;} 
			set {this.mivoZaJobID = value;}
		}
		
		public string name
		{
			get {return this.Name;} 
			set {this.Name = value;}
		}
		
		public string address1
		{
			get {return this.Address1;} 
			set {this.Address1 = value;}
		}
		
		public string address2
		{
			get {return this.Address2;} 
			set {this.Address2 = value;}
		}
		
		public string suburb
		{
			get {return this.Suburb;} 
			set {this.Suburb = value;}
		}
		
		
		public string postcode
		{
			get {return this.Postcode;} 
			set {this.Postcode = value;}
		}
		
		public string country
		{
			get {return this.Country;} 
			set {this.Country = value;}
		}	
		
		public string state
		{
			get {return this.State;} 
			set {this.State = value;}
		}
		
		public TaskType MyTaskType
		{
			get {return this.taskType;} 
			set {this.taskType = value;}
		}
		
		public string status
		{
			get {return this.Status;} 
			set {this.Status = value;}
		}
		
		public string ordinal
		{
			get {return this.Ordinal;} 
			set {this.Ordinal = value;}
		}
		
		public string latitude
		{
			get {return this.Latitude;} 
			set {this.Latitude = value;}
		}
		
		public string longitude
		{
			get {return this.Longitude;} 
			set {this.Longitude = value;}
		}

        public string ContactName
		{
			get {return this.contactName;} 
			set {this.contactName = value;}
		}
		public string ContactNumber
		{
			get {return this.contactNumber;} 
			set {this.contactNumber = value;}
		}
		public DateTime ArriveTime
		{
			get {return this.arriveTime;} 
			set {this.arriveTime = value;}
		}
		public DateTime DepartTime
		{
			get {return this.departTime;} 
			set {this.departTime = value;}
		}
		public string ReasonCodeGUID
		{
			get {return this.reasonCodeGUID;} 
			set {this.reasonCodeGUID = value;}
		}

        public string Comment
        {
            get { return this.comment; }
            set { this.comment = value; }
        }


        public DateTime DueDate
        {
            get { return this.dueDate; }
            set { this.dueDate = value; }
        }

        public string TaskState
        {
            get { return this.taskState; }
            set { this.taskState = value; }
        }


        #endregion
		
		public List<JobLocationAttributeValue> AttributeValues
        {
            get { return this.attributeValues; }
            set { this.attributeValues = value; }
        }

        public List<JobItem> Items
        {
            get { return this.items; }
            set { this.items = value; }
        }

		public List<POD> Pods
        {
            get { return this.pods; }
            set { this.pods = value; }
        }
    }
}
