/*
 * Moves one pickup location through its statuses as a stateful workflow. Define lays out the
 * steps, and each Yield parks the location at a pickup status. TransitionTo resumes the workflow
 * and passes the requested next status as an options value, which the When conditions read as
 * opts["next"]. Validate checks each move and calls PickupValidator only when the status actually
 * changes. OnFinished saves or reports the job once a run ends, and screens are shown through the
 * injected view manager as steps run.
 */
using System.Linq;
using Rainbow.ObjectFlow.Helpers;
using Rainbow.ObjectFlow.Stateful;
using WorkForce.BusinessLayer.Managers;
using WorkForce.Workflows.Validators;


namespace WorkForce.Workflows
{
	public class PickupWorkflow : WorkflowMediator<StatefulLocation>
	{
		private readonly IViewManager mViewManager;
		
		public PickupWorkflow(IViewManager viewManager)
		{
			this.mViewManager = viewManager;
		}
		
		/// <summary>
		/// The main steps run in declaration order from PICKUP_UNACTIONED to ARRIVED_PICKUP. The
		/// four named steps declared up front are reached only through BranchTo, and the three
		/// branch steps each lead on to whenFinished.
		/// </summary>
		protected override IStatefulWorkflow<StatefulLocation> Define() {
			var workflow = new StatefulWorkflow<StatefulLocation>("pickup");
			
			workflow.Yield(JobStateManagement.PICKUP_STATUS.PICKUP_UNACTIONED);
			
			var whenCompleteSteps = Declare.Step();
			var whenUnableToPickup = Declare.Step();
			var whenArrivedButUnableToPickup = Declare.Step();
			var whenFinished = Declare.Step();
			
			// Requesting UNABLE_TO_PICKUP while still unactioned skips the arrive screen and goes
			// straight to the unable branch. The null check lets a resume without options fall
			// through to arriving.
			workflow.When((context, opts) => opts != null && (JobStateManagement.PICKUP_STATUS)opts["next"] == JobStateManagement.PICKUP_STATUS.UNABLE_TO_PICKUP)
				.BranchTo(whenUnableToPickup);
					
			workflow
				.Do((context) => {
					this.mViewManager.ShowArriveJobLocation(context.Job, context.Location);
				})
				.Yield(JobStateManagement.PICKUP_STATUS.ARRIVED_PICKUP);
			
			// From ARRIVED_PICKUP, either unable status leads to the arrived-but-unable branch, so
			// the location records ARRIVED_BUT_UNABLE_TO_PICKUP even when UNABLE_TO_PICKUP was
			// requested.
			workflow.When((context, opts) => opts != null && 
				((JobStateManagement.PICKUP_STATUS)opts["next"] == JobStateManagement.PICKUP_STATUS.ARRIVED_BUT_UNABLE_TO_PICKUP ||
					(JobStateManagement.PICKUP_STATUS)opts["next"] == JobStateManagement.PICKUP_STATUS.UNABLE_TO_PICKUP))
				.BranchTo(whenArrivedButUnableToPickup);
			
			// CanComplete here is the location's item check: every short item needs a reason code
			// before the depart branch is taken. When the branch is not taken, the details screen
			// is shown instead.
			workflow.When((context) => context.CanComplete).BranchTo(whenCompleteSteps)
				.Do((context) => {
					this.mViewManager.ShowJobLocationDetails(context.Location);
				});
			
			workflow.Define(whenCompleteSteps)
				.Do((context) => {
					this.mViewManager.ShowDepartJobLocation(context.Job, context.Location);
				})
				.Yield(JobStateManagement.PICKUP_STATUS.DEPARTED_PICKUP)
				.When((x) => true).BranchTo(whenFinished);
			
			workflow.Define(whenUnableToPickup)
				.Do((context) => {
					this.mViewManager.ShowUnableToPickup(context.Job, context.Location);
				})
				.Yield(JobStateManagement.PICKUP_STATUS.UNABLE_TO_PICKUP)
				.When((x) => true).BranchTo(whenFinished);
			
			// Shows the same screen as whenUnableToPickup but yields a separate arrived status,
			// which OnFinished handles differently.
			workflow.Define(whenArrivedButUnableToPickup)
				.Do((context) => {
					this.mViewManager.ShowUnableToPickup(context.Job, context.Location);
				})
				.Yield(JobStateManagement.PICKUP_STATUS.ARRIVED_BUT_UNABLE_TO_PICKUP)
				.When((x) => true).BranchTo(whenFinished);
			
			// Empty end step that each branch jumps to after its yielded status, ending the run.
			workflow.Define(whenFinished);
			
			return workflow;
		}
		
		/// <summary>
		/// For a rejected job, this location is pushed to the server and the job is moved through
		/// Step to REJECTED. A job finished without errors is left alone, and any other job is
		/// saved.
		/// </summary>
		protected override void OnFinished(StatefulLocation subject, object from, object to)
		{
			if (subject.Job.Status == JobStateManagement.GetJobStatus((int)JobStateManagement.JOB_STATUS.REJECTED))
			{
				JobLocationsManager.SendJobLocationToServer(subject.Location);
				Step step = new Step(this.mViewManager);
				step.TransitionTo(subject.Job, JobStateManagement.JOB_STATUS.REJECTED);
			}
			else if (subject.Job.Status != JobStateManagement.GetJobStatus((int)JobStateManagement.JOB_STATUS.FINISHED_WITHOUT_ERRORS))
			{
				JobManager.SaveJob(subject.Job);
				
				// DEPARTED_PICKUP and ARRIVED_BUT_UNABLE_TO_PICKUP skip the status update. For any
				// other status the text is the status, then " @" and the location name, so status
				// X at a location named Depot gives "X @Depot".
				if (subject.Location.status != JobStateManagement.GetPickupStatus((int)JobStateManagement.PICKUP_STATUS.DEPARTED_PICKUP)
					&& subject.Location.status != JobStateManagement.GetPickupStatus((int)JobStateManagement.PICKUP_STATUS.ARRIVED_BUT_UNABLE_TO_PICKUP))
				{
					JobManager.UpdateJobLocationStatus(subject.Job, subject.Location, subject.Job.TaskState, subject.Location.status + " @" + subject.Location.name);
				}
			}
		}
		
		protected override bool Validate(StatefulLocation pickup)
		{
			// Requesting the status the location already has succeeds without running
			// PickupValidator.
			if (pickup.Location.status == JobStateManagement.GetPickupStatus((int)pickup.NextPickupStepToTransitionTo))
			{
				return true;
				/* no need to validate */
			}
			
			PickupValidator validator = new PickupValidator();
			return validator.isValid(pickup);
			
		}
		
		public void TransitionTo(StatefulLocation pickup, JobStateManagement.PICKUP_STATUS step)
		{
			// The requested step is stored before Start so that Validate and PickupValidator can
			// read it. Start runs only when the step differs from the current status, so repeating
			// a status does nothing.
			pickup.NextPickupStepToTransitionTo = step;

			if (pickup != null && JobStateManagement.GetPickupStatus((int)step) != pickup.Location.status)
				this.Start(pickup, new { next = step });
		}
		
		/// <summary>
		/// True for the three statuses after which the pickup workflow branches to its end step.
		/// </summary>
		public bool IsEndStatus(JobStateManagement.PICKUP_STATUS status)
		{
			switch (status)
			{
				case JobStateManagement.PICKUP_STATUS.DEPARTED_PICKUP:
				case JobStateManagement.PICKUP_STATUS.UNABLE_TO_PICKUP:
				case JobStateManagement.PICKUP_STATUS.ARRIVED_BUT_UNABLE_TO_PICKUP:
					return true;
			}
			return false;
		}
	}
}
