/*
 * Groups the pickup and delivery jobs that share one physical place, so a route can treat them as
 * a single stop. The constructor keeps a copy of the given JobLocation as the reference Location.
 * Add then files each matching job location into a pickup or delivery map keyed by that job
 * location, and the Remove overloads take entries back out, both keeping TotalNoOfItems in step.
 * The read-only properties derive lists, completion flags, the earliest due date and the stop type
 * from those two maps, while the status flags read only the copied Location. LocationComparer
 * decides sameness by name and address fields, matching the hash code used here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using au.com.pelreza.mobile.taskmanagement;
using WorkForce.BusinessLayer.Managers;

namespace WorkForce.BusinessLayer
{
    public class LocationWithJobs
    {
		/// <summary>
		/// Keys are the individual job locations at this place and values are the job each came
		/// from; the dictionary uses JobLocation's own equality, not LocationComparer.
		/// </summary>
		readonly Dictionary<JobLocation, Job> pickupLocationJobMap = new Dictionary<JobLocation, Job>();
		readonly Dictionary<JobLocation, Job> deliveryLocationJobMap = new Dictionary<JobLocation, Job>();

        /// <summary>
        /// Class Object Constructor
        /// Expects:
        ///     a Single JobLocation
        /// </summary>
        /// <param name="location"></param>
        public LocationWithJobs(JobLocation location)
        {
            // Stores a copy, so later changes to the caller's object, such as its status, are not
            // seen through Location.
            Location = CloneLocation(location);
            TotalNoOfItems = 0;
        }

        /// <summary>
        /// Location Object, matched for all Jobs.
        /// </summary>
        public JobLocation Location { get; set; }

        /// <summary>
        /// Dictionary of Job Locations and Jobs for Pickups
        /// </summary>
        public Dictionary<JobLocation, Job> PickupLocationJobMap
        {
            get
            {
                return pickupLocationJobMap;
            }
            
        }

        /// <summary>
        /// Dictionary of Job Locations and Jobs for Deliveries
        /// </summary>
        public Dictionary<JobLocation, Job> DeliveryLocationJobMap
        {
            get
            {
                return deliveryLocationJobMap;
            }
        }

        /// <summary>
        /// List of Pickup and Delivery Jobs for the Location.
        /// </summary>
        public List<Job> Jobs
        {
            get
			{
				// Pickup values come first, then delivery values; a job with both a pickup and a
				// delivery here appears twice.
				var jobs = new List<Job>(pickupLocationJobMap.Values);
                jobs.AddRange(deliveryLocationJobMap.Values);
                return jobs;
            }
        }

        /// <summary>
        /// List of Pickup Jobs
        /// </summary>
        public List<Job> PickupJobs
        {
            get
            {
                return new List<Job>(pickupLocationJobMap.Values);
            }
        }

        /// <summary>
        /// List of Delivery Jobs
        /// </summary>
        public List<Job> DeliveryJobs
        {
            get
            {
                return new List<Job>(deliveryLocationJobMap.Values);
            }
        }

        /// <summary>
        /// List of Pickup Items
        /// </summary>
        public List<JobItem> PickupItems
        {
            get
            {
                var items = new List<JobItem>();

                // Expects every pickup location to have a non-null Items list, as AddRange throws
                // on null; Add itself accepts locations with null Items.
                foreach (var location in pickupLocationJobMap.Keys)
                {
                    items.AddRange(location.Items);
                }

                return items;
            }
        }

        /// <summary>
        /// List of Delivery Items
        /// </summary>
        public List<JobItem> DeliveryItems
        {
            get
            {
                var items = new List<JobItem>();

                foreach (var location in deliveryLocationJobMap.Keys)
                {
                    items.AddRange(location.Items);
                }

                return items;
            }
        }

        public int NumberOfItemsToDeliver
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// Any delivery has a quantity to deliver > 0
        /// </summary>
        public bool HasDeliveredSomething
        {
            get
            {
                // An item counts once it has any actual quantity or a reason code, so planned 5,
                // actual 0 with a reason code set makes this true even though nothing was handed
                // over.
                return deliveryLocationJobMap.Keys.Any(d => d.Items.Exists(i => i.ActualQuantity > 0 || i.ReasonCodeGUID != null));
            }
        }

        /// <summary>
        /// Any pickup has a quantity to pickup > 0
        /// </summary>
        public bool HasPickedUpSomething
        {
            get
            {
                return pickupLocationJobMap.Keys.Any(d => d.Items.Exists(i => i.ActualQuantity > 0 || i.ReasonCodeGUID != null));
            }
        }

        public bool PickupJobItemsCompleted
        {
            get
            {
                // True on an empty map, and a location with null Items makes it false. Each item
                // passes when actual meets or exceeds planned or a reason code covers it, so
                // planned 5, actual 3 and no reason fails.
                return pickupLocationJobMap.Keys.All(p => p.Items != null && p.Items.TrueForAll(i => i.ActualQuantity >= i.PlannedQuantity || i.ReasonCodeGUID != null));
            }
        }

        public bool DeliveryJobItemsCompleted
        {
            get
            {
                // Same rule as PickupJobItemsCompleted, applied to the delivery entries.
                return deliveryLocationJobMap.Keys.All(d => d.Items != null && d.Items.TrueForAll(i => i.ActualQuantity >= i.PlannedQuantity || i.ReasonCodeGUID != null));
            }
        }

        public bool RequiresPOPs
        {
            get
            {
                // True when at least one pickup's task type lists proof types; null task types or
                // lists count as not requiring proof instead of throwing.
                return pickupLocationJobMap.Keys.Any(l => l.MyTaskType != null && l.MyTaskType.PodTypes != null && l.MyTaskType.PodTypes.Count > 0);
            }
        }

        public bool POPsCompleted
        {
            get
            {
                // Judged from the first pickup entry alone: true with no pickups, with no proof
                // types required, or once that entry has at least one proof. The Count == 0 test
                // short-circuits so First() never runs on an empty map.
                return pickupLocationJobMap.Count == 0 || pickupLocationJobMap.Keys.First().MyTaskType.PodTypes.Count == 0 || pickupLocationJobMap.Keys.First().Pods.Count > 0;
            }
        }

        public bool PODsCompleted
        {
            get
            {
                // Same first-entry rule as POPsCompleted, applied to deliveries.
                return deliveryLocationJobMap.Count == 0 || deliveryLocationJobMap.Keys.First().MyTaskType.PodTypes.Count == 0 || deliveryLocationJobMap.Keys.First().Pods.Count > 0;
            }
        }

        /// <summary>
        /// Any location that has had information supplied that means we can't go back to action it again
        /// </summary>
        public bool LocationCompleted
        {
            get
            {
                // Reads the copied Location's status, so it reflects only status values assigned
                // through this object's Location, not later changes on the JobLocations held in
                // the maps.
                return
                    Location.status == JobStateManagement.GetPickupStatus((int)JobStateManagement.PICKUP_STATUS.DEPARTED_PICKUP)
                    || Location.status == JobStateManagement.GetPickupStatus((int)JobStateManagement.PICKUP_STATUS.ARRIVED_BUT_UNABLE_TO_PICKUP)
                    || Location.status == JobStateManagement.GetPickupStatus((int)JobStateManagement.PICKUP_STATUS.UNABLE_TO_PICKUP)
                    || Location.status == JobStateManagement.GetDeliveryStatus((int)JobStateManagement.DELIVERY_STATUS.DEPARTED_DELIVERY)
                    || Location.status == JobStateManagement.GetDeliveryStatus((int)JobStateManagement.DELIVERY_STATUS.ARRIVED_BUT_UNABLE_TO_DELIVER)
                    || Location.status == JobStateManagement.GetDeliveryStatus((int)JobStateManagement.DELIVERY_STATUS.UNABLE_TO_DELIVER);
            }
        }

        public bool YetToAction
        {
            get
            {
                return Location.status == JobStateManagement.GetPickupStatus((int)JobStateManagement.PICKUP_STATUS.PICKUP_UNACTIONED)
                || Location.status == JobStateManagement.GetDeliveryStatus((int)JobStateManagement.DELIVERY_STATUS.DELIVERY_UNACTIONED);
            }
        }

        public bool IsAtLocation
        {
            get
            {
                return Location.status == JobStateManagement.GetPickupStatus((int)JobStateManagement.PICKUP_STATUS.ARRIVED_PICKUP)
                    || Location.status == JobStateManagement.GetDeliveryStatus((int)JobStateManagement.DELIVERY_STATUS.ARRIVED_DELIVERY);
            }
        }

        public DateTime EarliestDueDate
        {
            get
            {
                // Starts at MaxValue so any real date replaces it; MinValue dates are treated as
                // unset and skipped.
                var earliestDueDate = DateTime.MaxValue;

				foreach (var location in pickupLocationJobMap.Keys)
				{
					if (location.DueDate != DateTime.MinValue && location.DueDate < earliestDueDate)
						earliestDueDate = location.DueDate;
				}


                foreach (var location in deliveryLocationJobMap.Keys)
                {
                    if (location.DueDate != DateTime.MinValue && location.DueDate < earliestDueDate)
                        earliestDueDate = location.DueDate;
                }

                // Job due dates are a fallback used only when no location has a set date. For
                // example, pickup dates MinValue and 10:00 with a delivery at 09:00 give 09:00;
                // all MinValue with a job due at 14:00 gives 14:00; nothing set returns MaxValue.
                if (earliestDueDate == DateTime.MaxValue)
                {
                    foreach (var job in Jobs)
                    {
                        if (job.DueDate != DateTime.MinValue && job.DueDate < earliestDueDate)
                            earliestDueDate = job.DueDate;
                    }
                }

                return earliestDueDate;
            }
        }

		public List<JobItem> Items
		{
			get
			{
				var items = new List<JobItem>();

				// Pickup items come first, then delivery items, with the same non-null Items
				// expectation as PickupItems.
				foreach (var location in pickupLocationJobMap.Keys)
				{
					items.AddRange(location.Items);
				}

				foreach (var location in deliveryLocationJobMap.Keys)
				{
					items.AddRange(location.Items);
                }
               
				return items;
			}
			private set
			{
			}
		}

        public string LocationType
        {
            get
			{
                return GetLocationType();
			}
            private set
            {
            }
        }

		public double Latitude
		{ 
			get; 
			set;
		}

		public double Longitude
		{ 
			get;
			set;
		}

		/// <summary>
		/// Running item count over all added job locations, raised by Add and lowered by both
		/// Remove overloads; it is never recomputed from the maps.
		/// </summary>
		public int TotalNoOfItems
		{
			get;
			private set;
		}

        /// <summary>
        /// Hashes the same concatenated name and address fields that LocationComparer compares, so
        /// two stops it calls equal get the same hash; a null Location hashes to 0.
        /// </summary>
        public override int GetHashCode()
        {
            if (ReferenceEquals(Location, null)) return 0;
            
			var nameAndAddress = Location.name + Location.address1 + Location.address2 + Location.suburb + Location.state;
            
			return nameAndAddress.GetHashCode();
        }

        private JobLocation CloneLocation(JobLocation location)
        {
            // Shallow field-by-field copy: reference fields such as AttributeValues and MyTaskType
            // are shared with the source, and fields not listed here, including Items and Pods,
            // are not carried over.
            return new JobLocation()
            {
              address1 = location.address1,
              address2 = location.address2,
              ArriveTime = location.ArriveTime,
              AttributeValues = location.AttributeValues,
              Comment = location.Comment,
              ContactName = location.ContactName,
              ContactNumber = location.ContactNumber,
              country = location.country,
              DepartTime = location.DepartTime,
              latitude = location.latitude,
              longitude = location.longitude,
              MyTaskType = location.MyTaskType,
              name = location.name,
              ordinal = location.ordinal,
              postcode = location.postcode,
              ReasonCodeGUID = location.ReasonCodeGUID,
              state = location.state,
              status = location.status,
              suburb = location.suburb,
              DueDate = location.DueDate
            };
        }

        /// <summary>
        /// Checks run in order: the location must belong to the job and must match Location by name
        /// and address, otherwise ArgumentException. Rejected jobs are then dropped silently
        /// without touching the count.
        /// </summary>
        public void Add(JobLocation location, Job job)
        {
            if (!job.Locations.Contains(location))
            {
                throw new ArgumentException("location does not exist in the job provided");
            }

            if (!new LocationComparer().Equals(location, Location))
            {
                throw new ArgumentException("location is not the same as Location");
            }

            if (job.Status == JobStateManagement.GetJobStatus(JobStateManagement.JOB_STATUS.REJECTED))
            {
                return;
            }

            // Dictionary.Add throws ArgumentException if an equal key is already present, so the
            // same job location cannot be filed twice.
            if (location.IsPickup())
			{
				pickupLocationJobMap.Add(location, job);
			}
            else if (location.IsDelivery())
            {
                deliveryLocationJobMap.Add(location, job);
            }

            // A location with null Items adds nothing to the count, matching the guards in both
            // Remove overloads.
            if (location.Items != null)
            {
                TotalNoOfItems += location.Items.Count;
            }
        }

        /// <summary>
        /// Remove all references to a Job from the JobLocationWithJobs Object.
        /// </summary>
        /// <param name="job"></param>
        public void Remove(Job job)
        {
			// ContainsValue is a linear scan over the values; here it only decides whether the
			// search loop runs.
			if (pickupLocationJobMap.ContainsValue(job))
			{
				foreach (var location in pickupLocationJobMap.Keys)
				{
					// Only the first location mapped to this job is removed from each map, so a
					// job with two pickup entries here needs two calls.
					if (pickupLocationJobMap[location] == job)
					{
						pickupLocationJobMap.Remove(location);

                        if (location.Items != null)
                        {
                            TotalNoOfItems -= location.Items.Count;
                        }

						// Breaking straight after Remove is required because changing the
						// dictionary invalidates the Keys enumeration, and the next step of the
						// loop would throw.
						break;
					}
				}
			}

			if (deliveryLocationJobMap.ContainsValue(job))
			{
				foreach (var location in deliveryLocationJobMap.Keys)
				{
					if (deliveryLocationJobMap[location] == job)
					{
						deliveryLocationJobMap.Remove(location);
                        
						if (location.Items != null)
						{
							TotalNoOfItems -= location.Items.Count;
						}

						break;
					}
				}
			}
        }

		public void Remove(JobLocation location)
		{
			// Pickups are checked first; a location found there is not also looked for among
			// deliveries.
			if (pickupLocationJobMap.ContainsKey(location))
			{
				pickupLocationJobMap.Remove(location);
            
				if (location.Items != null)
				{
					TotalNoOfItems -= location.Items.Count;
				}
			}
			else if (deliveryLocationJobMap.ContainsKey(location))
			{
				deliveryLocationJobMap.Remove(location);

				if (location.Items != null)
				{
					TotalNoOfItems -= location.Items.Count;
				}

			}
		}

        /// <summary>
        /// Returns B when both maps have jobs, D for deliveries only, and P otherwise, which
        /// includes a stop with no jobs at all.
        /// </summary>
        public string GetLocationType()
        {
            var isPickup = PickupJobs.Count > 0;
            var isDelivery = DeliveryJobs.Count > 0;

            if (isPickup && isDelivery)
            {
                return "B";
            }
            else if (isDelivery)
            {
                return "D";
            }
            else
            {
                return "P";
            }
        }

        /// <summary>
        /// Makes the same decision as GetLocationType but returns readable text; an empty stop
        /// reads as Pickup.
        /// </summary>
        public string GetLocationTypeDescription()
        {
            var isPickup = PickupJobs.Count > 0;
            var isDelivery = DeliveryJobs.Count > 0;

            if (isPickup && isDelivery)
            {
                return "Pickup and Delivery";
            }
            else if (isDelivery)
            {
                return "Delivery";
            }
            else
            {
                return "Pickup";
            }
        }
    }

	/// <summary>
	/// Treats two job locations as the same place when name, address1, address2, suburb and state
	/// all compare equal with ==; country, postcode and coordinates are ignored.
	/// </summary>
	public class LocationComparer : IEqualityComparer<JobLocation>
	{
		public LocationComparer()
		{
		}

		#region IEqualityComparer implementation

		public bool Equals(JobLocation x, JobLocation y)
		{

			// The same reference, including both null, is equal; exactly one null is unequal.
			if (ReferenceEquals(x, y)) return true;

			if (ReferenceEquals(x, null) || ReferenceEquals(y, null)) return false;
			return (x.name == y.name) && (x.address1 == y.address1) && (x.address2 == y.address2) && (x.suburb == y.suburb) && (x.state == y.state);
		}

		public int GetHashCode(JobLocation location)
        {
            if (ReferenceEquals(location, null)) return 0;

            var nameAndAddress = location.name + location.address1 + location.address2 + location.suburb + location.state;
            
			return nameAndAddress.GetHashCode();
        }
        #endregion
    }
}
