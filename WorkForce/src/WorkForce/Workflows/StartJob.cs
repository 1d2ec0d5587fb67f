/*
 * Workflow operation run once a job is accepted: it marks the job in progress and started, and
 * starts each of its locations.
 */
using Rainbow.ObjectFlow.Framework;
using WorkForce.BusinessLayer.Managers;

namespace WorkForce.Workflows
{
	public class StartJob : BasicOperation<StatefulJob> {

		public StartJob() {
		}

		public override StatefulJob Execute( StatefulJob data ) {
					data.Job.TaskState = JobStateManagement.GetJobTaskState((int)JobStateManagement.TASK_STATE.IN_PROGRESS);
					data.Job.Status = JobStateManagement.GetJobStatus((int)JobStateManagement.JOB_STATUS.STARTED);
					foreach (au.com.pelreza.mobile.taskmanagement.JobLocation loc in data.Job.Locations)
					{
					    // Pickup locations get the pickup started status; every other location
					    // type gets the delivery started status.
					    if (loc.MyTaskType.Name == JobManager.PICKUP_JOB_NAME)
					        loc.status = JobStateManagement.GetPickupStatus((int)JobStateManagement.PICKUP_STATUS.PICKUP_STARTED);
					    else
					        loc.status = JobStateManagement.GetDeliveryStatus((int)JobStateManagement.DELIVERY_STATUS.DELIVERY_STARTED);
					}

					// Marks this operation as succeeded.
					SetSuccessResult( true );
					
			return data;
		}
	}	
}
