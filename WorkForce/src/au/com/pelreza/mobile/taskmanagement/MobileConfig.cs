/*
 * Serializable data holder for GPS settings: whether GPS is enabled, poll and send intervals in
 * seconds, and an accuracy threshold, each read and written straight through its private field.
 */
using System;

namespace au.com.pelreza.mobile.taskmanagement
{
	/// <summary>
	/// Represents mobile configuration data for the mobile unit.
	/// </summary>
	[Serializable]
	public class MobileConfig
	{
		private bool GPSEnabled;
		private int GPSPollIntervalSeconds;
		private int GPSSendIntervalSeconds;
		private int GPSAccuracyThreshold;
		
		public MobileConfig(){}
		
		public bool GpsEnabled
		{
			get{ return GPSEnabled; }
			set{ GPSEnabled = value; }
		}
		
		public int GpsPollIntervalSeconds
		{
			get{ return GPSPollIntervalSeconds; }
			set{ GPSPollIntervalSeconds = value; }
		}
		
		public int GpsSendIntervalSeconds
		{
			get{ return GPSSendIntervalSeconds; }
			set{ GPSSendIntervalSeconds = value; }
		}
		
		public int GpsAccuracyThreshold
		{
			get{ return GPSAccuracyThreshold; }
			set{ GPSAccuracyThreshold = value; }
		}
	}
}
