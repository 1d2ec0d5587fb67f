/*
 * Asks the server whether a job is unassigned and, if it is, runs an optional callback. The job id
 * is the only entry in Args, and the entry uses the SYSTEM queue with 5 send attempts. Task
 * reports success whenever the server call and callback finish without throwing, whether the job
 * is unassigned or not.
 */
using System;
using System.Threading.Tasks;

using Mivoza.Runtime;
using Mivoza.Runtime.QueueManagement;
using Mivoza.Runtime.Logging;

using au.com.pelreza.mobile.taskmanagement;
using WorkForce.Services;
using Mivoza.Runtime.Network;

namespace WorkForce.BusinessLayer
{
	public class TaskQueueJobUnAssignedStatus : ServerUpdateQueue
	{
		/// <summary>
		/// Stays null when the one-argument constructor is used, and then the answer is only
		/// fetched.
		/// </summary>
		private Action done;

		public TaskQueueJobUnAssignedStatus(int jobId,Action done)
			: base(jobId)
		{
			this.done = done;
			MaxSendAttempts = 5;
			RemoveAfterRetries = true;
			this.QueueName = SYSTEM;
		}
		public TaskQueueJobUnAssignedStatus(int jobId)
			: base(jobId)
		{
			MaxSendAttempts = 5;
			RemoveAfterRetries = true;
			this.QueueName = SYSTEM;
		}
		protected override bool Task()
		{
			bool success = false;

			if (NetworkUtility.Instance.IsOnline())
			{
				try
				{
					Log.LogInfo("Executing TaskQueueJobUnAssignedStatus using queue " + QueueName);

					NetworkUtility.Instance.AddNetworkConnection();

					 	HessianTaskWrapper wrapper = new HessianTaskWrapper();
						bool unassigned = wrapper.isUnassigned((int)Args[0]);
				  		// The callback runs inside the try, so an exception it throws is logged
				  		// and makes Task return false.
				  		if (done != null && unassigned)
						{
							done.Invoke();
						}

						success = true; 
				}
				catch (Exception ex)
				{
					Log.LogErrorStr("Error for TaskQueueJobUnAssignedStatus", ex);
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
