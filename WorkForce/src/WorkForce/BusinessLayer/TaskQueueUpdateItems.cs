/*
 * Sends changes to the items of one job location to the server in a single call. Args holds the
 * job id, the job location id and the item array. The job id only names the queue "Job-{id}",
 * while the location id and items go to the server. The entry has a 7-day life and a 10000 ms
 * delay, and Task returns the wrapper's boolean without touching local data.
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
	/// Updates the items of a job location using the serverqueue mechanism
	/// </summary>
	public class TaskQueueUpdateItems : ServerUpdateQueue
    {
        public TaskQueueUpdateItems(int jobId, int jobLocationId, JobItem[] items)
            : base(jobId, jobLocationId, items)
        {
            QueueName = string.Format("Job-{0}", jobId);
            DaysToLive = 7;
            NextMessageDelayMillseconds = 10000;
        }

        protected override bool Task()
        {
			bool success = false;

			if(NetworkUtility.Instance.IsOnline())
			{
				try 
				{			
   	                Log.LogInfo("Executing TaskQueueUpdateItems using queue " + QueueName);			

 	                NetworkUtility.Instance.AddNetworkConnection();			

						// Args[0] is not sent here; the server call is keyed by the location id in
						// Args[1].
						success = new HessianTaskWrapper().UpdateItems((int)Args[1], (Args[2] as JobItem[]));
						if(success)
						{
							Log.LogInfo(string.Format("TaskQueueUpdateItems :: Successfully updated server with Items for JobLocationId: {0} ", Args[1]));
						}
				} 
				catch (Exception ex) 
				{
					Log.LogErrorStr("Error for TaskQueueUpdateItems", ex);		            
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
