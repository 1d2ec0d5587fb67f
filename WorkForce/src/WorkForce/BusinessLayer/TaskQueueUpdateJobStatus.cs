/*
 * Sends a new status for a job to the server. Args holds the job id, state, status string and
 * description, in the same order the wrapper's UpdateJobStatus takes them. The entry is queued
 * under "Job-{id}" with a 7-day life and a 5000 ms delay. Task returns the wrapper's result and
 * logs all four values on success.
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
	public class TaskQueueUpdateJobStatus : ServerUpdateQueue
    {
        public TaskQueueUpdateJobStatus(int jobId, string state, string statusStr, string description) 
            : base(jobId, state, statusStr, description)
        {
            QueueName = string.Format("Job-{0}", jobId);
            DaysToLive = 7;
            NextMessageDelayMillseconds = 5000;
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

						// These local copies feed only the success log; the call below reads Args
						// again.
						int jobId = (int)Args[0];
						string state = (Args[1] as string);
						string status = (Args[2] as string);
						string desc = (Args[3] as string); 

						// The three strings go through as casts and may be null. The job id is
						// unboxed, so a non-int Args[0] throws and Task returns false from the
						// catch.
						success = new HessianTaskWrapper().UpdateJobStatus(
							(int)Args[0],
							(Args[1] as string),
							(Args[2] as string),
							(Args[3] as string)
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
