/*
 * Adapts a location and its pickup and delivery jobs to a stateful workflow by translating between
 * one location Status and the status strings stored on the location and its jobs. GetStateId
 * reads: on first use it derives the status from the location's stored string through GetStatus,
 * and for the arrived case from job completion through GetStatusAtLocation, then caches it.
 * SetStateId writes: it caches the given status, maps it to pickup and delivery strings, and
 * stores them on the location and its jobs. Both methods share the cache in currentStatus.
 */
using System;
using Rainbow.ObjectFlow.Stateful;
using System.Linq;
using au.com.pelreza.mobile.taskmanagement;
using WorkForce.BusinessLayer;
using WorkForce.BusinessLayer.Managers;

namespace WorkForce.Workflows
{
    public class StatefulLocationWithJobs : IStatefulObject
    {
        /// <summary>
        /// Cached workflow state; null until GetStateId or SetStateId fills it.
        /// </summary>
        private StatefulLocationWithJobs.Status? currentStatus;

        public StatefulLocationWithJobs(LocationWithJobs location)
        {
            Location = location;
            PreviousStatus = Status.UNACTIONED;
        }

        public LocationWithJobs Location { get; private set; }

        public Status NextStepToTransitionTo { get; set; }

        public Status PreviousStatus { get; set; }

        /// <summary>
        /// True only when delivery items, PODs, pickup items and POPs are all completed on the
        /// location.
        /// </summary>
        public bool CanComplete
        {
            get
            {
                return Location.DeliveryJobItemsCompleted
                        && Location.PODsCompleted
                        && Location.PickupJobItemsCompleted
                        && Location.POPsCompleted;
            }
        }

        public ValidationResult Validate()
        {
            return null;
        }

		/// <summary>
		/// Returns the cache without computing it, so it is null before the first GetStateId or
		/// SetStateId call.
		/// </summary>
		public StatefulLocationWithJobs.Status? CurrentStatus
        {
			get { return this.currentStatus; }
		}

        public bool RevertingToPreviousStatus { get; set; }

		public class ValidationResult
		{
			public bool Success { get; set; }
			public string Caption { get; set; }
			public string Message { get; set; }
		}

		public enum Status
		{
			UNACTIONED,
			REQUESTED_TO_UNABLE_TO_COMPLETE,
			ARRIVED,
			DELIVERY_COMPLETED,
			POD_COMPLETED_READY_TO_PICKUP,
			PICKUP_COMPLETED,
			REQUESTED_TO_ARRIVED_UNABLE_TO_COMPLETE,
			DEPARTED,
			UNABLE_TO_COMPLETE,
			ARRIVED_BUT_UNABLE_TO_COMPLETE
		}

        /// <summary>
        /// The workflowId is ignored. After the first call, the cached value is returned even if
        /// the location's stored status string changes later.
        /// </summary>
        public object GetStateId(object workflowId)
        {
            if (!this.currentStatus.HasValue)
            {
				this.currentStatus = GetStatus();
            }
            return this.currentStatus.Value;
        }

        public void SetStateId(object workflowId, object stateId)
        {
			// The stateId must be a boxed Status, or the unboxing cast throws.
			this.currentStatus = (StatefulLocationWithJobs.Status)stateId;
			var pickupStatus = String.Empty;
			var deliveryStatus = String.Empty;

			if (this.currentStatus.HasValue)
			{
				switch (this.currentStatus.Value)
				{
				// REQUESTED_TO_ARRIVED_UNABLE_TO_COMPLETE has no case of its own, so it also
				// reaches the default branch and writes the unactioned strings.
				case StatefulLocationWithJobs.Status.UNACTIONED:
				case StatefulLocationWithJobs.Status.REQUESTED_TO_UNABLE_TO_COMPLETE:
				default:
					pickupStatus = JobStateManagement.GetPickupStatus(JobStateManagement.PICKUP_STATUS.PICKUP_UNACTIONED);
					deliveryStatus = JobStateManagement.GetDeliveryStatus(JobStateManagement.DELIVERY_STATUS.DELIVERY_UNACTIONED);
					break;
				// All four at-location stages write the same arrived strings. Reading back through
				// GetStatus recovers the stage from job completion, not from the string.
				case StatefulLocationWithJobs.Status.ARRIVED:
				case StatefulLocationWithJobs.Status.DELIVERY_COMPLETED:
				case StatefulLocationWithJobs.Status.POD_COMPLETED_READY_TO_PICKUP:
				case StatefulLocationWithJobs.Status.PICKUP_COMPLETED:
					pickupStatus = JobStateManagement.GetPickupStatus(JobStateManagement.PICKUP_STATUS.ARRIVED_PICKUP);
					deliveryStatus = JobStateManagement.GetDeliveryStatus(JobStateManagement.DELIVERY_STATUS.ARRIVED_DELIVERY);
					break;
				case StatefulLocationWithJobs.Status.DEPARTED:
					pickupStatus = JobStateManagement.GetPickupStatus(JobStateManagement.PICKUP_STATUS.DEPARTED_PICKUP);
					deliveryStatus = JobStateManagement.GetDeliveryStatus(JobStateManagement.DELIVERY_STATUS.DEPARTED_DELIVERY);
					break;
				case StatefulLocationWithJobs.Status.UNABLE_TO_COMPLETE:
					pickupStatus = JobStateManagement.GetPickupStatus(JobStateManagement.PICKUP_STATUS.UNABLE_TO_PICKUP);
					deliveryStatus = JobStateManagement.GetDeliveryStatus(JobStateManagement.DELIVERY_STATUS.UNABLE_TO_DELIVER);
					break;
				case StatefulLocationWithJobs.Status.ARRIVED_BUT_UNABLE_TO_COMPLETE:
					pickupStatus = JobStateManagement.GetPickupStatus(JobStateManagement.PICKUP_STATUS.ARRIVED_BUT_UNABLE_TO_PICKUP);
					deliveryStatus = JobStateManagement.GetDeliveryStatus(JobStateManagement.DELIVERY_STATUS.ARRIVED_BUT_UNABLE_TO_DELIVER);
					break;
				}
			}
			else
			{
				pickupStatus = JobStateManagement.GetPickupStatus(JobStateManagement.PICKUP_STATUS.PICKUP_UNACTIONED);
				deliveryStatus = JobStateManagement.GetDeliveryStatus(JobStateManagement.DELIVERY_STATUS.DELIVERY_UNACTIONED);
			}

			// The location itself gets only the string that matches its own kind, pickup or
			// delivery.
			this.Location.Location.status = this.Location.Location.IsPickup() ? pickupStatus : deliveryStatus;

			// Jobs already marked unable, or arrived but unable, keep their status. For example,
			// setting DEPARTED leaves an UNABLE_TO_PICKUP job unchanged while every other pickup
			// job becomes departed.
			foreach (var pickupJob in this.Location.PickupLocationJobMap.Keys)
			{
				if(JobStateManagement.GetPickupStatus(JobStateManagement.PICKUP_STATUS.ARRIVED_BUT_UNABLE_TO_PICKUP) != pickupJob.status &&
					JobStateManagement.GetPickupStatus(JobStateManagement.PICKUP_STATUS.UNABLE_TO_PICKUP) != pickupJob.status)
				{
					pickupJob.status = pickupStatus;	
				}
			}

			foreach (var deliveryJob in this.Location.DeliveryLocationJobMap.Keys) 
			{
				if(JobStateManagement.GetDeliveryStatus(JobStateManagement.DELIVERY_STATUS.ARRIVED_BUT_UNABLE_TO_DELIVER) != deliveryJob.status &&
					JobStateManagement.GetDeliveryStatus(JobStateManagement.DELIVERY_STATUS.UNABLE_TO_DELIVER) != deliveryJob.status)
				{
					deliveryJob.status = deliveryStatus;	
				}
			}
        }

		/// <summary>
		/// Parses the location's stored string with the pickup or delivery overload, depending on
		/// the location's kind. Unlisted values fall back to UNACTIONED, and the arrived value is
		/// refined by GetStatusAtLocation.
		/// </summary>
		public StatefulLocationWithJobs.Status GetStatus()
		{
			if (this.Location.Location.IsPickup())
			{
				switch (JobStateManagement.GetPickupStatus(this.Location.Location.status))
				{
				case JobStateManagement.PICKUP_STATUS.ARRIVED_BUT_UNABLE_TO_PICKUP:
					return StatefulLocationWithJobs.Status.ARRIVED_BUT_UNABLE_TO_COMPLETE;
				case JobStateManagement.PICKUP_STATUS.ARRIVED_PICKUP:
					return this.GetStatusAtLocation();
				case JobStateManagement.PICKUP_STATUS.DEPARTED_PICKUP:
					return StatefulLocationWithJobs.Status.DEPARTED;
				case JobStateManagement.PICKUP_STATUS.PICKUP_UNACTIONED:
					return StatefulLocationWithJobs.Status.UNACTIONED;
				case JobStateManagement.PICKUP_STATUS.UNABLE_TO_PICKUP:
					return StatefulLocationWithJobs.Status.UNABLE_TO_COMPLETE;
				default:
					return StatefulLocationWithJobs.Status.UNACTIONED;
				}
			}
			else
			{
				switch (JobStateManagement.GetDeliveryStatus(this.Location.Location.status))
				{
				case JobStateManagement.DELIVERY_STATUS.ARRIVED_BUT_UNABLE_TO_DELIVER:
					return StatefulLocationWithJobs.Status.ARRIVED_BUT_UNABLE_TO_COMPLETE;
				case JobStateManagement.DELIVERY_STATUS.ARRIVED_DELIVERY:
					return this.GetStatusAtLocation();
				case JobStateManagement.DELIVERY_STATUS.DEPARTED_DELIVERY:
					return StatefulLocationWithJobs.Status.DEPARTED;
				case JobStateManagement.DELIVERY_STATUS.DELIVERY_UNACTIONED:
					return StatefulLocationWithJobs.Status.UNACTIONED;
				case JobStateManagement.DELIVERY_STATUS.UNABLE_TO_DELIVER:
					return StatefulLocationWithJobs.Status.UNABLE_TO_COMPLETE;
				default:
					return StatefulLocationWithJobs.Status.UNACTIONED;
				}
			}
		}

        /// <summary>
        /// Orders deliveries before pickups. For example, with both job kinds present, delivery
        /// items and PODs done and pickup items pending, the delivery block falls through because
        /// pickups exist, and the pickup block returns POD_COMPLETED_READY_TO_PICKUP. Once pickup
        /// items are done, the result is PICKUP_COMPLETED. POPs are not consulted here.
        /// </summary>
        private Status GetStatusAtLocation() 
        {
			if (this.Location.DeliveryLocationJobMap.Count > 0)
			{
				if (!this.Location.DeliveryJobItemsCompleted)
				{
					return StatefulLocationWithJobs.Status.ARRIVED;
				}
				if (!this.Location.PODsCompleted)
				{
					return StatefulLocationWithJobs.Status.DELIVERY_COMPLETED;
				}
				// With deliveries only, finished PODs end at POD_COMPLETED_READY_TO_PICKUP,
				// because no pickup stage follows.
				if (this.Location.PickupLocationJobMap.Count <= 0)
				{
					return StatefulLocationWithJobs.Status.POD_COMPLETED_READY_TO_PICKUP;
				}
			}
			// For a pickup-only location, the result stays ARRIVED until the pickup items are
			// completed.
			if (this.Location.PickupLocationJobMap.Count > 0)
			{
				if (!this.Location.PickupJobItemsCompleted)
				{
					if (this.Location.DeliveryLocationJobMap.Count > 0)
					{
						return StatefulLocationWithJobs.Status.POD_COMPLETED_READY_TO_PICKUP;
					}
					return StatefulLocationWithJobs.Status.ARRIVED;
				}
				return StatefulLocationWithJobs.Status.PICKUP_COMPLETED;
			}
			// A location with no jobs in either map stays ARRIVED.
			return StatefulLocationWithJobs.Status.ARRIVED;
        }
    }
}
