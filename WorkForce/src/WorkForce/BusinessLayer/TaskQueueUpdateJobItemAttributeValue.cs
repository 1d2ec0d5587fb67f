using System;
using au.com.pelreza.mobile.attributemanagement;
using Mivoza.Runtime.Logging;
using Mivoza.Runtime.Network;
using Mivoza.Runtime.QueueManagement;
using WorkForce.Services;

namespace  WorkForce.BusinessLayer {
	
	/// <summary>
	/// TQ for updating JobItem AttributeValue(s) on the server.
	/// </summary>
	public class TaskQueueUpdateJobItemAttributeValue : ServerUpdateQueue {

		/// <summary>
		/// Initializes a new instance of the <see cref="WorkForce.BusinessLayer.TaskQueueUpdateJobItemAttributeValue"/> class.
		/// </summary>
		/// <param name="mivoZaJobItemId">Job Item ID.</param>
		/// <param name="value">Attribute value.</param>
		public TaskQueueUpdateJobItemAttributeValue(int mivoZaJobItemId, JobItemAttributeValue value) : base(new object[] { mivoZaJobItemId, value }) { 
			// This is the same queue name as TaskQueueUpdateJobItemAttributeValues for the same
			// item id.
			QueueName = "JobItemAttributeValue-" + mivoZaJobItemId;
			DaysToLive = 7;
			NextMessageDelayMillseconds = 5000; // wait 5 seconds before processing queue
		}

		/// <summary>
		/// Task to do setting of Attribute values for JobItem
		/// </summary>
		protected override bool Task() {
			bool ok = false;

			if (NetworkUtility.Instance.IsOnline()) {						
				try { 
					NetworkUtility.Instance.AddNetworkConnection();
					
					Log.LogInfo("Executing TaskQueueUpdateJobItemAttributeValue using queue " + this.QueueName);
					
					var ws = new HessianAttributeWrapper();
					// Args holds the item id, then the single value.
					ok = ws.UpdateJobItemAttributeValue((int)this.Args[0], Args[1] as JobItemAttributeValue);
				} catch (Exception ex) {
					// Errors are logged and reported as false so the message remains queued.
					Log.LogErrorStr("Error for TaskQueueUpdateJobItemAttributeValues", ex);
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
