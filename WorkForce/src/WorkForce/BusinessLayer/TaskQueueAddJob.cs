/*
 * Creates a job on the server and records the server-assigned job id locally. The Job is the only
 * entry in Args. The queue is named from the job's local JobId, so job 7 uses "Job-7", the same
 * name as the item, POD and status updates for that job. Task treats a returned id above zero as
 * success, writes it into the job and saves it through JobRepository.
 */
using System;

using Mivoza.Runtime;
using Mivoza.Runtime.QueueManagement;
using Mivoza.Runtime.Logging;

using WorkForce.BusinessLayer.Managers;
using WorkForce.DataAccessLayer;

using au.com.pelreza.mobile.taskmanagement;
using WorkForce.Services;
using Mivoza.Runtime.Network;

namespace WorkForce.BusinessLayer
{
	/// <summary>
	/// Adds a job using the serverqueue mechanism
	/// </summary>
	public class TaskQueueAddJob : ServerUpdateQueue
    {
		public TaskQueueAddJob(Job job) 
			: base(job)
        {
            QueueName = string.Format("Job-{0}", job.JobId);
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
   	                Log.LogInfo("Executing TaskQueueAddJob using queue " + QueueName);			

 	                NetworkUtility.Instance.AddNetworkConnection();			

						Job job = (Job)Args[0];

						int mivozaJobId = new HessianTaskWrapper().AddJob(job);
						// An id of 0 or below marks failure and leaves the job without a server
						// id.
						success = (mivozaJobId > 0);

                        if (success)
                        {
							// The id is set on the Job held in Args before SaveMivozaJobId
							// persists it, so the saved record carries the server id.
							job.MivoZaJobId = mivozaJobId;
							JobRepository.SaveMivozaJobId(job);
							Log.LogInfo(string.Format("TaskQueueAddJob :: Successfully added Job to server JobId: {0} ", Args[0]));
                        }

				} 
				catch (Exception ex) 
				{
					Log.LogErrorStr("Error for TaskQueueAddJob", ex);		            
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
