/*
 * Decides from the location's current status whether a delivery location may move to the step held
 * in NextDeliveryStepToTransitionTo. When it refuses, it fills Title and Message with an
 * explanation for the user. Statuses not checked here pass.
 */
using System.Collections.Generic;
using au.com.pelreza.mobile.taskmanagement;
using WorkForce.BusinessLayer.Managers;
using WorkForce.BusinessLayer;
using WorkForce.Workflows;

namespace WorkForce.Workflows.Validators
{
	public class DeliveryValidator
	{
		public DeliveryValidator()
		{

		}

		/// <summary>
		/// Set when isValid returns false. Only the ARRIVED_DELIVERY check clears them on success,
		/// so they can still hold text from an earlier failure.
		/// </summary>
		public string Title { get; set; }
		public string Message { get; set; }
		public bool isValid(WorkForce.Workflows.StatefulLocation context)
		{
			Job job = context.Job;
			JobLocation location = context.Location;
			
			JobStateManagement.DELIVERY_STATUS? next = context.NextDeliveryStepToTransitionTo;

			// An unactioned delivery may move only if the job is STARTED.
			if (location.status == JobStateManagement.GetDeliveryStatus((int)JobStateManagement.DELIVERY_STATUS.DELIVERY_UNACTIONED))
			{
				if (job.Status != JobStateManagement.GetJobStatus((int)JobStateManagement.JOB_STATUS.STARTED))
				{
					this.Title = "Job " + job.Identifier + " hasn't been started";
					this.Message = "You cannot deliver items for a location until the job has been started";
					return false;
				}
				return true;
			}

			if (location.status == JobStateManagement.GetDeliveryStatus((int)JobStateManagement.DELIVERY_STATUS.ARRIVED_DELIVERY))
			{
				// Any move other than to ARRIVED_BUT_UNABLE_TO_DELIVER needs every item accounted
				// for through CanComplete. Moving to arrived-but-unable skips this check and falls
				// through to the final true.
				if (next.GetValueOrDefault() != JobStateManagement.DELIVERY_STATUS.ARRIVED_BUT_UNABLE_TO_DELIVER || !next.HasValue)
				{
					bool rc = context.CanComplete;
					if (rc) {
						this.Title = null;
						this.Message = null;
					}
					else {
						this.Title = "All Items have NOT been Delivered";
						this.Message = "You cannot depart the delivery location " + location.name + " without either delivering all items or selecting a reason why the item cannot be delivered.\n";
					}
					return rc;
				}
			}

			if (location.status == JobStateManagement.GetDeliveryStatus((int)JobStateManagement.DELIVERY_STATUS.UNABLE_TO_DELIVER))
			{
				return true;
			}

			if (location.status == JobStateManagement.GetDeliveryStatus((int)JobStateManagement.DELIVERY_STATUS.ARRIVED_BUT_UNABLE_TO_DELIVER))
			{
				// Without a reason code, the location may only go back to ARRIVED_DELIVERY; any
				// other move fails.
				if (location.ReasonCodeGUID == null)
				{
					if (next.GetValueOrDefault() != JobStateManagement.DELIVERY_STATUS.ARRIVED_DELIVERY || !next.HasValue)
					{
						this.Title = "No Reason Given for NOT being able to Deliver.";
						this.Message = "A reason for not being able to deliver at location " + location.name + " must be entered before proceeding with this job";
						return false;
					}
				}
			}
			return true;
		}
	}
}
