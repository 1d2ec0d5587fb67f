using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;


namespace WorkForce.Android.Notifications
{
	[BroadcastReceiver(Permission="com.google.android.c2dm.permission.SEND")]
	[IntentFilter(new string[]{Gcm.Client.Constants.INTENT_FROM_GCM_MESSAGE}, Categories = new string[]{"@PACKAGE_NAME@"})]
	[IntentFilter(new string[]{Gcm.Client.Constants.INTENT_FROM_GCM_REGISTRATION_CALLBACK}, Categories = new string[]{"@PACKAGE_NAME@"})]
	[IntentFilter(new string[]{Gcm.Client.Constants.INTENT_FROM_GCM_LIBRARY_RETRY}, Categories = new string[]{"@PACKAGE_NAME@"})]
	public class GcmBroadcastReceiver : Gcm.Client.GcmBroadcastReceiverBase<PushHandlerService>
	{
		//The SENDER_ID is a string value, and must be quoted in double-quotes, although it is a number.
		public static string[] SENDER_IDS = new string[]{"YOUR_GCM_SENDER_ID"};
  
		public const string TAG = "PushSharp-GCM";
	}

	[Service]
	public class PushHandlerService : Gcm.Client.GcmServiceBase
	{
		private const string TAG = "GCM-WORKFORCE";
		/// <summary>
		/// msg_count starts at 1 and is the notification id, so each message gets a new
		/// notification instead of replacing the last one. It resets whenever the service instance
		/// is recreated.
		/// </summary>
		private int msg_count = 1;

		public PushHandlerService() : base(GcmBroadcastReceiver.SENDER_IDS)
		{
		}

		protected override void OnRegistered (Context context, string registrationId)
		{
			Mivoza.Runtime.Logging.Log.LogInfo( "GCM Registered: " + registrationId );

			//Register this ID with the service
			BusinessLayer.Managers.WFNotificationManager.RegisterForNotifications( registrationId, Configuration.Settings.DeviceID );
		}

		protected override void OnUnRegistered (Context context, string registrationId)
		{
			Mivoza.Runtime.Logging.Log.LogInfo( "GCM Unregistered: " + registrationId );
		}

		protected override void OnMessage (Context context, Intent intent)
		{
			Mivoza.Runtime.Logging.Log.LogInfo( "GCM Message Received!" );

			//So here, intent will contain the content of our key-value pairs in the Extras??
			Dictionary<string,string> dict = new Dictionary<string, string>();
			if( intent != null && intent.Extras != null )
			{
				// Extras values are stored as ToString() text. A null value would throw here.
				foreach (string key in intent.Extras.KeySet())
				{
					dict.Add( key, intent.Extras.Get(key).ToString() );
				}
			}

			//Should really controller this with an enum system, but pushing out as a prototype for now. .
			if( dict.ContainsKey( "MSG_GUID" ) ){
				//Then we have a Driver Message:
				this.ProcessDriverMessage( dict );
			}else if( dict.ContainsKey ( "JOB_GUID" ) ){
			}
		}

		private void ProcessDriverMessage( Dictionary<string,string> dict )
		{
			//Now we can fetch a driver's message from the server:
			string Message = String.Empty;
			string Subject = String.Empty;
			string MessageGUID = String.Empty;

			// TryGetValue sets a missing key to null, overwriting the empty-string defaults above.
			dict.TryGetValue( "MSG_MESSAGE", out Message );
			dict.TryGetValue( "MSG_GUID", out MessageGUID );
			dict.TryGetValue( "MSG_SUBJECT", out Subject );

			try{
				// The acknowledgement and the notification happen only in the success callback,
				// after the message is fetched.
				BusinessLayer.Managers.MessageManager.GetMessageFromServer( MessageGUID, () => {
					//Callback which tells us the fetch to the dB was successful
					BusinessLayer.Managers.MessageManager.AcknowledgeMessage( MessageGUID );

					//Notify the user via an android notification icon
					createNotification( Subject, Message, msg_count++ );
				}, true );
			}catch( Exception ){
				//Really nothing to do if this fails, as ServerDown(Queue) will take care of retrying.
				//Of course, if the message never gets to us, we'll never know...
			}
		}

		protected override bool OnRecoverableError (Context context, string errorId)
		{
			Mivoza.Runtime.Logging.Log.LogWarn( "Recoverable Error: " + errorId );
			return base.OnRecoverableError (context, errorId);
		}

		protected override void OnError (Context context, string errorId)
		{
			Mivoza.Runtime.Logging.Log.LogError( "GCM Error: " + errorId );
		}

		private void createNotification( string title, string desc, int id )
		{
			var intent = NewMessageActivity.GetShowNewMessageIntent( this, title, desc );
					
			//Set the notification to autocancel in the system notification center and add all intents to go to new message!
			var builder = new global::Android.Support.V4.App.NotificationCompat.Builder( this )
				.SetAutoCancel( true )                 // Dismiss from the notif. area when clicked
				.SetContentTitle( title )
				.SetNumber( id )
				.SetSmallIcon( Resource.Drawable.action_sent)
				.SetFullScreenIntent( PendingIntent.GetActivity(this, id, intent, PendingIntentFlags.UpdateCurrent), true )
				.SetContentIntent( PendingIntent.GetActivity(this, id, intent, PendingIntentFlags.UpdateCurrent ) )
				.SetContentText( desc );
			
			builder.SetDefaults( (int)( NotificationDefaults.Vibrate | NotificationDefaults.Sound ) );

			// Get the notification manager:
			var notificationManager = GetSystemService (NotificationService) as NotificationManager;
			
			// Publish the notification:
			notificationManager.Notify( id, builder.Build() );
		}
	}
}
