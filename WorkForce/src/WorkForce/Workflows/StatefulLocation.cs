/*
 * Pairs a job with one of its locations so that the pickup and delivery workflows can read and
 * write the location's status. It uses pickup status values or delivery status values depending on
 * the location's task type.
 */
using System;
using Rainbow.ObjectFlow.Stateful;

using au.com.pelreza.mobile.taskmanagement;
using WorkForce.BusinessLayer.Managers;
using WorkForce.Workflows.Validators;

namespace WorkForce.Workflows
{
	public class StatefulLocation : IStatefulObject
	{
		#region ValidationResult
		public class ValidationResult
		{
			public ValidationResult()
			{ }
			public bool Success { get; set; }
			public string Caption { get; set; }
			public string Message { get; set; }
		}
		#endregion
		
		public Job Job { get; private set; }
		public JobLocation Location { get; private set; }
		
		/// <summary>
		/// A workflow sets these before it starts, so that validators know which status is being
		/// requested.
		/// </summary>
		public JobStateManagement.DELIVERY_STATUS NextDeliveryStepToTransitionTo { get; set; }
		public JobStateManagement.PICKUP_STATUS NextPickupStepToTransitionTo { get; set; }
		
		/// <summary>
		/// False if any item has fewer actual than planned units and no reason code. For example,
		/// planned 5 and actual 3 with no reason fails, while the same counts with a reason pass. A
		/// location with no items gives true.
		/// </summary>
		public bool CanComplete
		{
			get {
				bool rc = true;
				foreach (JobItem jobItem in this.Location.Items){
					if (jobItem.ActualQuantity < jobItem.PlannedQuantity && jobItem.ReasonCodeGUID == null)
					{
						rc = false;
						break;
					}
				}
				return rc;
			}
		}
		
		public enum LocationType
		{
			Pickup,
			Delivery,
		}
		
		/// <summary>
		/// Any task name other than the pickup name counts as Delivery.
		/// </summary>
		public LocationType Type
		{
			get {
				return this.Location.MyTaskType.Name == JobManager.PICKUP_JOB_NAME ?
					LocationType.Pickup : LocationType.Delivery;
			}
		}

		public StatefulLocation(Job job, JobLocation location)
		{
			this.Job = job;
			this.Location = location;
		}

		public ValidationResult Validate()
		{
			return null;
		}
		
		public object GetStateId(object workflowId)
		{
			if (this.Type == LocationType.Pickup)
				return JobStateManagement.GetPickupStatus(this.Location.status);
			
			return JobStateManagement.GetDeliveryStatus(this.Location.status);
		}

		/// <summary>
		/// Chooses the conversion by the enum type of the state id; null or any other value leaves
		/// the status unchanged.
		/// </summary>
		public void SetStateId(object workflowId, object stateId)
		{
			if (stateId is JobStateManagement.PICKUP_STATUS)
				this.Location.status = JobStateManagement.GetPickupStatus((int)stateId);
			else if (stateId is JobStateManagement.DELIVERY_STATUS)
				this.Location.status = JobStateManagement.GetDeliveryStatus((int)stateId);
		}
	}
}
