/*
 * Sends changes to one existing job item to the server. Args holds the job id and the JobItem, and
 * the entry is queued under "Job-{id}" with a 7-day life and a 5000 ms delay. Task returns the
 * wrapper's boolean directly. Unlike the add, it stores nothing locally, since the call returns no
 * server id.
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
	/// Updates a job item using the serverqueue mechanism
	/// </summary>
	public class TaskQueueUpdateItem : ServerUpdateQueue
    {
        public TaskQueueUpdateItem(int jobId, JobItem item) : base(jobId, item)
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
   	                Log.LogInfo("Executing TaskQueueUpdateItem using queue " + QueueName);			

 	                NetworkUtility.Instance.AddNetworkConnection();			

						// If Args[1] is not a JobItem, the as cast passes null to the wrapper; a
						// non-int Args[0] throws and gives false.
						success = new HessianTaskWrapper().UpdateItem((int)Args[0], (Args[1] as JobItem));
						if(success)
						{
							Log.LogInfo(string.Format("TaskQueueUpdateItems :: Successfully updated server with Items for JobId: {0} ", Args[0]));
						}
				} 
				catch (Exception ex) 
				{
					Log.LogErrorStr("Error for TaskQueueUpdateItem", ex);		            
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
