/*
 * Wraps a Job so that a stateful workflow can read and store its status as a JOB_STATUS value, and
 * answers progress questions from the job's locations. A location counts as done once it holds one
 * of three end statuses. Those are checked against pickup statuses when its task type name is the
 * pickup name, and against delivery statuses otherwise. CanComplete and GetNextLocation both scan
 * Job.Locations in list order using that rule.
 */
using Rainbow.ObjectFlow.Stateful;

using au.com.pelreza.mobile.taskmanagement;
using WorkForce.BusinessLayer.Managers;
using WorkForce.Workflows.Validators;

namespace WorkForce.Workflows
{
	public class StatefulJob : IStatefulObject
	{
		public Job Job { get; private set; }

		public StatefulJob(Job job)
		{
			this.Job = job;
		}

		/// <summary>
		/// Converts between the job's stored status and the enum, and the workflow's state id
		/// passes through here in both directions.
		/// </summary>
		public JobStateManagement.JOB_STATUS JobStatus
		{
			get { return (JobStateManagement.JOB_STATUS)JobStateManagement.GetJobStatus(this.Job); }
			set { this.Job.Status = JobStateManagement.GetJobStatus((int)value); }
		}
		
		/// <summary>
		/// Becomes true as soon as any one location is done, not all of them. A job with no
		/// locations gives false.
		/// </summary>
		public bool CanComplete
		{
			get {
				foreach (JobLocation location in this.Job.Locations) {
					if (location.MyTaskType.Name == JobManager.PICKUP_JOB_NAME) {
						if (JobStateManagement.GetPickupStatus((int)JobStateManagement.PICKUP_STATUS.UNABLE_TO_PICKUP) == location.status ||
						    JobStateManagement.GetPickupStatus((int)JobStateManagement.PICKUP_STATUS.ARRIVED_BUT_UNABLE_TO_PICKUP) == location.status ||
						    JobStateManagement.GetPickupStatus((int)JobStateManagement.PICKUP_STATUS.DEPARTED_PICKUP) == location.status) {
							return true;
						}
					}
					else {
						if (JobStateManagement.GetDeliveryStatus((int)JobStateManagement.DELIVERY_STATUS.UNABLE_TO_DELIVER) == location.status ||
						    JobStateManagement.GetDeliveryStatus((int)JobStateManagement.DELIVERY_STATUS.DEPARTED_DELIVERY) == location.status ||
						    JobStateManagement.GetDeliveryStatus((int)JobStateManagement.DELIVERY_STATUS.ARRIVED_BUT_UNABLE_TO_DELIVER) == location.status) {
							return true;
						}
					}						
				}
				return false;
			}
		}
		
		/// <summary>
		/// Returns the first location in list order that is not done, or null when every location
		/// is done or there are none.
		/// </summary>
		public JobLocation GetNextLocation() {
			foreach (JobLocation location in this.Job.Locations) {
				if (location.MyTaskType.Name == JobManager.PICKUP_JOB_NAME) {
					if (JobStateManagement.GetPickupStatus((int)JobStateManagement.PICKUP_STATUS.UNABLE_TO_PICKUP) != location.status &&
					    JobStateManagement.GetPickupStatus((int)JobStateManagement.PICKUP_STATUS.ARRIVED_BUT_UNABLE_TO_PICKUP) != location.status &&
					    JobStateManagement.GetPickupStatus((int)JobStateManagement.PICKUP_STATUS.DEPARTED_PICKUP) != location.status) {
							return location;
					}
				}
				else {
					if (JobStateManagement.GetDeliveryStatus((int)JobStateManagement.DELIVERY_STATUS.UNABLE_TO_DELIVER) != location.status &&
					    JobStateManagement.GetDeliveryStatus((int)JobStateManagement.DELIVERY_STATUS.DEPARTED_DELIVERY) != location.status &&
					    JobStateManagement.GetDeliveryStatus((int)JobStateManagement.DELIVERY_STATUS.ARRIVED_BUT_UNABLE_TO_DELIVER) != location.status) {
							return location;
					}
				}						
			}
			return null;
		}
		
		public bool NextLocationIsPickup
		{
			get 
			{
				JobLocation location = this.GetNextLocation();
				return location != null && location.MyTaskType.Name == JobManager.PICKUP_JOB_NAME;
			}
		}
		
		/// <summary>
		/// A location whose task name matches neither the pickup nor the delivery name makes both
		/// this and NextLocationIsPickup false.
		/// </summary>
		public bool NextLocationIsDelivery
		{
			get 
			{
				JobLocation location = this.GetNextLocation();
				return location != null && location.MyTaskType.Name == JobManager.DELIVERY_JOB_NAME;
			}
		}
		
		public object GetStateId(object workflowId)
		{
			return this.JobStatus;
		}

		public void SetStateId(object workflowId, object stateId)
		{
			// At the workflow's end the state id is null and the job keeps its status.
			if (stateId != null)
				this.JobStatus = (JobStateManagement.JOB_STATUS)stateId;
		}

	}
}
