/*
 * Tells the server that a job location could not be completed, with a reason code. Args holds the
 * job id, the job location id and the reason GUID, in that order. The job id names the queue
 * "Job-{id}", so a location report shares a queue name with the other updates for the same job.
 * The job id is also sent to the server along with the location id and reason. Task returns the
 * wrapper's result, and the entry has a 7-day life and a 5000 ms delay.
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
	/// Rejects a job location using the serverqueue mechanism
	/// </summary>
	public class TaskQueueUnableToCompleteLocation : ServerUpdateQueue
    {
        public TaskQueueUnableToCompleteLocation(int jobId, int jobLocationId, string reasonCodeGUID) 
			: base(jobId, jobLocationId, reasonCodeGUID)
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
   	                Log.LogInfo("Executing TaskQueueUnableToCompleteLocation using queue " + QueueName);			

 	                NetworkUtility.Instance.AddNetworkConnection();			

						int jobId = (int)Args[0];
						int jobLocationId = (int)Args[1];
						string reasonGUID = (Args[2] as string);

						// The reason GUID is cast with as, so a non-string value is sent as null.
						// The two int casts throw on any other type, which the catch turns into a
						// false result.
						success = new HessianTaskWrapper().UnableToCompleteLocation(
							(int)Args[0],
                            (int)Args[1],
							(Args[2] as string)
						);

						if(success)
						{
							Log.LogInfo(string.Format(
								"Executing TaskQueueUnableToCompleteLocation - Server Reject Job (job: {0}, jobLocation: {1} reasonGUID: {2})",
								jobId,
                                jobLocationId, 
								reasonGUID));
						}
				} 
				catch (Exception ex) 
				{
					Log.LogErrorStr("Error for TaskQueueUnableToCompleteLocation", ex);		            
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
