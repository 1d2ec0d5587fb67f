/*
 * Sends a batch of PODs for a job to the server and saves the POD array the server returns. The
 * entry is queued under "Job-{id}" with a 7-day life and a 20000 ms delay, the longest delay among
 * these updates. Args holds the job id and the POD array, and both go to the server. Any non-null
 * result counts as success, even an empty array.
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
	/// Adds PODs to a job using the serverqueue mechanism
	/// </summary>
	public class TaskQueueAddPods : ServerUpdateQueue
    {
		public TaskQueueAddPods(int jobId, POD[] pods) : base(jobId, pods)
        {
            QueueName = string.Format("Job-{0}", jobId);
            DaysToLive = 7;
            NextMessageDelayMillseconds = 20000;
        }

        protected override bool Task()
        {
			bool success = false;

			if(NetworkUtility.Instance.IsOnline())
			{
				try 
				{			
   	                Log.LogInfo("Executing TaskQueueAddPods using queue " + QueueName);			

 	                NetworkUtility.Instance.AddNetworkConnection();			

						int jobId = (int)Args[0];
						POD[] pods = Args[1] as POD[];

						POD[] serverPods = new HessianTaskWrapper().AddPODs(jobId, pods);

						if(serverPods != null)
						{
							success = true;

							// The server's array is saved, not the one queued in Args, so local
							// PODs take whatever values the server returned.
							WorkForce.BusinessLayer.Managers.JobManager.SavePODS(serverPods);
							Log.LogInfo(string.Format("TaskQueueAddPod :: Successfully updated server with POD for JobId: {0} ", Args[0]));
						}
				} 
				catch (Exception ex) 
				{
					Log.LogErrorStr("Error for TaskQueueAddPods", ex);		            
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
