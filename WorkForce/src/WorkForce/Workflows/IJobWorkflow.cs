/*
 * Job workflow that mediates and observes stateful jobs, moves a job to a given status, and tells
 * whether a status ends the workflow.
 */
using Rainbow.ObjectFlow.Stateful;
using static WorkForce.BusinessLayer.Managers.JobStateManagement;
using WorkForce.BusinessLayer;
 

namespace WorkForce.Workflows {
	public interface IJobWorkflow : IWorkflowMediator<StatefulJob>, IStateObserver<StatefulJob>
	{
		void TransitionTo(StatefulJob job, JOB_STATUS step);

		bool IsEndStatus(JOB_STATUS step);
	}
}
