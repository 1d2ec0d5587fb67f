using System;
using au.com.pelreza.mobile.attributemanagement;
using Mivoza.Runtime.Logging;
using Mivoza.Runtime.Network;
using Mivoza.Runtime.QueueManagement;
using WorkForce.Services;

namespace WorkForce.BusinessLayer {
	/// <summary>
	/// TQ for updating JobItem AttributeValue(s) on the server.
	/// </summary>
	public class TaskQueueUpdateJobItemAttributeValues : ServerUpdateQueue {

		/// <summary>
		/// Initializes a new instance of the <see cref="WorkForce.BusinessLayer.TaskQueueUpdateJobItemAttributeValues"/> class.
		/// </summary>
		/// <param name="mivoZaJobItemId">JobItem ID.</param>
		/// <param name="values">Attribute values.</param>
		public TaskQueueUpdateJobItemAttributeValues(int mivoZaJobItemId, JobItemAttributeValue[] values) : base(new object[] { mivoZaJobItemId, values }) { 
			// The single and bulk item queues both use "JobItemAttributeValue-{id}", so they share
			// one queue for each item.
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
					
					Log.LogInfo("Executing TaskQueueUpdateJobItemAttributeValues using queue " + this.QueueName);
					
					var ws = new HessianAttributeWrapper();
					// Index 0 is unboxed to int; index 1 is cast with "as" and becomes null on a
					// type mismatch.
					ok = ws.UpdateJobItemAttributeValues((int)this.Args[0], Args[1] as JobItemAttributeValue[]);
				} catch (Exception ex) {
					Log.LogErrorStr("Error for TaskQueueUpdateJobItemAttributeValues", ex);
				} finally {
					// This balances the AddNetworkConnection above on every path.
					NetworkUtility.Instance.RemoveNetworkConnection();
				}
			} else {
				Log.LogInfo("Offline. Will retry later.");
			}

			return ok;
		}
	}	
}
