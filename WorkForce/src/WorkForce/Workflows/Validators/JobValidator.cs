/*
 * Checks whether a job may hold its current Status, filling Title and Message with the reason when
 * it may not. Only FINISHED_WITHOUT_ERRORS can fail. For that status, every pickup must be beyond
 * ARRIVED_PICKUP and PICKUP_UNACTIONED, and every other location must be beyond ARRIVED_DELIVERY
 * and DELIVERY_UNACTIONED. Every other status returns true, including an unactioned job whose task
 * state is not empty.
 */
using au.com.pelreza.mobile.taskmanagement;
using WorkForce.BusinessLayer.Managers;
using WorkForce.BusinessLayer;
using WorkForce.Workflows;

namespace WorkForce.Workflows.Validators
{
	public class JobValidator
	{
		public JobValidator ()
		{
		}

		/// <summary>
		/// Set only when isValid returns false, so a successful call leaves any earlier text in
		/// place.
		/// </summary>
		public string Title { get; set; }
		public string Message { get; set; }
		public bool isValid(WorkForce.Workflows.StatefulJob context)
		{
			Job job = context.Job;
			JobLocation nextLocation = context.GetNextLocation();

			if (job.Status == JobStateManagement.GetJobStatus((int)JobStateManagement.JOB_STATUS.UNACTIONED))
			{
				if (job.TaskState == JobStateManagement.GetJobTaskState((int)JobStateManagement.TASK_STATE.Empty_Task_State))
				{
					if (context.NextLocationIsPickup || context.NextLocationIsDelivery)
					{
					}
					return true;
				}
			}
			else if (job.Status == JobStateManagement.GetJobStatus((int)JobStateManagement.JOB_STATUS.FINISHED_WITH_ERRORS))
			{
				return true;
			}
			else if (job.Status == JobStateManagement.GetJobStatus((int)JobStateManagement.JOB_STATUS.REJECTED))
			{
				return true;
			}
			else if (job.Status == JobStateManagement.GetJobStatus((int)JobStateManagement.JOB_STATUS.FINISHED_WITHOUT_ERRORS))
			{
				bool rc = true;
				//for  complete a Job the pickups and deliveries must each be either finishes or cancelled
				foreach (JobLocation location in job.Locations)
				{
					// Locations whose task name is not the pickup name are checked as deliveries.
					if (location.MyTaskType.Name == JobManager.PICKUP_JOB_NAME)
					{
						if (location.status == JobStateManagement.GetPickupStatus((int)JobStateManagement.PICKUP_STATUS.ARRIVED_PICKUP) || 
						    location.status == JobStateManagement.GetPickupStatus((int)JobStateManagement.PICKUP_STATUS.PICKUP_UNACTIONED))
						{
							// Stops at the first unfinished location, so Message names only that
							// location and its current status.
							this.Title = "Cannot Complete Job";
							this.Message = "This job cannot be completed as the pickup at " + location.name + " hasn't been completed.\n" +
								"The pickup task is currently in the following state : " + location.status;
							rc = false;
							break;
						}
					}
					else if (location.status == JobStateManagement.GetDeliveryStatus((int)JobStateManagement.DELIVERY_STATUS.ARRIVED_DELIVERY) ||
					    location.status == JobStateManagement.GetDeliveryStatus((int)JobStateManagement.DELIVERY_STATUS.DELIVERY_UNACTIONED))
					{
						this.Title = "Cannot Complete Job";
						this.Message = "This job cannot be completed as the delivery at " + location.name + " hasn't been completed.\n" +
									"The delivery task is currently in the following state : " + location.status;
						rc = false;
						break;
					}
				}
				return rc;
			}
			else if (job.Status == JobStateManagement.GetJobStatus((int)JobStateManagement.JOB_STATUS.UNABLE_TO_COMPLETE))
			{
				return true;
			}
			else if (job.Status == JobStateManagement.GetJobStatus((int)JobStateManagement.JOB_STATUS.UNABLE_TO_START))
			{
				return true;
			}

			return true;
		}

	}
}
