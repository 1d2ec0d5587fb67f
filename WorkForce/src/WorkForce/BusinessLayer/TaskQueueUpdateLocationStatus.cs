/*
 * Sends a new status for one job location to the server, together with the parent job's state.
 * Args holds six entries in this order: job id, job location id, parent state, location state,
 * status and description. The job id names the queue "Job-{id}" and appears in the log, but it is
 * not sent. The server call takes the location id and the four strings. The entry has a 7-day life
 * and a 5000 ms delay, and Task returns the wrapper's result.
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
	/// Updates the job location status using the serverqueue mechanism
	/// </summary>
	public class TaskQueueUpdateLocationStatus : ServerUpdateQueue
    {
        public TaskQueueUpdateLocationStatus(int jobId, int jobLocationId, string parentState, string locationState, string statusStr, string description) 
			: base(jobId, jobLocationId, parentState, locationState, statusStr, description)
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
   	                Log.LogInfo("Executing TaskQueueUpdateLocationStatus using queue " + QueueName);			

 	                NetworkUtility.Instance.AddNetworkConnection();			

						// These local copies feed only the success log; the call below reads Args
						// again.
						int jobId = (int)Args[0];
                        int jobLocationId = (int)Args[1];
						string parentState = (Args[2] as string);
                        string locationState = (Args[3] as string);
						string status = (Args[4] as string);
						string desc = (Args[5] as string); 

						// Args[1] through Args[5] go to the wrapper in their stored order. Each
						// string is an as cast and may arrive as null, while a non-int Args[1]
						// throws and gives false.
						success = new HessianTaskWrapper().UpdateLocationStatus(
							(int)Args[1],
							(Args[2] as string),
							(Args[3] as string),
							(Args[4] as string),
							(Args[5] as string)
						); 

						if(success)
						{
							// The log lists the location id first and the parent job id second,
							// the reverse of their Args order.
							Log.LogInfo(string.Format(
								"Executing TaskQueueUpdateLocationStatus - Server updated with new status (joblocation: {0}, parentId: {1} parent state: {2}, location state: {3} status: {4}, desc: {5})",
                                jobLocationId,
                                jobId, 
								parentState,
                                locationState,
                                status,
								desc));
						}
				} 
				catch (Exception ex) 
				{
					Log.LogErrorStr("Error for TaskQueueUpdateLocationStatus", ex);		            
				}
				finally
				{
					// Pairs with AddNetworkConnection above and runs whether the call succeeded,
					// failed or threw.
					NetworkUtility.Instance.RemoveNetworkConnection();
				}
			}
			
			return success;
        }
    }
}
