using System;
using au.com.pelreza.mobile.attributemanagement;
using Mivoza.Runtime.Logging;
using Mivoza.Runtime.Network;
using Mivoza.Runtime.QueueManagement;
using WorkForce.Services;

namespace  WorkForce.BusinessLayer {
	
	/// <summary>
	/// TQ for updating JobLocation AttributeValue(s) on the server.
	/// </summary>
	public class TaskQueueUpdateJobLocationAttributeValue : ServerUpdateQueue {

		/// <summary>
		/// Initializes a new instance of the <see cref="WorkForce.BusinessLayer.TaskQueueUpdateJobLocationAttributeValue"/> class.
		/// </summary>
		/// <param name="mivoZaJobLocationId">JobLocation ID.</param>
		/// <param name="value">Attribute value.</param>
		/// <param name="queueName">queue name</param>
		public TaskQueueUpdateJobLocationAttributeValue(int mivoZaJobLocationId, JobLocationAttributeValue value, string queueName) : base(new object[] { mivoZaJobLocationId, value, queueName }) {
			// A null or empty queueName falls back to "mivoZaJobLocationId-{id}", which matches
			// the bulk location queue; any other name puts this update on a separate queue.
			QueueName = String.IsNullOrEmpty(queueName) ? "mivoZaJobLocationId-" + mivoZaJobLocationId : queueName;
			DaysToLive = 7;
			NextMessageDelayMillseconds = 5000; // wait 5 seconds before processing queue
		}

		/// <summary>
		/// Task to do setting of Attribute values for JobLocation
		/// </summary>
		protected override bool Task() {
			bool ok = false;

			if (NetworkUtility.Instance.IsOnline()) {
				try {
					NetworkUtility.Instance.AddNetworkConnection();

					Log.LogInfo("Executing TaskQueueUpdateJobLocationAttributeValue using queue " + this.QueueName);
					
					var ws = new HessianAttributeWrapper();
					// Args follows the base constructor order: the location id, then the value.
					ok = ws.UpdateJobLocationAttributeValue((int)this.Args[0], Args[1] as JobLocationAttributeValue);
				} catch (Exception ex) {
					// A logged failure returns false, so the message is retried rather than
					// dropped.
					Log.LogErrorStr("Error for TaskQueueUpdateJobLocationAttributeValue", ex);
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
