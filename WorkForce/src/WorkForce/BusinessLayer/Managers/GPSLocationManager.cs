/*
 * Singleton Android location listener that turns each location fix into a MobileWebPosition and
 * queues it with WebPositionsManager for batch upload under the current driver's GUID. The
 * three-argument getInstance must run first: it creates the object and fetches the system
 * LocationManager from the given context, while later calls only overwrite the distance filter,
 * context and period. StartUpDatingLocations picks an enabled provider and registers this object,
 * so Android then calls OnLocationChanged, which feeds UpdateLocation. StopUpdatingLocations
 * removes that registration.
 */
using System;
using Android.Locations;
using Android.OS;
using Java.Lang;
using au.com.pelreza.mobile.geolocationmanagement;
using Mivoza.Runtime.Logging;
using WorkForce.Configuration;
using WorkForce.Managers;
using au.com.pelreza.mobile.securitymanagement;
using Android.Content;

namespace WorkForce.BusinessLayer.Managers
{
	/// <summary>
	/// Manages the business functionality for Location and GPS device retrieval and management.
	/// </summary>
	public class GPSLocationManager : Java.Lang.Object, ILocationListener
	{
		#region Fields
		/// <summary>
		/// The single shared object, null until the three-argument getInstance creates it; every
		/// later getInstance call returns this same object.
		/// </summary>
		private static GPSLocationManager instance;
		/// <summary>
		/// Minimum movement in metres between updates, cast to float when passed to Android.
		/// </summary>
		public double DistanceFilter { get; set; }
		public LocationManager androidLocationManager { get; set; }
		public int UpdatePeriod { get; set; }
		public Context mContext { get; set; }
		/// <summary>
		/// Set when the object is created and never read.
		/// </summary>
		private DateTime LastUpdateTime = DateTime.Now;
		#endregion Fields
		
		
		#region Methods
		#region SingletonCtors
		private GPSLocationManager(double DistanceFilter, Context mContext, int updatePeriod)
		{
			this.DistanceFilter = DistanceFilter;
			this.mContext = mContext;
			this.UpdatePeriod = updatePeriod;
			// Cast with as, so the field is null if the service is not a LocationManager; it is
			// set only here and not when the overload later replaces the context.
			androidLocationManager = mContext.GetSystemService(Context.LocationService) as LocationManager;
		}
		
		/// <summary>
		/// Throws until the three-argument overload has run once.
		/// </summary>
		public static GPSLocationManager getInstance()
		{
			if(instance == null){
				throw new InvalidOperationException("Instance not initialised. Use getInstance() overload.");
			}
			return instance;
		}
		
		public static GPSLocationManager getInstance(double DistanceFilter, Context mContext, int updatePeriod)
		{
			if(instance == null)
			{
				instance = new GPSLocationManager(DistanceFilter, mContext, updatePeriod);
			}
			else
			{
				// An existing instance keeps its LocationManager and any registration already
				// made; the new filter and period take effect only at the next
				// StartUpDatingLocations call.
				instance.DistanceFilter = DistanceFilter;
				instance.mContext = mContext;
				instance.UpdatePeriod = updatePeriod;
			}
			return instance;
		}
		#endregion SingletonCtors
		
		
		#region Interfaces
		public void OnLocationChanged (Android.Locations.Location location)
		{
			UpdateLocation(location);
		}
		
		public void OnProviderDisabled (string provider)
		{
			Log.LogInfo(provider + " disabled by user");
		}

		public void OnProviderEnabled (string provider)
		{
			Log.LogInfo(provider + " enabled by user");
		}

		public void OnStatusChanged (string provider, Availability status, Bundle extras)
		{
			Log.LogInfo (provider + " availability has changed to " + status.ToString());
		}
		#endregion Interfaces

		/// <summary>
		/// Every field is stored as a string. If no user is current, the fix is dropped without a
		/// log entry. Any exception is logged and swallowed, so it never escapes the Android
		/// callback.
		/// </summary>
		private void UpdateLocation(Android.Locations.Location newLocation)
		{
			try
			{
				MobileWebPosition position = new MobileWebPosition();
				position.heading = newLocation.Bearing.ToString();
				position.latitude = newLocation.Latitude.ToString();
				position.longitude = newLocation.Longitude.ToString();
				position.speed = newLocation.Speed.ToString();
				// Uses the device clock at the time the fix is handled, not the fix's own time.
				position.eventTime = DateTime.Now;
				position.accuracy = newLocation.Accuracy.ToString();
				Log.LogInfo("Updating Position with - Lat = " + position.latitude + " Long = " + position.longitude + " Speed = " + position.speed);
				if(AuthenticationManager.current != null)
				{
					string driverGUID = AuthenticationManager.current.DriverGUID;
					string deviceIP = Settings.DeviceIP;
					if(driverGUID != null)
					{
						WebPositionsManager.AddLocationForBatchProcessing(driverGUID, deviceIP, position);
					}
					else
					{
						Log.LogError("DriverGUID is null, cannot update GPS locations!");
					}
				}
			}
			catch(System.Exception e)
			{
				Log.LogError(e);
			}
		}
		
		public void StopUpdatingLocations()
		{
			// Removes the update registration that StartUpDatingLocations made for this listener.
			androidLocationManager.RemoveUpdates(this);
		}
		
		public void StartUpDatingLocations()
		{
			Criteria criteria = new Criteria();
			criteria.PowerRequirement = Power.NoRequirement;
			criteria.Accuracy = Accuracy.NoRequirement;
			
			// Passing true limits the choice to enabled providers. With no power or accuracy
			// requirement, any enabled provider qualifies, and null comes back when none is
			// enabled.
			string locationProvider = androidLocationManager.GetBestProvider(criteria, true);
			if(locationProvider != null) {
				Log.LogInfo("Starting location updates with " + locationProvider.ToString());
				// Android expects milliseconds, so the period in seconds is multiplied by 1000;
				// for example, UpdatePeriod 30 becomes 30000 ms, with DistanceFilter 50.0 passed
				// as 50f metres.
				androidLocationManager.RequestLocationUpdates(locationProvider, UpdatePeriod * 1000, (float)DistanceFilter, this);
			} else {
				Log.LogWarn("Could not start location updates. Could not obtain a provider for GPS.");
			}
		}
		#endregion Methods
	}
}
