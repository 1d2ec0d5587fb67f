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
	public class TaskQueueUpdateJobLocationAttributeValues : ServerUpdateQueue {

		/// <summary>
		/// Initializes a new instance of the <see cref="WorkForce.BusinessLayer.TaskQueueUpdateJobLocationAttributeValues"/> class.
		/// </summary>
		/// <param name="mivoZaJobLocationId">JobLocation ID.</param>
		/// <param name="values">Attribute values.</param>
		public TaskQueueUpdateJobLocationAttributeValues(int mivoZaJobLocationId, JobLocationAttributeValue[] values): base(new object[] {mivoZaJobLocationId, values}) {

			// This gives a name like "mivoZaJobLocationId-7", which is also the default name used
			// by TaskQueueUpdateJobLocationAttributeValue.
			QueueName = "mivoZaJobLocationId-" + mivoZaJobLocationId;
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
					
				 	Log.LogInfo("Executing TaskQueueUpdateJobLocationAttributeValues using queue " + this.QueueName);
					
					var ws = new HessianAttributeWrapper();
					// Index 0 is unboxed to int; index 1 becomes null if its type is not the
					// array.
					ok = ws.UpdateJobLocationAttributeValues((int)this.Args[0], this.Args[1] as JobLocationAttributeValue[]);
				} catch (Exception ex) {
					Log.LogErrorStr("Error for TaskQueueUpdateJobLocationAttributeValues", ex);
				} finally {
					// The connection count is released whether the call succeeded, failed or
					// threw.
					NetworkUtility.Instance.RemoveNetworkConnection();
				}
			} else {
				Log.LogInfo("Offline. Will retry later.");
			}

			return ok;
		}
	}	
}
