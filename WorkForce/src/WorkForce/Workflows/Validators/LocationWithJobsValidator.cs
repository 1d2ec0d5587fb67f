/*
 * Decides whether a location may leave its current status and, on refusal, leaves a title and
 * message to show. At ARRIVED, delivery and then pickup items must be complete, unless the next
 * step is an unable request. At POD_COMPLETED_READY_TO_PICKUP, pickup items must be complete. At
 * the two unable statuses, a reason code is required. A missing status, or any other status,
 * passes.
 */
using WorkForce.BusinessLayer.Managers;

namespace WorkForce.Workflows.Validators
{
	public class LocationWithJobsValidator
	{
		public LocationWithJobsValidator ()
		{
		}

		/// <summary>
		/// Title and Message matter only after isValid returns false. The ARRIVED success path
		/// resets them to null, but other success paths keep whatever values they already had.
		/// </summary>
		public string Title{ get; set;}
		public string Message{ get; set;}
		public bool isValid (WorkForce.Workflows.StatefulLocationWithJobs context)
		{
			// Lets assume its valid if not 
			if (!context.CurrentStatus.HasValue) {
				return true;
			}

			var currentStatus = context.CurrentStatus.Value;
			
			if ( currentStatus == 
				WorkForce.Workflows.StatefulLocationWithJobs.Status.ARRIVED ) {

				if (context.NextStepToTransitionTo ==
					WorkForce.Workflows.StatefulLocationWithJobs.Status.REQUESTED_TO_UNABLE_TO_COMPLETE ||
					context.NextStepToTransitionTo ==
					WorkForce.Workflows.StatefulLocationWithJobs.Status.REQUESTED_TO_ARRIVED_UNABLE_TO_COMPLETE
				)
				{
					return true;
				}

				// Lets make sure that we display the depart confirmation message only when all the items have been either delivered or requested to return 
				// to sender
				bool ret = true;
				// The text is set before each test, so it describes the first check that fails.
				// Delivery is tested first, so when both are incomplete the delivery text is
				// returned.
				Title = "All Items have NOT been Delivered";
				Message = "You cannot depart the delivery location " + context.Location.Location.name + " without either delivering all items or selecting a reason why the item cannot be delivered.";
				ret = context.Location.DeliveryJobItemsCompleted;

				if (ret) {
					Title = "All Items have NOT been Picked Up";
					Message = "You cannot depart the location "+ context.Location.Location.name + " without either picking up all items or selecting a reason why the item cannot be picked up.";
					ret = context.Location.PickupJobItemsCompleted;
				}

				if (ret) {
					Title = null;	
					Message = null;
				}
				return ret;

			}  if (currentStatus == 
				WorkForce.Workflows.StatefulLocationWithJobs.Status.POD_COMPLETED_READY_TO_PICKUP) {

				if (context.Location.PickupJobItemsCompleted) {
					return true;
				}

				Title = "All Items have NOT been Picked Up";
				Message = "You cannot depart the location "+ context.Location.Location.name + " without either picking up all items or selecting a reason why the item cannot be picked up.";
				return false;

			} else if (currentStatus == 
				WorkForce.Workflows.StatefulLocationWithJobs.Status.ARRIVED_BUT_UNABLE_TO_COMPLETE ||
				currentStatus == WorkForce.Workflows.StatefulLocationWithJobs.Status.UNABLE_TO_COMPLETE) {

				// A whitespace-only reason code counts as missing.
				if (string.IsNullOrWhiteSpace (context.Location.Location.ReasonCodeGUID)) {
					Title = "No Reason Given for NOT being able to Pickup";
					Message = "A reason for not being able to pickup from location " + context.Location.Location.name + " must be entered before proceeding with this job";
					return false;
				} else {
					return true;
				}
			}

			return true;
		}
	}
}
