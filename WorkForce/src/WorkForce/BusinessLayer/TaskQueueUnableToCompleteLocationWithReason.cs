/*
 * Tells the server that a job location could not be completed, with both a reason code and a
 * free-text reason. It follows the reason-code-only report but carries a fourth Args entry for the
 * reason text. Args is therefore job id, location id, reason GUID, reason. The entry uses the
 * job's "Job-{id}" queue with a 7-day life and a 5000 ms delay. Task returns the wrapper's result
 * without changing local data.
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
	public class TaskQueueUnableToCompleteLocationWithReason : ServerUpdateQueue
    {
        public TaskQueueUnableToCompleteLocationWithReason(int jobId, int jobLocationId, string reasonCodeGUID, string reason) 
			: base(jobId, jobLocationId, reasonCodeGUID, reason)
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
   	                Log.LogInfo("Executing TaskQueueUnableToCompleteLocationWithReason using queue " + QueueName);			

 	                NetworkUtility.Instance.AddNetworkConnection();			

						int jobId = (int)Args[0];
						int jobLocationId = (int)Args[1];
						string reasonGUID = (Args[2] as string);
        				string reason = (Args[3] as string);

						// Both strings go through as casts, so either may reach the server as
						// null. The ints are unboxed and throw on any other type, which the catch
						// turns into false.
						success = new HessianTaskWrapper().UnableToCompleteLocationWithReason(
							(int)Args[0],
                            (int)Args[1],
							(Args[2] as string),
							(Args[3] as string)
						);

						if(success)
						{
							// On success the free-text reason is written to the log in full,
							// alongside the ids and reason GUID.
							Log.LogInfo(string.Format(
								"Executing TaskQueueUnableToCompleteLocationWithReason - Server Reject Job (job: {0}, jobLocation: {1} reasonGUID: {2} reason: {3})",
								jobId,
                                jobLocationId, 
								reasonGUID, reason));
						}
				} 
				catch (Exception ex) 
				{
					Log.LogErrorStr("Error for TaskQueueUnableToCompleteLocationWithReason", ex);		            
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
