/*
 * Fetches the list of item types from the server for a driver and stores it in the local item
 * types table. The driver GUID is the only entry in Args, and the entry runs on the SYSTEM queue
 * with at most 5 send attempts. Task succeeds only when the server returns a non-empty list and
 * JobItemsManager.SaveItemTypes reports a successful save. Unlike the other updates, being offline
 * writes a retry notice to the log.
 */
using System;
using System.Collections.Generic;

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
	/// Updates the item types using the serverqueue mechanism
	/// usage: 
	/// 
	/// TaskQueueGetItemTypes aTaskQueueGetItemTypes = new TaskQueueGetItemTypes(driverGUID);
	/// aTaskQueueGetItemTypes.Enqueue();
	/// 
	/// </summary>
	public class TaskQueueGetItemTypes : ServerUpdateQueue
    {
		public TaskQueueGetItemTypes(string driverGUID) 
			: base(driverGUID)
		{
			QueueName = SYSTEM;
			MaxSendAttempts = 5;
            RemoveAfterRetries = true;
		}

		protected override bool Task()
		{
			bool success = false;

			if (NetworkUtility.Instance.IsOnline())
			{
				try 
				{
 	                NetworkUtility.Instance.AddNetworkConnection();

					Log.LogInfo("Executing TaskQueueGetItemTypes using queue " + QueueName);

					List<ItemType> itemTypes = new HessianTaskWrapper().GetItemTypes(Args[0] as string);

					// A null or empty list leaves the stored item types untouched and returns
					// false, so an empty server answer does not reach SaveItemTypes.
					if (itemTypes != null && itemTypes.Count > 0)
					{
						// The save result becomes the return value, so a failed local write counts
						// as a failed send.
						success =  JobItemsManager.SaveItemTypes(itemTypes);
						Log.LogInfo("Item Types Table Updated.");
					}
				} 
				catch (Exception ex) 
				{
 	                Log.LogErrorStr("Error for TaskQueueGetCodeTables", ex);		            
				}
				finally
				{
					NetworkUtility.Instance.RemoveNetworkConnection();
				}
			}
			else
			{
				Log.LogInfo("Offline. Will retry later.");       
			}

			return success;
		}
    }
}
