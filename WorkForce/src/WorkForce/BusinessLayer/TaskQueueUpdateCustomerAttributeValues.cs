/*
 * Queued task that sends a customer's attribute values to the server through
 * HessianAttributeWrapper and reports the server's boolean reply as its success.
 */
using System;
using Mivoza.Runtime.QueueManagement;
using WorkForce.Services;
using WorkForce.BusinessLayer.Managers;
using Mivoza.Runtime.Logging;
using Mivoza.Runtime.Network;

namespace WorkForce.BusinessLayer
{
    public class TaskQueueUpdateCustomerAttributeValues : ServerUpdateQueue
    {
        public TaskQueueUpdateCustomerAttributeValues(string entityGUID, au.com.pelreza.mobile.attributemanagement.CustomerAttributeValue[] values)
            : base(entityGUID, values)
        {
            // The queue is named after the customer GUID, so each customer's updates share one
            // queue.
            QueueName = entityGUID;
            // Tasks live for seven days, and successive messages are spaced 5000 ms apart.
            DaysToLive = 7;
            NextMessageDelayMillseconds = 5000;
        }

        protected override bool Task()
        {
            bool success = false;
            if (NetworkUtility.Instance.IsOnline())
            {
                try
                {
                    NetworkUtility.Instance.AddNetworkConnection();
                    Log.LogInfo("Executing TaskQueueUpdateCustomerAttributeValues using queue " + QueueName);
                    HessianAttributeWrapper haw = new HessianAttributeWrapper();
                    // Args are cast with as, so a stored argument of another type reaches the
                    // wrapper as null. Being offline or an exception returns false.
                    success = haw.UpdateCustomerAttributeValues(Args[0] as string, Args[1] as au.com.pelreza.mobile.attributemanagement.CustomerAttributeValue[]);
                }
                catch (Exception e)
                {
                    Log.LogErrorStr("Error for TaskQueueUpdateCustomerAttributeValues", e);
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
