/*
 * Runs a login and the downloads that follow it, and reports each stage to subscribers of a static
 * progress event. Login authenticates locally when offline and remotely when online. On success it
 * fetches code tables, applies the config settings, and then fetches item types and driver jobs,
 * raising the event after each step. One LoginProgress object is changed and re-sent every time,
 * so handlers always see the cumulative state. A failed authentication stops before any download.
 */
using System;
using WorkForce.BusinessLayer;
using WorkForce.BusinessLayer.Managers;
using Mivoza.Runtime.Logging;
using WorkForce.Configuration;
using au.com.pelreza.mobile.securitymanagement;
using Mivoza.Runtime.Network;
using System.Runtime.CompilerServices;

namespace WorkForce.Android
{
	public static class LoginHandler
	{
		public static int NoOfTries = 0;
		public static event EventHandler<LoginProgressEventArgs> onLoginProgressUpdate;
		
		static void RaiseProgressUpdate(LoginProgress progress)
		{
			// The handler list is copied to a local first, so a handler unsubscribing on another
			// thread between the null check and the call cannot cause a null dereference; the
			// sender is null because the class is static.
			var tempEvent = onLoginProgressUpdate;
			if (tempEvent != null)
				tempEvent(null, new LoginProgressEventArgs (progress));
		}

		public static void Login (string username, string password, string vehicle)
		{
			// This single instance is passed in every event of this login, so a handler that keeps
			// it will see later changes too.
			var progress = new LoginProgress ();
			progress.InProgress = true;
			RaiseProgressUpdate (progress);
			
			Authentication auth = new Authentication();
			if (!NetworkUtility.Instance.IsOnline()) {
				Log.LogInfo("Logging in using local credentials");
				auth = AuthenticationManager.LogonLocally(username,password,vehicle);
			}else{
				Log.LogInfo("Logging in using remote credentials");
				auth = AuthenticationManager.Logon(username,password,vehicle);
			}
			
			// A null Error is replaced so FailureReason is never null on failure; IsComplete is
			// never set on this path, so subscribers must watch Failed.
			if(!auth.IsAuthenticated){
				if(auth.Error == null)
					auth.Error = "Unknown Login Failure - check username and password";

				progress.Authenticated = false;
				progress.Failed = true;
				progress.FailureReason = auth.Error;
				RaiseProgressUpdate (progress);
				return;
			}
			progress.Authenticated = true;
			RaiseProgressUpdate (progress);
			Log.LogInfo("Logged in user " + auth.Username + " using device " + Configuration.Settings.DeviceID + " and vehicle " + auth.VehicleName);
			
			// 1 marks the stage as started and 100 as done; if the download throws, the value
			// stays at 1 while the fallback AddCodeTables(true) runs, and finally still raises the
			// update.
			progress.CodeTableProgress = 1;
			RaiseProgressUpdate (progress);
			//grabbing codetables and settings
			try{
				CodeTableManager.AddCodeTables(false);
				Log.LogInfo("Retrived Code Tables.");
				progress.CodeTableProgress = 100;
			}catch(Exception exe){
				Log.LogErrorStr("Failed to retrieve Code Table Information",exe);
				CodeTableManager.AddCodeTables(true);
			}finally{
				RaiseProgressUpdate (progress);
			}

			// Runs after either code-table branch, so settings are applied from whatever the
			// config code table then holds.
			Configuration.Settings.UpdateSettings(CodeTableManager.GetCodes(CodeTableManager.PDA_CONFIG_CODE_TABLE_NAME));

			string driverGUID = AuthenticationManager.current.DriverGUID;
			// Without a driver GUID, the item-type and job downloads are skipped and login goes
			// straight to completion.
			if(driverGUID != null){
				try{
					JobItemsManager.GetItemTypesFromServer(driverGUID);
					Log.LogInfo("Retrived Item Types.");
				}catch(Exception exe){
					Log.LogErrorStr("Failed to retrieve Item Type Information",exe);
				}

				progress.JobsDownloadProgress = 1;
				RaiseProgressUpdate (progress);

				bool successfulDownload = true;
				var jobsDictionary = JobManager.GetDriverJobs();
				if(jobsDictionary == null || jobsDictionary.Count==0 || successfulDownload){
					// On success the job stage reaches 100; on failure only a warning is logged
					// and JobsDownloadProgress stays at 1.
					JobManager.GetDriverJobsFromServer(auth.DriverGUID, () => 
				{
						progress.JobsDownloadProgress = 100;
						RaiseProgressUpdate (progress);
					}, ()=>
					{                       
						Log.LogWarn("Failed to get driver jobs after logged in successfully - asking to retry");                          
					});
				}
				else
				{
					Log.LogInfo("Jobs already downloaded. Not downloading from server.");
					progress.JobsDownloadProgress = 100;
					RaiseProgressUpdate (progress);
				}	
			}
			
		
			// Set once GetDriverJobsFromServer returns, whichever callback ran.
			progress.IsComplete = true;
			RaiseProgressUpdate (progress);
		}

		public class LoginProgressEventArgs : EventArgs
		{
			public LoginProgressEventArgs(LoginProgress progress){
				Progress = progress;
			}

			public LoginProgress Progress { get; set;}
		}
	}
}
