/*
 * Decides whether a pickup location may move on from its current status. When it may not, it
 * returns false and fills Title and Message with a user-facing explanation. isValid reads the job
 * and location from the StatefulLocation and picks one check by the location's status: the job
 * must be accepted before an unactioned pickup starts, items must be accounted for on arrival,
 * proof of pickup must be collected after departure, and a reason code is needed when pickup
 * failed. Any other status passes.
 */
using WorkForce.BusinessLayer.Managers;
using WorkForce.Workflows;

namespace WorkForce.Workflows.Validators
{
    public class PickupValidator
    {
        public PickupValidator()
        {
        }

        public string Title { get; set; }

        public string Message { get; set; }

        public bool isValid(StatefulLocation context)
        {
            var job = context.Job;
            var location = context.Location;

            // at-location
            if (location.status == JobStateManagement.GetPickupStatus((int)JobStateManagement.PICKUP_STATUS.PICKUP_UNACTIONED))
            {
                // The true branch returns without touching Title or Message, so after a success
                // they keep whatever an earlier failed call left.
                if (job.Status != JobStateManagement.GetJobStatus((int)JobStateManagement.JOB_STATUS.ACCEPTED))
                {
                    this.Title = "Job hasn't been started";
                    this.Message = "You cannot pickup items from a location until the job has been started";
                    return false;
                }
                else
                {
                    return true;
                }
            }
            // pickup-items
            if (location.status == JobStateManagement.GetPickupStatus((int)JobStateManagement.PICKUP_STATUS.ARRIVED_PICKUP))
            {
                // Don't need to check for items if arriving from the unable to pickup or arrived but unable to pickup state
                if (context.NextPickupStepToTransitionTo == JobStateManagement.PICKUP_STATUS.ARRIVED_BUT_UNABLE_TO_PICKUP
                    || context.NextPickupStepToTransitionTo == JobStateManagement.PICKUP_STATUS.UNABLE_TO_PICKUP)
                {
                    // Moving into a failure state skips the item checks; the reason code is
                    // checked once the location is in that state.
                    return true;
                }

                this.Title = "All Items have NOT been Picked Up";
                this.Message = "You cannot depart the pickup location " + location.name + " without either picking up all items or selecting a reason why the item cannot be picked up.\n";

                // Make sure that all items have been picked up,
                // if not then make sure there is a reason code for the difference between planned and actual
                bool isValid = true;
                foreach (var item in location.Items)
                {
                    // Any mismatch, over or under, needs a reason, so planned 4 with actual 5 and
                    // no reason fails. Every failing item is appended to Message before the method
                    // returns.
                    if (item.ActualQuantity != item.PlannedQuantity && item.ReasonCodeGUID == null)
                    {
                        this.Message += "Actual Quantity for Item " + item.Description + " is not the same as the Planned Quantity and no reason for the descepency has been chosen.\n";
                        isValid = false;
                    }
                }

                // Clears the prefilled text when every item passed.
                if (isValid)
                {
                    this.Title = null;
                    this.Message = null;
                }

                return isValid;
            }
            // pickup-pods
            if (location.status == JobStateManagement.GetPickupStatus((int)JobStateManagement.PICKUP_STATUS.DEPARTED_PICKUP))
            {

                // Compares counts only, so two required proof types with one collected pod fails;
                // which types the pods belong to is not checked.
                if (job.MyTaskType.PodTypes.Count > location.Pods.Count)
                {
                    var temp_podTypes = string.Empty;
                    this.Title = "Not all Proof of Pickup Information has been Collected";
                    
                    // If listing the type names throws, the generic message is used instead; the
                    // built list ends with a trailing comma.
                    try
                    {
                        foreach (var podType in job.MyTaskType.PodTypes)
                        {
                            temp_podTypes = temp_podTypes + podType.Name;
                            temp_podTypes += ",";
                        }

                        this.Message = "This pickup task requires Pickup Information for the following " + temp_podTypes + " but not all information has been collected.";
                    }
                    catch (System.Exception)
                    {
                        this.Message = "This pickup task requires Pickup Information, but not all information has been collected.";
                    }
                    return false;
                }

                return true;
            }
            // unable to pickup or arrived but unable to pickup
            if ((location.status == JobStateManagement.GetPickupStatus((int)JobStateManagement.PICKUP_STATUS.UNABLE_TO_PICKUP))
                || (location.status == JobStateManagement.GetPickupStatus((int)JobStateManagement.PICKUP_STATUS.ARRIVED_BUT_UNABLE_TO_PICKUP)))
            {
                // The reason must be set on the location itself; reason codes on its items do not
                // count here.
                if (location.ReasonCodeGUID == null)
                {
                    this.Title = "No Reason Given for NOT being able to Pickup";
                    this.Message = "A reason for not being able to pickup from location " + location.name + " must be entered before proceeding with this job";
                    return false;
                }

                return true;
            }

            return true;
        }
    }
}
