/*
 * Sends one POD for a job location to the server and stores the server's POD id locally. Args
 * holds the job id, the location id and the POD, in that order. The job id only names the queue
 * and appears in the log, while the location id and POD go to the server. The wrapper is built
 * with 120000 rather than with the parameterless constructor the other updates use, and the entry
 * waits 10000 ms before the next message.
 */
using System;

using Mivoza.Runtime;
using Mivoza.Runtime.QueueManagement;
using Mivoza.Runtime.Logging;

using au.com.pelreza.mobile.taskmanagement;
using WorkForce.Services;
using Mivoza.Runtime.Network;

namespace WorkForce.BusinessLayer
{
	/// <summary>
	/// Adds a POD to a job location using the serverqueue mechanism
	/// </summary>
	public class TaskQueueAddPod : ServerUpdateQueue
    {
		public TaskQueueAddPod(int jobId, int jobLocationId, POD pod) : base(jobId, jobLocationId, pod)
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
   	                Log.LogInfo("Executing TaskQueueAddPod using queue " + QueueName);			

 	                NetworkUtility.Instance.AddNetworkConnection();			

						int jobLocationId = (int)Args[1];
						POD pod = Args[2] as POD;

						// The returned value is the server id for the POD; Args[0] is not sent.
						int mivozaPodId = new HessianTaskWrapper(120000).AddPOD(jobLocationId, pod);
						
						if(mivozaPodId > 0)
						{
							// Only a positive id is written into the POD and saved through
							// JobManager.SavePOD; otherwise nothing local changes and Task returns
							// false.
							pod.MivoZaPodID = mivozaPodId;
							WorkForce.BusinessLayer.Managers.JobManager.SavePOD(pod);
							Log.LogInfo(string.Format("TaskQueueAddPod :: Successfully updated server with POD for JobId: {0} ", Args[0]));
							success = true;
						}
				} 
				catch (Exception ex) 
				{
					Log.LogErrorStr("Error for TaskQueueAddPod", ex);		            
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
