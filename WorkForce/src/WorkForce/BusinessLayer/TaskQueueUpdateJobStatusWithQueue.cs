/*
 * Sends a new job status to the server like the job status update, but on a queue chosen by the
 * caller. The queue number is put first in Args, so every other value moves up by one: queue
 * number, job id, state, status, description. For queue number 3 the queue name is "3". The entry
 * has a 7-day life and a 5000 ms delay, and it logs under the TaskQueueUpdateJobStatus name.
 */
using System;

using Mivoza.Runtime;
using Mivoza.Runtime.QueueManagement;
using Mivoza.Runtime.Logging;

using WorkForce.BusinessLayer.Managers;
using au.com.pelreza.mobile.taskmanagement;
using WorkForce.Services;
using Mivoza.Runtime.Network;

namespace WorkForce.BusinessLayer
{
	/// <summary>
	/// Updates the job status using the serverqueue mechanism
	/// </summary>
	public class TaskQueueUpdateJobStatusWithQueue : ServerUpdateQueue
    {
		public TaskQueueUpdateJobStatusWithQueue (int queueNo, int jobId, string state, string statusStr, string description) 
			: base (queueNo, jobId, state, statusStr, description)
        {
			// Callers passing the same number get the same queue name, whichever job the status is
			// for.
			QueueName = queueNo.ToString ();
			NextMessageDelayMillseconds = 5000;
            DaysToLive = 7;
        }

        protected override bool Task()
        {
			bool success = false;

			if(NetworkUtility.Instance.IsOnline())
			{
				try 
				{			
   	                Log.LogInfo("Executing TaskQueueUpdateJobStatus using queue " + QueueName);			

 	                NetworkUtility.Instance.AddNetworkConnection();			

						// Indexes start at 1 because Args[0] holds the queue number.
						int jobId = (int)Args[1];
						string state = (Args[2] as string);
						string status = (Args[3] as string);
						string desc = (Args[4] as string); 

						// The queue number is not sent; the server sees only the job id and the
						// three strings.
						success = new HessianTaskWrapper().UpdateJobStatus(
							(int)Args[1],
							(Args[2] as string),
							(Args[3] as string),
							(Args[4] as string)
						); 

						if(success)
						{
							Log.LogInfo(string.Format(
								"Executing TaskQueueUpdateJobStatus - Server updated with new status (job: {0}, state: {1}, status: {2}, desc: {3})",
								jobId, 
								state, 
								status,
								desc));
						}
				} 
				catch (Exception ex) 
				{
					Log.LogErrorStr("Error for TaskQueueUpdateJobStatus", ex);		            
				}
				finally
				{
					NetworkUtility.Instance.RemoveNetworkConnection();
				}
			}
			return success;
        }
    }
}
