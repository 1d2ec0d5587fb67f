/*
 * Runs a job through its lifecycle as a stateful workflow over a StatefulJob, from dispatch
 * acknowledgement through received, accepted and started, to completed or rejected. TransitionTo
 * resumes the workflow with the requested JOB_STATUS, Validate lets JobValidator decide whether
 * the move is allowed, and each step shows the screen for its status through the view manager.
 * OnFinished then saves the job and reports it, taking the reject path with a default reject code
 * when the job ends rejected.
 */
using System;
using WorkForce.BusinessLayer.Managers;
using WorkForce.Workflows.Validators;
using Rainbow.ObjectFlow.Helpers;
using Rainbow.ObjectFlow.Interfaces;
using Rainbow.ObjectFlow.Stateful;

namespace WorkForce.Workflows
{
	public class JobWorkflow : WorkflowMediator<StatefulJob>, IJobWorkflow {
		/// <summary>
		/// Option key under which the branch predicates read the requested next status.
		/// </summary>
		private const string NEXT_OPT = "next";

		private readonly IViewManager mViewManager;

		public JobWorkflow( IViewManager viewManager ) {
			mViewManager = viewManager;
		}

		# region Implementation of WorkflowMediator

		protected override IStatefulWorkflow<StatefulJob> Define() {
			var job = new StatefulWorkflow<StatefulJob>("job");
			IDeclaredOperation dDispatched	= Declare.Step();
				IDeclaredOperation dReceived	= Declare.Step();
				IDeclaredOperation dAccepted	= Declare.Step();
				
				IDeclaredOperation sActive		= Declare.Step();
				IDeclaredOperation sCompleted	= Declare.Step();
				IDeclaredOperation sRejected	= Declare.Step();
				
				IDeclaredOperation end			= Declare.Step();
				
				job.Define( dDispatched )
					.Yield( JobStateManagement.JOB_STATUS.DRIVER_ACK_DISPATCH );
				
				job.Define( dReceived )
					.Do( ( context ) => {
						mViewManager.ShowJobStart( context.Job );
					} )
					.Yield( JobStateManagement.JOB_STATUS.RECEIVED );
			
			// The only branch to sRejected: a REJECTED request right after RECEIVED skips
			// acceptance and starting.
			job.When(( context, opts ) => {
					return opts != null && ((JobStateManagement.JOB_STATUS)opts[NEXT_OPT]) == JobStateManagement.JOB_STATUS.REJECTED;
			})
				.BranchTo( sRejected );
				
				job.Define( dAccepted )
					.Do( ( context ) => {
						mViewManager.ShowJobStart( context.Job );
					} )
					.Yield( JobStateManagement.JOB_STATUS.ACCEPTED );
				
					// Runs StartJob after acceptance, marking the job and its locations as started
					// before the STARTED pause.
					job.Do<StartJob>();

				// A job at the end of the day should be marked as complete.
				job.Define( sActive )
					.Do( ( context ) => {
						mViewManager.ShowJobLocationList( context.Job );
					} )
					.Yield( JobStateManagement.JOB_STATUS.STARTED );
					
				// While CanComplete is false the run branches back to sActive and pauses at
				// STARTED again; once it is true the run goes on to sCompleted.
				job.Unless(( context ) => { return context.CanComplete; })
					.BranchTo( sActive );
				
				// Completed and rejected both return to the job list and always branch to end, so
				// completion never runs into the rejected step.
				job.Define( sCompleted )
					.Do( ( context ) => {
						mViewManager.PopBacktoJobList();						
					} )
					.Yield( JobStateManagement.JOB_STATUS.COMPLETED )
				.When( (x) => { return true; } )
				.BranchTo( end );
					
				job.Define( sRejected )
					.Do( ( context ) => {
						mViewManager.PopBacktoJobList();
					} )
					.Yield( JobStateManagement.JOB_STATUS.REJECTED )
				.When( (x) => { return true; } )
				.BranchTo( end );
								
				job.Define( end);				

				return job;			
		}

		protected override bool Validate( StatefulJob subject ) {
			var val = new JobValidator();
			return val.isValid( subject );
		}

		/// <summary>
		/// COMPLETED sets the task state to COMPLETED and posts a message such as "Job 42 "
		/// followed by the status; REJECTED sets it to ABORTED and rejects the job with the default
		/// reject code's Guid, or an empty string when that code is missing; any other status only
		/// saves and posts the message.
		/// </summary>
		protected override void OnFinished( StatefulJob subject, object from, object to ) {
			if (subject.JobStatus == JobStateManagement.JOB_STATUS.COMPLETED)
			{
				subject.Job.TaskState = JobStateManagement.GetJobTaskState((int)JobStateManagement.TASK_STATE.COMPLETED);

				JobManager.SaveJob( subject.Job );

				JobManager.UpdateJobStatus(subject.Job, "Job " + subject.Job.Identifier + " " + subject.Job.Status);
			} else if (subject.JobStatus == JobStateManagement.JOB_STATUS.REJECTED)
			{
				subject.Job.TaskState = JobStateManagement.GetJobTaskState((int)JobStateManagement.TASK_STATE.ABORTED);
				JobManager.SaveJob( subject.Job );
				au.com.pelreza.mobile.codetablemanagement.Code code = WorkForce.BusinessLayer.Managers.CodeTableManager.GetCodeByName(CodeTableManager.DEFAULT_REJECT_JOB_CODE_NAME);
				string guid = string.Empty;
				if (code != null)
				{
				    guid = code.Guid;
				}
				JobManager.RejectJob(subject.Job, guid);
			} else {
				JobManager.SaveJob( subject.Job );
				JobManager.UpdateJobStatus( subject.Job, "Job " + subject.Job.Identifier + " " + subject.Job.Status );
			}
		}
		# endregion // Implementation of WorkflowMediator

		# region Internal Functionality

		/// <summary>
		/// Requesting the job's current status is a no-op; otherwise the workflow resumes with the
		/// target in the options.
		/// </summary>
		public void TransitionTo( StatefulJob job, JobStateManagement.JOB_STATUS step ) {
			if(step != job.JobStatus) {
				Start( job, new OptionBundle<JobStateManagement.JOB_STATUS>( step ) );
			}
		}
		
		/// <summary>
		/// Completed and rejected are the statuses whose steps branch to end.
		/// </summary>
		public bool IsEndStatus( JobStateManagement.JOB_STATUS step ) {
			switch(step) {
				case JobStateManagement.JOB_STATUS.COMPLETED:
				case JobStateManagement.JOB_STATUS.REJECTED:
					return	true;
				default:
					return	false;
			}
		}

		# endregion // Internal Functionality
	}
}
