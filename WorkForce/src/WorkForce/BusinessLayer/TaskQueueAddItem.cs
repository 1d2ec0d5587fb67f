/*
 * Uploads one new job item to the server and then stores the server's id for it locally. The job
 * id and item travel through Args by position. The entry is queued under "Job-{id}" with a 7-day
 * life and a 5000 ms delay before the next message. On a positive returned id, Task writes that id
 * into the item and updates it through JobItemsManager before reporting success. Being offline, a
 * non-positive id or an exception all give false.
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
	/// Adds an item to a job using the serverqueue mechanism
	/// </summary>
	public class TaskQueueAddItem : ServerUpdateQueue
    {
		/// <summary>
		/// Args order is jobId, then the item.
		/// </summary>
		public TaskQueueAddItem(int jobId, JobItem item) : base(jobId, item)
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
   	                Log.LogInfo("Executing TaskQueueAddItem using queue " + QueueName);			

 	                NetworkUtility.Instance.AddNetworkConnection();	

						int jobId = (int)Args[0];
						JobItem item = Args[1] as JobItem;

						int mivozaItemId = new HessianTaskWrapper().AddItem(jobId, item);
						
						// A returned id of 0 or less counts as failure, so the local item keeps no
						// server id and nothing is saved.
						if(mivozaItemId > 0)
						{
							// The id is written into the item object taken from Args, and that
							// same object is what JobItemsManager.Update persists.
							item.MivozaItemId = mivozaItemId;
							JobItemsManager.Update(item);
							Log.LogInfo(string.Format("TaskQueueAddItem :: Successfully added Item to server JobId: {0} ", Args[0]));
							success = true;
						}
				} 
				catch (Exception ex) 
				{
					Log.LogErrorStr("Error for TaskQueueAddItem", ex);		            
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
