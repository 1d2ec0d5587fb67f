/*
 * Tells the server that a job was unallocated from an assignee, as a queued update. The entry goes
 * on the job's own "Job-{id}" queue name, which it shares with the other updates for that job, and
 * is capped at 5 send attempts. Task reads the job id and Assignee back from Args. It returns true
 * only when the wrapper reports success while online.
 */
using System;

using Mivoza.Runtime;
using Mivoza.Runtime.QueueManagement;
using Mivoza.Runtime.Logging;

using au.com.pelreza.mobile.drivermanagement;
using WorkForce.Services;
using Mivoza.Runtime.Network;

namespace WorkForce.BusinessLayer
{
    public class TaskQueueAcknowledgeUnAllocate : ServerUpdateQueue
    {

		public TaskQueueAcknowledgeUnAllocate(int jobId, Assignee assignee)
            : base(jobId, assignee)
        {
			MaxSendAttempts = 5;
            RemoveAfterRetries = true;
            // For job 42 the queue name is "Job-42", the same name the add, reject and status
            // updates build for that job.
            this.QueueName = string.Format("Job-{0}", jobId);
        }

        protected override bool Task()
        {			
			bool success = false;

			if(NetworkUtility.Instance.IsOnline())
			{
				try 
				{			
                    Log.LogInfo("Executing TaskQueueAcknowledgeUnAllocate using queue " + QueueName);			

 	                NetworkUtility.Instance.AddNetworkConnection();			

					 	HessianTaskWrapper wrapper = new HessianTaskWrapper();  
						// Args[1] is cast with as, so a value of another type reaches the wrapper
						// as null.
						success = wrapper.AcknowledgeJobUnallocation((int)Args[0], (Args[1] as Assignee));

						if(success)
						{
							Log.LogInfo("TaskQueueAcknowledgeUnAllocate:: Successfully acknowledged unassign");
						}
				} 
				catch (Exception ex) 
				{
					Log.LogErrorStr("Error for TaskQueueAcknowledgeUnAllocate", ex);		            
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
