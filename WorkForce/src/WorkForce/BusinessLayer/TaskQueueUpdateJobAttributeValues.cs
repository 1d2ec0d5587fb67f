using System;
using au.com.pelreza.mobile.attributemanagement;
using Mivoza.Runtime.Logging;
using Mivoza.Runtime.Network;
using Mivoza.Runtime.QueueManagement;
using WorkForce.Services;

namespace WorkForce.BusinessLayer {

    /// <summary>
    /// TQ for updating Job AttributeValue(s) on the server.
    /// </summary>
    public class TaskQueueUpdateJobAttributeValues : ServerUpdateQueue {

        /// <summary>
        /// Initializes a new instance of the <see cref="WorkForce.BusinessLayer.TaskQueueUpdateJobAttributeValues"/> class.
        /// </summary>
        /// <param name="mivoZaJobId">Job ID</param>
        /// <param name="values">Attribute values</param>
        public TaskQueueUpdateJobAttributeValues(int mivoZaJobId, JobAttributeValue[] values) : base(new object[] { mivoZaJobId, values }) { 
            // Single-value and array updates for the same job use the same name "Job-{id}", for
            // example "Job-42", so they go onto one queue.
            QueueName = String.Format("Job-{0}", mivoZaJobId);
            DaysToLive = 7;
            NextMessageDelayMillseconds = 5000; // wait 5 seconds before processing queue
        }

        /// <summary>
        /// Task to do setting of Attribute values for persisted Job.
        /// </summary>
        protected override bool Task() {
            // The task stays false unless the server call returns true, covering the offline case
            // and any exception.
            bool ok = false;

            if (NetworkUtility.Instance.IsOnline()) {
                try {
                    // The finally block always undoes this, including when the service call
                    // throws.
                    NetworkUtility.Instance.AddNetworkConnection();
                    Log.LogInfo("Executing TaskQueueUpdateJobAttributeValues using queue " + this.QueueName);

                    var ws = new HessianAttributeWrapper();
                    // Args[0] is unboxed straight to int; index 1 is cast with "as", so a wrong
                    // type arrives at the service as null.
                    ok = ws.UpdateJobAttributeValues((int)Args[0], Args[1] as JobAttributeValue[]);
                } catch (Exception ex) {
                    // Swallowing the exception keeps the message queued until it succeeds or
                    // DaysToLive of 7 runs out.
                    Log.LogErrorStr("Error for TaskQueueUpdateJobAttributeValues", ex);
                } finally {
                    NetworkUtility.Instance.RemoveNetworkConnection();
                }
            } else {
                Log.LogInfo("Offline. Will retry later.");
            }

            return ok;
        }
    }

    /// <summary>
    /// TQ for updating Job AttributeValue(s) on the server.
    /// </summary>
    public class TaskQueueUpdateJobAttributeValue : ServerUpdateQueue {

        /// <summary>
        /// Initializes a new instance of the <see cref="WorkForce.BusinessLayer.TaskQueueUpdateJobAttributeValue"/> class.
        /// </summary>
        /// <param name="mivoZaJobId">Job ID</param>
        /// <param name="value">Attribute value</param>
        public TaskQueueUpdateJobAttributeValue(int mivoZaJobId, JobAttributeValue value) : base(new object[] { mivoZaJobId, value }) { 
            // This uses the same name as TaskQueueUpdateJobAttributeValues, so single and bulk job
            // updates share one queue.
            QueueName = String.Format("Job-{0}", mivoZaJobId);
            DaysToLive = 7;
            NextMessageDelayMillseconds = 5000; // wait 5 seconds before processing queue
        }

        /// <summary>
        /// Task to do setting of Attribute values for persisted Job.
        /// </summary>
        protected override bool Task() {
            bool ok = false;

            if (NetworkUtility.Instance.IsOnline()) {
                try {
                    NetworkUtility.Instance.AddNetworkConnection();
                    Log.LogInfo("Executing TaskQueueUpdateJobAttributeValue using queue " + this.QueueName);

                    var ws = new HessianAttributeWrapper();
                    // Args is the constructor's array: index 0 is the job id as a boxed int, index
                    // 1 is the value.
                    ok = ws.UpdateJobAttributeValue((int)Args[0], Args[1] as JobAttributeValue);
                } catch (Exception ex) {
                    // Failures are logged and reported as false so the queue can try again later.
                    Log.LogErrorStr("Error for TaskQueueUpdateJobAttributeValue", ex);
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
