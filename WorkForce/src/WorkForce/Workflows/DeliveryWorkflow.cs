/*
 * Drives one job location through its delivery states as a stateful workflow over a
 * StatefulLocation, pausing at each yielded DELIVERY_STATUS until TransitionTo resumes it with a
 * requested next step. TransitionTo records the target on the subject and calls Start, Validate
 * decides whether that move is allowed, and the step chain built in Define shows the matching
 * screen through the view manager. When a run finishes, OnFinished either settles the whole job,
 * if it is already STARTED, or saves the job and records the location's new status.
 */
using WorkForce.BusinessLayer.Managers;
using WorkForce.Workflows.Validators;
using Rainbow.ObjectFlow.Helpers;
using Rainbow.ObjectFlow.Interfaces;
using Rainbow.ObjectFlow.Stateful;
using Mivoza.Runtime.Logging;

namespace WorkForce.Workflows
{
	public class DeliveryWorkflow : WorkflowMediator<StatefulLocation> {

		/// <summary>
		/// Screen navigator used by every step action; supplied once through the constructor.
		/// </summary>
		private readonly IViewManager mViewManager;

		public DeliveryWorkflow( IViewManager viewManager ) {
			mViewManager = viewManager;
		}

		protected override IStatefulWorkflow<StatefulLocation> Define() {
			var workflow = new StatefulWorkflow<StatefulLocation>("delivery");
			// The workflow first pauses at DELIVERY_UNACTIONED, so the first TransitionTo call
			// resumes from this point.
			workflow.Yield( JobStateManagement.DELIVERY_STATUS.DELIVERY_UNACTIONED );
				
			// Named targets for the BranchTo calls below.
			IDeclaredOperation sDeparted		= Declare.Step();
			IDeclaredOperation unableToDeliver	= Declare.Step();
			IDeclaredOperation atButUnableToDel	= Declare.Step();
			IDeclaredOperation end              = Declare.Step();
            IDeclaredOperation failToDelService = Declare.Step();

			workflow.When (
				(context, opts) => {
					// Lets a delivery go straight from unactioned to UNABLE_TO_DELIVER without
					// arriving; the null check guards the cast of opts["next"] for runs started
					// without options.
					return opts != null && ((JobStateManagement.DELIVERY_STATUS)opts["next"]) == JobStateManagement.DELIVERY_STATUS.UNABLE_TO_DELIVER;
				})
				.BranchTo( unableToDeliver );
			
			workflow.Do(( context ) => {
				mViewManager.ShowArriveJobLocation( context.Job, context.Location );				
			}).Yield (JobStateManagement.DELIVERY_STATUS.ARRIVED_DELIVERY);

			// After arrival, either failure status leads to atButUnableToDel, so an arrived
			// location is recorded as ARRIVED_BUT_UNABLE_TO_DELIVER even when UNABLE_TO_DELIVER
			// was requested.
			workflow.When (
				(context, opts) => {
						return opts != null && (((JobStateManagement.DELIVERY_STATUS)opts["next"]) == JobStateManagement.DELIVERY_STATUS.UNABLE_TO_DELIVER
							|| ((JobStateManagement.DELIVERY_STATUS)opts["next"]) == JobStateManagement.DELIVERY_STATUS.ARRIVED_BUT_UNABLE_TO_DELIVER);
				})
				.BranchTo( atButUnableToDel );

			// Departure is gated on the location's CanComplete flag.
			workflow.When (( context ) => {
					return context.CanComplete;
			} ).BranchTo( sDeparted )
			.Do(( context ) => {
				mViewManager.ShowJobLocationDetails( context.Location );				
			});
			
			// Departure yields DEPARTED_DELIVERY and then always branches to end, skipping the
			// failure steps defined between them.
			workflow.Define( sDeparted )
				.Do( ( context ) => {
				mViewManager.ShowDepartJobLocation( context.Job, context.Location );				
			}).Yield( JobStateManagement.DELIVERY_STATUS.DEPARTED_DELIVERY)			
			.When( (x) => { return true; } )
			.BranchTo( end );

            // Both failure paths show the same screen, yield their own status and then always
            // branch to failToDelService.
            workflow.Define(unableToDeliver)
                .Do((context) =>
                {
                    mViewManager.ShowUnableToDeliver(context.Job, context.Location);
                }).Yield(JobStateManagement.DELIVERY_STATUS.UNABLE_TO_DELIVER)
            .When((x) => { return true; })
            .BranchTo(failToDelService);

			workflow.Define( atButUnableToDel )
				.Do( ( context ) => {
				mViewManager.ShowUnableToDeliver( context.Job, context.Location );				
			}).Yield( JobStateManagement.DELIVERY_STATUS.ARRIVED_BUT_UNABLE_TO_DELIVER)
			.When( (x) => { return true; } )
			.BranchTo( failToDelService );
				
			// Terminal steps only log; saving and server updates happen in OnFinished.
			workflow.Define( end)
				.Do( ( context ) => {
					Log.LogInfo( "End of delivery for Job Location" + context.Job.Identifier );
				});

            workflow.Define(failToDelService)
              .Do((context) =>
              {
                  Log.LogInfo("Performing Failed to Deliver Actions");
              });

			return workflow;
		}

		# region Internal Functionality

		/// <summary>
		/// Reads the target that TransitionTo stores before calling Start; if the location already
		/// carries that status the move is allowed outright, otherwise DeliveryValidator decides.
		/// </summary>
		protected override bool Validate( StatefulLocation delivery ) {
			if (delivery.Location.status == JobStateManagement.GetDeliveryStatus((int)(delivery.NextDeliveryStepToTransitionTo))) {
				return true;
			}

			var val = new DeliveryValidator();
			return val.isValid( delivery );
		}

		protected override void OnFinished( StatefulLocation subject, object from, object to ) {				
			if (subject.Job.Status == JobStateManagement.GetJobStatus((int)JobStateManagement.JOB_STATUS.STARTED))
			{
			    if (subject.Job.MyTaskType.Name == JobManager.PICKUP_AND_DELIVERY_JOB_NAME)
			    {
			        JobLocationsManager.SendJobLocationToServer(subject.Location);
			
			        var step = new Step(mViewManager);
			        step.TransitionTo(subject.Job, JobStateManagement.JOB_STATUS.COMPLETED);
			    }
			    else
			    {
			        JobLocationsManager.SendJobLocationToServer(subject.Location);
			
			        var step = new Step(mViewManager);
			        step.TransitionTo(subject.Job, JobStateManagement.JOB_STATUS.REJECTED);
			    }
			} else if (subject.Job.Status != JobStateManagement.GetJobStatus((int)JobStateManagement.JOB_STATUS.REJECTED))
			{
				JobManager.SaveJob( subject.Job );
				if (subject.Location.status != JobStateManagement.GetDeliveryStatus((int)JobStateManagement.DELIVERY_STATUS.DEPARTED_DELIVERY) &&
					subject.Location.status != JobStateManagement.GetDeliveryStatus((int)JobStateManagement.DELIVERY_STATUS.UNABLE_TO_DELIVER))
				{
				    JobManager.UpdateJobLocationStatus( subject.Job, subject.Location, subject.Job.TaskState,
				                                        subject.Location.status + " @" + subject.Location.name );
				}
			}
		}

		/// <summary>
		/// The target is stored first because Validate reads it; Start runs only when the requested
		/// status differs from the location's current one, so repeating the current status does
		/// nothing.
		/// </summary>
		public void TransitionTo( StatefulLocation delivery, JobStateManagement.DELIVERY_STATUS step ) {
			delivery.NextDeliveryStepToTransitionTo = step;
			if((delivery != null) && (JobStateManagement.GetDeliveryStatus((int)step) != delivery.Location.status)) {
				Start( delivery, new OptionBundle<JobStateManagement.DELIVERY_STATUS>( step ) );
			}
		}

		/// <summary>
		/// True for the three statuses whose steps branch to a terminal step: departed, unable to
		/// deliver, and arrived but unable to deliver.
		/// </summary>
		public bool IsEndStatus(JobStateManagement.DELIVERY_STATUS status) {
			switch(status) {
				case JobStateManagement.DELIVERY_STATUS.DEPARTED_DELIVERY:
				case JobStateManagement.DELIVERY_STATUS.UNABLE_TO_DELIVER:
				case JobStateManagement.DELIVERY_STATUS.ARRIVED_BUT_UNABLE_TO_DELIVER:
					return	true;
				default:
					return	false;
			}
		}

        
		#endregion // Internal Functionality
	}
}
