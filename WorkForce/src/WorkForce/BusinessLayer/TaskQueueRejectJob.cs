/*
 * Tells the server that a job was rejected with a given reason code. Args holds the job id and the
 * reason code GUID, and the entry is queued under "Job-{id}" with a 7-day life and a 5000 ms
 * delay. Task passes both values to the wrapper and returns its result. No local data is changed
 * here.
 */
using System;

using Mivoza.Runtime;
using Mivoza.Runtime.QueueManagement;
using Mivoza.Runtime.Logging;

using WorkForce.BusinessLayer.Managers;
using WorkForce.Services;
using Mivoza.Runtime.Network;

namespace WorkForce.BusinessLayer
{
	/// <summary>
	/// Rejects a job using the serverqueue mechanism
	/// </summary>
	public class TaskQueueRejectJob : ServerUpdateQueue
    {
        public TaskQueueRejectJob(int jobId, string reasonCodeGUID) 
			: base(jobId, reasonCodeGUID)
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
   	                Log.LogInfo("Executing TaskQueueRejectJob using queue " + QueueName);			

 	                NetworkUtility.Instance.AddNetworkConnection();			

						int jobId = (int)Args[0];
						// These local copies feed only the success log; the call below reads Args
						// again.
						string reasonGUID = (Args[1] as string);

						// The job id is unboxed from Args, so a non-int value throws, is logged by
						// the catch, and Task returns false.
						success = new HessianTaskWrapper().RejectJob(
							(int)Args[0],
							(Args[1] as string)
						);

						if(success)
						{
							Log.LogInfo(string.Format(
								"Executing TaskQueueRejectJob - Server Reject Job (job: {0}, reasonGUID: {1})",
								jobId, 
								reasonGUID));
						}
				} 
				catch (Exception ex) 
				{
					Log.LogErrorStr("Error for TaskQueueRejectJob", ex);		            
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
