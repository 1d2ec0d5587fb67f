// Stand-in for Mono.Android's Android.Locations: the Android host is not on this machine. The
// Device hands fixes in through ReportLocation, as the phone's GPS would.
using System.Collections.Generic;
using Android.OS;

namespace Android.Locations
{
	public enum Power { NoRequirement = 0, Low = 1, Medium = 2, High = 3 }
	public enum Accuracy { NoRequirement = 0, Fine = 1, Coarse = 2 }
	public enum Availability { OutOfService = 0, TemporarilyUnavailable = 1, Available = 2 }

	public class Criteria : Java.Lang.Object
	{
		public Power PowerRequirement { get; set; }
		public Accuracy Accuracy { get; set; }
	}

	public class Location : Java.Lang.Object
	{
		public Location(string provider) { Provider = provider; }
		public string Provider { get; private set; }
		public double Latitude { get; set; }
		public double Longitude { get; set; }
		public float Bearing { get; set; }
		public float Speed { get; set; }
		public float Accuracy { get; set; }
	}

	public interface ILocationListener
	{
		void OnLocationChanged(Location location);
		void OnProviderDisabled(string provider);
		void OnProviderEnabled(string provider);
		void OnStatusChanged(string provider, Availability status, Bundle extras);
	}

	public class LocationManager : Java.Lang.Object
	{
		public const string GpsProvider = "gps";
		readonly List<ILocationListener> listeners = new List<ILocationListener>();

		/// <summary>
		/// Always "gps", ignoring criteria and enabledOnly; Android chooses by the criteria and may
		/// answer null.
		/// </summary>
		public string GetBestProvider(Criteria criteria, bool enabledOnly) { return GpsProvider; }

		/// <summary>
		/// Ignores provider, minTime and minDistance, which Android uses to space out updates.
		/// </summary>
		public void RequestLocationUpdates(string provider, long minTime, float minDistance, ILocationListener listener)
		{
			lock (listeners)
				if (!listeners.Contains(listener))
					listeners.Add(listener);
		}

		public void RemoveUpdates(ILocationListener listener)
		{
			lock (listeners)
				listeners.Remove(listener);
		}

		/// <summary>A fix from the GPS: every listener that asked for updates receives it.</summary>
		public void ReportLocation(Location location)
		{
			ILocationListener[] current;
			lock (listeners)
				current = listeners.ToArray();
			foreach (var l in current)
				l.OnLocationChanged(location);
		}
	}
}
