using System;

namespace au.com.pelreza.mobile.securitymanagement
{
	/// <summary>
	/// Sign-in record stored in the Authentications table and exchanged with the web service.
	/// </summary>
	public class Authentication
	{	
		private int authenticationId;
		private string driverGUID;
		private string username;
		private string password;
		private string vehicleName;
		private string error;
		
		internal bool isActive;
		internal bool isAuthenticated;
		private DateTime lastTimeUsed;
		
		public Authentication(string username, string password, string vehicleName)
		{
			this.username = username;
			this.password = password;
			this.vehicleName = vehicleName;
			// Both constructors stamp the creation time as the last time used. A later assignment
			// or parse overwrites it.
			lastTimeUsed = DateTime.Now;
		}
		
		public Authentication()
		{
			lastTimeUsed = DateTime.Now;
		}

		#region Persistence Properties
		public int AuthenticationId
		{
			get{ return authenticationId; }
			set { authenticationId = value; }
		}

		public string DriverGUID{
			get{ return driverGUID; }
			set { driverGUID = value; }
		}

		public string Username
		{
			get{ return username;}
			set { username = value; }
		}

		public string Password
		{
			get{ return password; }
			set {password = value; }
		}
		
		public bool IsActive
		{
			get { return isActive; }
			set { isActive = value; }
		}
		//MivoZa returns this field as a string when calling the webservice, thus we need to map it as a string
		public string IsActiveStr
		{
			get { return isActive + ""; }
			set { this.isActive = Boolean.Parse(value); }
		}

		public bool IsAuthenticated
		{
			get { return isAuthenticated; }
			set { isAuthenticated = value; }
		}
		//MivoZa returns this field as a string when calling the webservice, thus we need to map it as a string
		public string IsAuthenticatedStr
		{
			get { return isAuthenticated + ""; }
			set { this.isAuthenticated = Boolean.Parse(value); }
		}

		public DateTime LastTimeUsed
		{
			get{ return lastTimeUsed; }
			set { lastTimeUsed = value; }
		}
		//MivoZa returns this field as a string when calling the webservice, thus we need to map it as a string
		public string LastTimeUsedStr
		{
			get { return lastTimeUsed.ToShortDateString(); }
			set { this.lastTimeUsed = DateTime.Parse(value); }
		}

		public string VehicleName
		{
			get{ return vehicleName; }
			set { vehicleName = value; }
		}

		public string Error
		{
			get { return error; }
			set { error = value; }
		}
		#endregion
	}
}
