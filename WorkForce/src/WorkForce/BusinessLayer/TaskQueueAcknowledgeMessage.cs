/*
 * Sends the server an acknowledgement of a driver message as a queued update on the shared SYSTEM
 * queue. The values passed to the base constructor, message GUID then device id, are read back
 * from Args by position when Task runs. Task only tries the send while online. It returns false
 * when offline, when the server call reports failure, or when any exception is thrown.
 */
using System;

using Mivoza.Runtime;
using Mivoza.Runtime.QueueManagement;
using Mivoza.Runtime.Logging;

using WorkForce.Services;
using Mivoza.Runtime.Network;

namespace WorkForce.BusinessLayer
{
	/// <summary>
	/// Acknowledges a driver message using the serverqueue mechanism
	/// </summary>
	public class TaskQueueAcknowledgeMessage : ServerUpdateQueue
    {
		public TaskQueueAcknowledgeMessage(string messageGUID, string deviceId)
			: base(messageGUID, deviceId)
		{
			QueueName = SYSTEM;
			// The entry is capped at 5 send attempts with RemoveAfterRetries set; unlike the job
			// queues, no DaysToLive is given.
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

					Log.LogInfo("Executing TaskQueueAcknowledgeMessage using queue" + QueueName);

					// Args[1] is the device id and Args[0] the message GUID, so the wrapper
					// receives them in the reverse of constructor order.
					success = new HessianMessageWrapper().AcknowledgeDriverMessage(Args[1] as string, Args[0] as string);

					if (success)
					{
						Log.LogInfo("TaskQueueAcknowledgeMessage:: Successfully acknowledged message");
					}
				}
				catch (Exception ex)
				{
					Log.LogErrorStr("Error for TaskQueueAcknowledgeMessage", ex);
				}
				finally
				{
					// Pairs with AddNetworkConnection above and runs whether the call succeeded,
					// failed or threw.
					NetworkUtility.Instance.RemoveNetworkConnection();
				}
			}
		
			return success;
		}
    }
}
