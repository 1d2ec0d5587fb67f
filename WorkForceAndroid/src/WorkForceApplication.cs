/*
 * Holds app-wide state for delivery jobs and drives their workflow. OnCreate starts logging and
 * records the instance. The first getApplication call runs init, which sets up settings,
 * databases, server endpoints, push registration and GPS in that order. The current job, location
 * and item are cached in fields and mirrored as ids in AppStateManager, so a getter whose field is
 * null reloads its object from the stored id. The accept, start, arrive, depart, unable and
 * complete methods change statuses on these objects and pass them to the managers.
 */
using System;
using Android.App;
using Android.Preferences;
using System.Threading.Tasks;

using au.com.pelreza.mobile.attributemanagement;
using au.com.pelreza.mobile.codetablemanagement;
using au.com.pelreza.mobile.taskmanagement;

using WorkForce.BusinessLayer;
using WorkForce.BusinessLayer.Managers;
using WorkForce.Configuration;
using WorkForce.DataLayer;
using WorkForce.Services;

using Mivoza.Runtime.Logging;
using Mivoza.Runtime.Network;
using Mivoza.Runtime.DataLayer;
using Mivoza.Runtime.QueueManagement;
using Android.Content.PM;

namespace WorkForce.Android
{
	/// <summary>
	/// Name gives the Java class name Android uses for the application, and Debuggable=false marks
	/// the application non-debuggable.
	/// </summary>
	[ Application( Name="au.com.pelreza.workforce.WorkForceApplication",
	               Theme="@style/AppTheme",
	               Debuggable=false )
	]
	public class WorkForceApplication:
	Application
	{
		private static readonly String TAG = "WorkForceApplication";
		/// <summary>
		/// Set in OnCreate. Until then getApplication returns null and runs no initialisation.
		/// </summary>
		private static WorkForceApplication sWorkForceApplication;

		/// <summary>
		/// Set only after all five init steps succeed, so a failed init is tried again on the next
		/// getApplication call.
		/// </summary>
		private bool mIsInitialised;
		/// <summary>
		/// Created inside the background task started by InitCommunications, and null until that
		/// task runs.
		/// </summary>
		private Reachability mHostReachibility;

		/// <summary>
		/// Android's runtime uses this constructor to wrap the native application object. It does
		/// no work, so setup waits for OnCreate and init.
		/// </summary>
		public WorkForceApplication( IntPtr handle,
                          global::Android.Runtime.JniHandleOwnership transfer
                        )
		: base( handle, transfer )
		{
		}

		/// <summary>
		/// Logging starts before base.OnCreate so that startup itself can be logged. The heavier
		/// setup waits for the first getApplication call.
		/// </summary>
		public override void OnCreate()
		{
			InitialiseLogging();
			Log.LogInfo( "Starting up the app..." );

			base.OnCreate();
			sWorkForceApplication = this;
		}

		/// <summary>
		/// Only logs a warning before passing the call to the base class.
		/// </summary>
		public override void OnLowMemory(){
			Log.LogWarn( "We have been told we're low on memory" );
			base.OnLowMemory();
		}

		/// <summary>
		/// Gets a singletion instance of the WorkForceApplication object
		/// </summary>
		/// <returns>The WorkForceApplication instance</returns>
		public static WorkForceApplication getApplication()
		{
			// Every call runs init, but init returns at once after its first success, so repeated
			// calls cost little.
			if( sWorkForceApplication != null )
				sWorkForceApplication.init();
			return sWorkForceApplication;
		}

		private void init()
		{
			if( mIsInitialised )
				return;

			// The steps run in this fixed order. Any exception is logged, skips the later steps
			// and leaves mIsInitialised false so init can run again.
			try
			{
				InitSettings();
				InitialiseDatabase();
				InitCommunications();
				InitNotifications();
				InitLocationService();

				mIsInitialised = true;
			}
			catch ( Exception ex )
			{
				Log.LogErrorStr( TAG + "::init", ex );
			}
		}

		private void InitialiseLogging()
		{
			// Uses the API key and device id from Settings. It is called first in OnCreate so that
			// later failures can be logged.
			Log.Initialise( this,
                        Settings.XamarinInsightsApiKey,
                        Settings.DeviceID );
                
		}

		private void InitLocationService()
		{
			GPSLocationManager location_manager =
				GPSLocationManager.getInstance( 5, this, Settings.GPSUpdatePeriod );
			location_manager.StartUpDatingLocations();
		}

		private void InitNotifications()
		{
			// Exceptions here are logged and not rethrown, so a device without push support still
			// goes on to start location updates and finish init.
			try
			{
				//Check to ensure everything's set up right
				Gcm.Client.GcmClient.CheckDevice(this);
				Gcm.Client.GcmClient.CheckManifest(this);

				Log.LogInfo( "Registering device for Push Notifications" );
				//Register for push notifications
				Gcm.Client.GcmClient.Register(this, WorkForce.Android.Notifications.GcmBroadcastReceiver.SENDER_IDS);
			}
			catch( Exception ex )
			{
				Log.LogErrorStr( "Device doesn't support Push Notifications", ex);
			}
		}

		/// <summary>
		/// Initialises WorkForce's database and the generic Mivoza database.
		/// </summary>
		private void InitialiseDatabase()
		{
			try
			{
				// Stays true when the settings are incomplete. For example, a blank Server makes
				// CheckSettings return false, so both databases get true. Otherwise
				// Settings.ClearDB decides the value.
				bool createOrDrop = true;

				if( CheckSettings() )
				{
					createOrDrop = Settings.ClearDB;
				}
				// Both database helpers receive the same flag.
				var mivoza_db = new Mivoza.Runtime.DataLayer.DatabaseHelper( "Mivoza", createOrDrop );
				var wf_dbHelper = new WorkForce.DataLayer.DatabaseHelper( "WorkForceAndroid", createOrDrop );
				Log.LogInfo( "WorkForce Database Created here - " + wf_dbHelper.DBPath );
				Mivoza.Runtime.Logging.Log.LogInfo( "WorkForce Database Created here - " + wf_dbHelper.DBPath );

				//Create a default admin user.
				AuthenticationManager.CreateAdminUser();
			}
			catch( Exception ex )
			{
				Console.WriteLine( ex );
				Mivoza.Runtime.Logging.Log.LogError( ex );
				// Rethrown so that init stops before communications setup and leaves
				// mIsInitialised false.
				throw;
			}

		}

		private void InitSettings()
		{
			// With false as the last argument, SetDefaultValues applies the XML defaults only if
			// they have not been applied before, so preferences the user changed are kept.
			PreferenceManager.SetDefaultValues(this, Resource.Xml.preferences, false);
			//Task list item settings
			Settings.UI.JobListItem.HideJobIdentifier = false;
			Settings.UI.JobListItem.HideDetailsIcon = true;
			Settings.UI.JobListItem.HideStatus = false;
		}

		private bool CheckSettings()
		{
			// Server, username and password must all be non-blank; a value of only whitespace
			// counts as missing.
			if( string.IsNullOrWhiteSpace( Settings.Server ) ||
				string.IsNullOrWhiteSpace( Settings.Username ) ||
				string.IsNullOrWhiteSpace( Settings.Password ) )
			{
				Log.LogWarn( "Failed to Read Current Application Settings." );
				return false;
			}
			Log.LogInfo( "Application Settings successfully read." );

			return true;
		}

		/// <summary>
		/// Initialises the communication with the application server.
		/// Sets the configuration settings that are needed in order to communicate
		/// with the mobile server.
		/// </summary>
		private void InitCommunications()
		{
			// Missing settings are fatal here: the throw below ends init, unlike a push
			// registration failure.
			if( CheckSettings() )
			{
				// The values are read once and given to every service wrapper, each wrapper with
				// its own path on the same server.
				string username = Settings.Username;
				string password = Settings.Password;
				string server = Settings.Server;

				//Set the service Communication Settings
				HessianCodeTableWrapper.SetSettings( server, "/mobile-codetable", username, password );
				HessianGeoLocationWrapper.SetSettings( server, "/mobile-geolocations", username, password );
				HessianMessageWrapper.SetSettings( server, "/mobile-messaging", username, password );
				HessianSecurityWrapper.SetSettings( server, "/mobile-security", username, password );
				HessianTaskWrapper.SetSettings( server, "/mobile-tasks", username, password );
				HessianDriverWrapper.SetSettings( server, "/mobile-driver", username, password );
				HessianAttributeWrapper.SetSettings( server, "/mobile-attributes", username, password );
			}
			else
			{
				throw new Exception( "FATAL:: Cannot configure the Application - Device Settings are not Correct" );
			}

			//For ServerUpdateQueue settings:
			Uri uriHost = new Uri( Settings.Server );
			// Settings.Server must parse as an absolute URI. Otherwise the Uri constructor above
			// throws, which also ends init.
			NetworkUtility.Instance.Initialise( global::Android.App.Application.Context, uriHost );

			Log.LogInfo( "Recovering any ServerUpdateQueue Tasks" );
			// Queued tasks are recovered synchronously, after the network utility is set up and
			// before the reachability task starts.
			ServerUpdateQueue.RecoverTasks();

			// GUI is waiting, so run this stuff last :)
			Task.Factory.StartNew( () => {
				// Runs as a background task, so InitCommunications, and then init, can finish
				// before the first reachability status is known.
				mHostReachibility = new Reachability( global::Android.App.Application.Context, uriHost, true, true );

				// The first status decides how the device IP is found. WiFi and WWAN each read
				// their own address and queue a device ping with it, while NotReachable only logs.
				// An empty IP logs a warning and queues nothing.
				switch ( mHostReachibility.CurrentStatus )
				{
				case ReachabilityStatus.NotReachable:
					Log.LogInfo( "InitCommunications::Network not online line - ReachabilityStatus.NotReachable" );
					break;
					
				case ReachabilityStatus.ViaWiFi:
					// Get the wifi ip address of the wifi connection 

					Settings.DeviceIP = NetworkUtility.Instance.GetDeviceWiFiIP();

					if( string.IsNullOrEmpty( Settings.DeviceIP ) )
					{
						Log.LogWarn( "InitCommunications::Could not obtain WiFi IP address" );
					}
					else
					{
						var preferences = PreferenceManager.GetDefaultSharedPreferences( global::Android.App.Application.Context );

						Log.LogInfo( "InitCommunications::Device IP for WIFI is " + Settings.DeviceIP );

						var task = new TaskQueueDevicePing ( Settings.DeviceID, Settings.DeviceIP );

						task.Enqueue();
					}
					break;
						
				case ReachabilityStatus.ViaWWAN:
					Settings.DeviceIP = NetworkUtility.Instance.GetDeviceWANIP();

					if( string.IsNullOrEmpty( Settings.DeviceIP ) )
					{
						Log.LogWarn( "InitCommunications::Could not obtain WWAN IP address" );
					}
					else
					{
						Log.LogInfo( "InitCommunications::Device IP for 3G (WAN) is " + Settings.DeviceIP );
					
						var task = new TaskQueueDevicePing ( Settings.DeviceID, Settings.DeviceIP );
					
						task.Enqueue();
					}
					break;
				}

				// Each later status change repeats the same IP lookup and queues a ping with the
				// new address, for example after a switch from WiFi to WWAN.
				mHostReachibility.ReachabilityUpdated += ( sender, e ) =>
				{
					switch ( e.Status )
					{
						case ReachabilityStatus.NotReachable:
							Log.LogInfo( "Reachibility Update - Connection to host is not reachable." );
							break;
							
						case ReachabilityStatus.ViaWiFi:
							Log.LogInfo( "Reachibility Update - Connection to host is now reachable via WiFi." );
							Settings.DeviceIP = NetworkUtility.Instance.GetDeviceWiFiIP(); 

							if( string.IsNullOrEmpty( Settings.DeviceIP ) )
							{
								Log.LogWarn( "InitCommunications::Could not obtain WiFi IP address" );
								// This return ends only this handler call, and no ping is queued.
								return;
							}
							Log.LogInfo( "New device IP for WIFI is " + Settings.DeviceIP );
							
							var task = new TaskQueueDevicePing ( Settings.DeviceID, Settings.DeviceIP );
							
							task.Enqueue();
							break;
							
						case ReachabilityStatus.ViaWWAN:
							Log.LogInfo( "Reachibility Update - Connection to host is now reachable via WWAN." );
							Settings.DeviceIP = NetworkUtility.Instance.GetDeviceWANIP();
							
							if( string.IsNullOrEmpty( Settings.DeviceIP ) )
							{
								Log.LogWarn( "InitCommunications::Could not obtain WWAN IP address" );
								return;
							}
							Log.LogInfo( "New device IP for 3G (WAN) is " + Settings.DeviceIP );
							
							// Reuses the task variable declared in the WiFi case, because all
							// sections of a switch share one scope.
							task = new TaskQueueDevicePing ( Settings.DeviceID, Settings.DeviceIP );
							
							task.Enqueue();
							break;
					}
				};

			} );
		} // end InitCommunications()

		#region Member variabless
		/// <summary>
		/// A null value means either not loaded yet or no current job. In both cases the getter
		/// tries the id stored in AppStateManager.
		/// </summary>
		private Job mCurrentJob = null;
		public Job CurrentJob {
			get
			{
				if( mCurrentJob == null )
				{
					// Example: with a stored id of 7 and a null field, SetCurrentJob(7) loads the
					// job through JobManager and the setter stores 7 again. A null stored id makes
					// the getter return null.
					int? jobId = AppStateManager.CurrentJobId;
					if( jobId.HasValue )
					{
						SetCurrentJob( jobId.Value );
					}
				}
				return mCurrentJob;
			}
			set
			{
				// Setting null clears the stored id, and it also clears the queue name below.
				mCurrentJob = value;

				if( mCurrentJob != null ){
					AppStateManager.CurrentJobId = mCurrentJob.JobId;
				}else{
					AppStateManager.CurrentJobId = null;
				}

				// The queue name follows the current job, so queued server updates are grouped per
				// job. Example: MivoZaJobId 42 gives "Job-42". No job gives an empty name.
				ServerUpdateQueue.CURRENT_JOB_QUEUE_NAME = (value != null) ?
					String.Format( "Job-{0}", value.MivoZaJobId ) : String.Empty;
			}
		}

		public void SetCurrentJob( int jobId )
		{
			// Whatever JobManager.GetJob returns, null included, goes through the setter, so the
			// stored id and the queue name follow it.
			this.CurrentJob = JobManager.GetJob( jobId );
		}

		/// <summary>
		/// Uses the same lazy reload as CurrentJob, with the location id stored in AppStateManager.
		/// </summary>
		private JobLocation mCurrentLocation = null;
		public JobLocation CurrentLocation{
			get{
				if( mCurrentLocation == null )
				{
					int? locationId = AppStateManager.CurrentLocationId;
					if( locationId.HasValue )
					{
						SetCurrentLocation( locationId.Value );
					}
				}
				return mCurrentLocation;
			}
			set{
				mCurrentLocation = value;
				if( mCurrentLocation != null ){
					AppStateManager.CurrentLocationId = mCurrentLocation.JobLocationId;
				}else{
					AppStateManager.CurrentLocationId = null;
				}
			}
		}

		public void SetCurrentLocation( int locationId )
		{
			this.CurrentLocation = JobLocationsManager.GetJobLocation( locationId );
		}

		/// <summary>
		/// Uses the same lazy reload pattern, keyed by the stored item id.
		/// </summary>
		private JobItem mCurrentItem = null;
		public JobItem CurrentItem { 
			get {
				if( mCurrentItem == null )
				{
					int? itemId = AppStateManager.CurrentItemId;
					if( itemId.HasValue )
					{
						SetCurrentItem( itemId.Value );
					}
				}
				return mCurrentItem;
			}
			set {
				mCurrentItem = value;
				if( mCurrentItem != null ){
					AppStateManager.CurrentItemId = mCurrentItem.JobItemId;
				}else{
					AppStateManager.CurrentItemId = null;
				}
			}
		}

		public void SetCurrentItem( int itemId )
		{
			this.CurrentItem = JobItemsManager.Get( itemId );
		}
		#endregion

		public void LogOut(){
		}

		/// <summary>
		/// Accept the specified job.
		/// </summary>
		/// <param name="job">Job.</param>
		public void AcceptJob( Job job )
		{
			// The status is set on the object first, so UpdateJobStatus receives both the job and
			// a message built as "Job ", the Identifier, a space and the new status.
			job.Status = JobStateManagement.GetJobStatus( JobStateManagement.JOB_STATUS.ACCEPTED );
			JobManager.UpdateJobStatus( job, "Job " + job.Identifier + " " + job.Status );
		}

		/// <summary>
		/// Start the specified job.
		/// </summary>
		/// <param name="job">Job.</param>
		public void StartJob( Job job )
		{
			// Any status other than ACCEPTED, including STARTED, goes through AcceptJob first,
			// which sends a separate accept status update.
			if( job.Status != JobStateManagement.GetJobStatus( JobStateManagement.JOB_STATUS.ACCEPTED ) )
			{
				// If job is allocated auto accept it first.
				AcceptJob( job );
			}

			// TaskState becomes IN_PROGRESS and Status becomes STARTED before the loop, and every
			// location is then given a started status.
			job.TaskState = JobStateManagement.GetJobTaskState( JobStateManagement.TASK_STATE.IN_PROGRESS );
			job.Status = JobStateManagement.GetJobStatus( JobStateManagement.JOB_STATUS.STARTED );

			//Trasition all tasks in this job to STARTED
			foreach( var location in job.Locations ){
				// A location whose task type name equals PICKUP_JOB_NAME gets the pickup-started
				// status; every other location gets delivery-started.
				if( ( location.MyTaskType.Name == JobManager.PICKUP_JOB_NAME ) ){
					location.status = JobStateManagement.GetPickupStatus( JobStateManagement.PICKUP_STATUS.PICKUP_STARTED );
				}else{
					location.status = JobStateManagement.GetDeliveryStatus( JobStateManagement.DELIVERY_STATUS.DELIVERY_STARTED );
				}
			}

			JobManager.UpdateJobStatus( job, "Job " + job.Identifier + " " + job.Status );
		}

		/// <summary>
		/// Arrive the current location.
		/// </summary>
		public void ArriveAtCurrentDelivery()
		{
			// Both checks run before any status changes, so a missing job or location leaves all
			// statuses as they were.
			if( this.CurrentLocation == null )
				throw new InvalidOperationException( "Current Location is not set" );
			
			if( this.CurrentJob == null )
				throw new InvalidOperationException( "Current Job is not set." );
			
			Job job = CurrentJob;
			JobLocation location = CurrentLocation;
			
			// A job that is not started is started first, and StartJob accepts it first if needed.
			// For example, a job in any other status goes through AcceptJob, then StartJob, then
			// this arrival.
			if( job.Status != JobStateManagement.GetJobStatus( JobStateManagement.JOB_STATUS.STARTED ) )
			{
				StartJob( job );
			}

			// The arrival passes the task-state code IN_PROGRESS together with the job's current
			// TaskState.
			string arrivedTaskStateCode = JobStateManagement.GetJobTaskState( JobStateManagement.TASK_STATE.IN_PROGRESS );
			location.status = JobStateManagement.GetDeliveryStatus( JobStateManagement.DELIVERY_STATUS.ARRIVED_DELIVERY );

			JobLocationsManager.UpdateJobLocationStatus(
				CurrentJob,
				location,
				job.TaskState,
				arrivedTaskStateCode,
				String.Empty );
		}

		/// <summary>
		/// Departs the current delivery.
		/// </summary>
		/// <param name="hasAuthorityToLeave">If set to <c>true</c> has authority to leave.</param>
		public void DepartCurrentDelivery( bool? hasAuthorityToLeave = null )
		{
			if ( this.CurrentLocation == null )
				throw new InvalidOperationException( "Current Location is not set" );
			
			if ( this.CurrentJob == null )
				throw new InvalidOperationException( "Current Job is not set." );
			
			Job job = CurrentJob;
			JobLocation location = CurrentLocation;

			// A null value means no answer was given, and the attribute is left alone. A value of
			// true or false is stored as the lowercase string "true" or "false".
			if( hasAuthorityToLeave != null )
			{
				JobLocationAttributeValue deliveryATL = location.GetAttribute( Settings.AttributeNames.DeliveryATL );
				
				// A location without this attribute skips the attribute update without an error.
				if ( deliveryATL != null )
				{
					deliveryATL.Value = hasAuthorityToLeave.Value.ToString().ToLower();
					AttributeManager.UpdateJobLocationAttributeValue( location, deliveryATL );
				}
			}
			
			// The items are sent before the location changes to DEPARTED_DELIVERY.
			JobLocationsManager.UpdateJobLocationItemsToServer( job, location);

			location.status = JobStateManagement.GetDeliveryStatus( JobStateManagement.DELIVERY_STATUS.DEPARTED_DELIVERY );
			string departTaskStateCode = JobStateManagement.GetJobTaskState( JobStateManagement.TASK_STATE.JOB_ROUTE_TO_NEXT_CUSTOMER );

			JobLocationsManager.UpdateJobLocationStatus(
				job, 
				location,
				job.TaskState,
				departTaskStateCode,
				String.Empty );
		}

		/// <summary>
		/// Unables to deliver current delivery.
		/// </summary>
		/// <param name="reasonCode">Reason code.</param>
		/// <param name="comments">Comments.</param>
		public void UnableToDeliverCurrentDelivery( Code reasonCode, string comments)
		{
			if( this.CurrentLocation == null )
				throw new InvalidOperationException( "Current Location is not set" );
			
			if( this.CurrentJob == null )
				throw new InvalidOperationException( "Current Job is not set." );
			
			Job job = CurrentJob;
			JobLocation location = CurrentLocation;

			// The comment is always overwritten, even with null. A null reasonCode keeps whatever
			// ReasonCodeGUID the location already had.
			location.Comment = comments;

			if( reasonCode != null )
			{
				location.ReasonCodeGUID = reasonCode.Guid;
			}
			//Save Job and Location
			job.TaskState = JobStateManagement.GetJobTaskState( JobStateManagement.TASK_STATE.COMPLETED );

			// The message is the location's current status, then " @", then its name. For example,
			// status S and name N give "S @N".
			JobManager.UpdateJobLocationStatus(
				job,
				location,
				job.TaskState,
				location.status + " @" + location.name );

			// The job is saved after the location update and before the unable event is sent.
			JobManager.SaveJob( job );

			//Send LOCATION UNABLE event - reason comments are saved in the location.
			if( comments !=null && comments.Length > 0 ){
				// Sends the reason code saved in the location, which a null reasonCode leaves as it was.
				JobManager.UnableToCompleteLocationWithReason( job.MivoZaJobId, location.MivoZaJobID, location.ReasonCodeGUID, comments );
			}else{
				// A null or empty comment takes this path, which sends no comment text.
				JobManager.UnableToCompleteLocation( job.MivoZaJobId, location.MivoZaJobID, location.ReasonCodeGUID );
			}
		}

		/// <summary>
		/// Completes the current job.
		/// </summary>
		public void CompleteCurrentJob()
		{
			// Only the job is checked here, because completing a job needs no current location.
			if ( this.CurrentJob == null )
				throw new InvalidOperationException( "Current Job is not set." );

			Job job = CurrentJob;
			JobLocation location = CurrentLocation;

			// TaskState becomes JOB_ROUTE_TO_NEXT_CUSTOMER and Status becomes COMPLETED. The job
			// is saved and then its status update is sent.
			job.TaskState = JobStateManagement.GetJobTaskState( JobStateManagement.TASK_STATE.JOB_ROUTE_TO_NEXT_CUSTOMER );
			job.Status = JobStateManagement.GetJobStatus( JobStateManagement.JOB_STATUS.COMPLETED );
			JobManager.SaveJob( job );

			JobManager.UpdateJobStatus( job, "Job " + job.Identifier + " " + job.Status );
		}
	}
}
