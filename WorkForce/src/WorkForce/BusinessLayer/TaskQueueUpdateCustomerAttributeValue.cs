using System;
using au.com.pelreza.mobile.attributemanagement;
using Mivoza.Runtime.Logging;
using Mivoza.Runtime.Network;
using Mivoza.Runtime.QueueManagement;
using WorkForce.Services;

namespace WorkForce.BusinessLayer {

    /// <summary>
    /// TQ for updating Customer AttributeValue(s) on the server.
    /// </summary>
    public class TaskQueueUpdateCustomerAttributeValue : ServerUpdateQueue {

        /// <summary>
        /// Initializes a new instance of the <see cref="WorkForce.BusinessLayer.TaskQueueUpdateCustomerAttributeValue"/> class.
        /// </summary>
        /// <param name="entityGUID">Customer Entity GUI</param>
        /// <param name="value">New Value</param>
        public TaskQueueUpdateCustomerAttributeValue(string entityGUID, CustomerAttributeValue value) : base(new object[] { entityGUID, value }) { 
            // Updates for the same customer share one queue keyed by the entity GUID.
            QueueName = entityGUID;
            DaysToLive = 7;
            NextMessageDelayMillseconds = 5000; // wait 5 seconds before processing queue
        }

        /// <summary>
        /// Task to do Update of attribute property.
        /// </summary>
        protected override bool Task() {
            bool ok = false;

            // When offline, no server call is made and false is returned, which leaves the message
            // queued for a later attempt.
            if (NetworkUtility.Instance.IsOnline()) {
                try {
                    // Every AddNetworkConnection is paired with the RemoveNetworkConnection in the
                    // finally block, so the count stays balanced even when the call throws.
                    NetworkUtility.Instance.AddNetworkConnection();
                    Log.LogInfo("Executing TaskQueueUpdateCustomerAttributeValue using queue " + this.QueueName);

                    var ws = new HessianAttributeWrapper();
                    // Args holds the constructor's array in order: index 0 is the entity GUID and
                    // index 1 is the value.
                    ok = ws.UpdateCustomerAttributeValue(Args[0] as string, Args[1] as CustomerAttributeValue);
                } catch (Exception ex) {
                    // A server exception is logged, not rethrown, so the task reports false and
                    // the message stays queued.
                    Log.LogErrorStr("Error for TaskQueueUpdateCustomerAttributeValue", ex);
                } finally {
                    NetworkUtility.Instance.RemoveNetworkConnection();
                }
            } else {
                Log.LogInfo("Offline. Will retry later.");
            }

            return ok;
        }
    }
}
