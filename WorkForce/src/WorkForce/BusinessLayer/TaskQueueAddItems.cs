/*
 * Uploads a batch of job items to the server in one call and saves the items the server returns.
 * The entry is queued under "Job-{id}" with a 7-day life and a 10000 ms delay between messages,
 * twice the single-item delay. Task replaces its items reference with the wrapper's result. When
 * that result is not null, Task updates those returned items locally and reports success.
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
	/// Adds items to a job using the serverqueue mechanism
	/// </summary>
	public class TaskQueueAddItems : ServerUpdateQueue
    {
		public TaskQueueAddItems(int jobId, JobItem[] items) : base(jobId, items)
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
                    Log.LogInfo("Executing TaskQueueAddItems using queue " + QueueName);

                    NetworkUtility.Instance.AddNetworkConnection();

					int jobId = (int)Args[0];
					JobItem[] items = Args[1] as JobItem[];

					// The array later passed to JobItemsManager.Update is the one returned by the
					// server call, not the array queued in Args.
					items = new HessianTaskWrapper().AddItems((int)Args[0],Args[1] as JobItem[]);

					// Any non-null array counts as success, including an empty one; a null result,
					// being offline or an exception gives false.
					if(items != null)
					{
						success = true;
						JobItemsManager.Update(items);
						    Log.LogInfo(string.Format("TaskQueueAddItems :: Successfully added Items to server JobId: {0} ", Args[0]));
					}
				} 
				catch (Exception ex) 
				{
					Log.LogErrorStr("Error for TaskQueueAddItems", ex);		            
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
