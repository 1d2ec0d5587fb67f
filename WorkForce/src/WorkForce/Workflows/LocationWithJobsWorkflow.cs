/*
 * Drives one location of a delivery or pickup run through a status state machine and pushes each
 * status change onto its jobs. Define builds the steps, and each step yields a
 * StatefulLocationWithJobs.Status. TransitionTo and GoBack resume the machine by passing an object
 * with a next or goback member to Start, and the step conditions read that member back through x.
 * A goback sets the shared RevertingToPreviousStatus flag, which stops screens from reopening and
 * job updates from being sent. OnFinished clears that flag, records PreviousStatus and applies the
 * new status to every job location. GetPossibleTransitions and Validate narrow which moves are
 * offered and allowed.
 */
using System;
using System.Collections.Generic;
using Rainbow.ObjectFlow.Stateful;
using WorkForce.BusinessLayer.Managers;
using au.com.pelreza.mobile.taskmanagement;
	using WorkForce.Workflows.Validators;
using Rainbow.ObjectFlow.Helpers;


namespace WorkForce.Workflows
{
	public class LocationWithJobsWorkflow : WorkflowMediator<StatefulLocationWithJobs>
	{
		private readonly IViewManager mViewManager;
        
        
        public LocationWithJobsWorkflow(IViewManager viewManager)
		{
			mViewManager = viewManager;
        }

        protected override IStatefulWorkflow<StatefulLocationWithJobs> Define()
		{
			

			// All steps are declared before any are defined, so BranchTo can target steps that are
			// defined further down, including the back-edges to arrived.
			var unactioned = Declare.Step(); 
			var arrived = Declare.Step ();
			var delivered = Declare.Step ();
			var readyToPickup = Declare.Step();
			var pickedup = Declare.Step();
			var departed = Declare.Step();
			var pickupCompleted = Declare.Step();
			var requestUnableToComplete = Declare.Step();
			var requestArrivedUnableToComplete = Declare.Step();
			var final = Declare.Step();
			var wf = new StatefulWorkflow<StatefulLocationWithJobs>("locationWithJobs");

			// The unactioned step only waits. Its one branch goes to requestUnableToComplete when
			// next is REQUESTED_TO_UNABLE_TO_COMPLETE; any other resumption continues into
			// arrived, the next step defined.
			wf.Define(unactioned);
			wf.Yield (StatefulLocationWithJobs.Status.UNACTIONED);

			wf.When ((c, x) => (x != null && x.ContainsKey ("next") && (StatefulLocationWithJobs.Status)x ["next"] == StatefulLocationWithJobs.Status.REQUESTED_TO_UNABLE_TO_COMPLETE)).BranchTo (requestUnableToComplete);

			// Screens are shown only on forward moves. After a goback the step still yields
			// ARRIVED but does not reopen the arrive view.
			wf.Define(arrived).Do(c => {
				
				
				if (!c.RevertingToPreviousStatus) {
					mViewManager.ShowArrive(c.Location);
				}
				
			}).Yield(StatefulLocationWithJobs.Status.ARRIVED);

			wf.When ((c, x) => x != null && x.ContainsKey ("next") && ((StatefulLocationWithJobs.Status)x ["next"] == StatefulLocationWithJobs.Status.REQUESTED_TO_UNABLE_TO_COMPLETE || (StatefulLocationWithJobs.Status)x ["next"] == StatefulLocationWithJobs.Status.REQUESTED_TO_ARRIVED_UNABLE_TO_COMPLETE)).BranchTo(requestArrivedUnableToComplete);

			// A location with no delivery jobs skips the delivery steps and goes to pickedup.
			// Otherwise the Unless sends flow back to arrived until delivery items are complete;
			// for example, 2 delivery jobs with items still open make the condition false, so flow
			// returns to arrived.
			wf.When(c => c.Location.DeliveryLocationJobMap.Count <= 0).BranchTo(pickedup);
			wf.Unless (c => c.Location.DeliveryLocationJobMap.Count > 0 && c.Location.DeliveryJobItemsCompleted).BranchTo(arrived);

			wf.Define(delivered).Do(c => {
				
				
				if (!c.RevertingToPreviousStatus) {
					mViewManager.ShowPOD (c.Location);
				}
				
			}).Yield(StatefulLocationWithJobs.Status.DELIVERY_COMPLETED);

			// On goback, the context is marked as reverting and the current screen is popped
			// before the branch below returns to arrived. OnFinished later clears the flag.
			wf.Do ((c, x) => {
				if (x != null && x.ContainsKey ("goback")) {
					c.RevertingToPreviousStatus = true;
					mViewManager.GoBack ();
				}
			});
			wf.When ((c, x) => x != null && x.ContainsKey ("goback")).BranchTo (arrived);
			// Flow stays on delivered until the PODs are complete. Then a location with no pickup
			// jobs goes straight to departed, and one with pickup jobs continues into
			// readyToPickup.
			wf.Unless (c => c.Location.PODsCompleted).BranchTo (delivered);

			wf.When(c => c.Location.PickupLocationJobMap.Count <= 0).BranchTo(departed);

			wf.Define(readyToPickup).Do(c => {
				
				
				if (!c.RevertingToPreviousStatus) {
					mViewManager.ShowPickupItems (c.Location);
				}
				
			}).Yield(StatefulLocationWithJobs.Status.POD_COMPLETED_READY_TO_PICKUP);

			// This check runs again after readyToPickup yields, so a location whose pickup map is
			// empty still leaves for departed from here.
			wf.When(c => c.Location.PickupLocationJobMap.Count <= 0).BranchTo(departed);

			wf.When ((c, x) => x != null && x.ContainsKey ("next") && ((StatefulLocationWithJobs.Status)x ["next"] == StatefulLocationWithJobs.Status.REQUESTED_TO_UNABLE_TO_COMPLETE || (StatefulLocationWithJobs.Status)x ["next"] == StatefulLocationWithJobs.Status.REQUESTED_TO_ARRIVED_UNABLE_TO_COMPLETE)).BranchTo(requestArrivedUnableToComplete);

			// pickedup shows no screen. It sends flow back to arrived unless there is at least one
			// pickup job and all pickup items are done; only then does flow move on to
			// pickupCompleted.
			wf.Define(pickedup).Unless(c => c.Location.PickupLocationJobMap.Count > 0 && c.Location.PickupJobItemsCompleted).BranchTo(arrived);

			wf.Define(pickupCompleted).Do(c => {
				if(!c.RevertingToPreviousStatus){
					mViewManager.ShowPOP(c.Location);
				}
			

			}).Yield(StatefulLocationWithJobs.Status.PICKUP_COMPLETED);

			wf.Do ((c, x) => {
				if (x != null && x.ContainsKey ("goback")) {
					c.RevertingToPreviousStatus = true;
					mViewManager.GoBack ();
				}
			});
			// Going back from pickupCompleted mirrors the route that led here: arrived when the
			// location has no deliveries, readyToPickup when it has some.
			wf.When ((c, x) => x != null && x.ContainsKey ("goback") && c.Location.DeliveryLocationJobMap.Count == 0).BranchTo (arrived);
			wf.When ((c, x) => x != null && x.ContainsKey ("goback") && c.Location.DeliveryLocationJobMap.Count > 0).BranchTo (readyToPickup);
			wf.Unless (c => c.Location.POPsCompleted).BranchTo (pickupCompleted);
			// departed returns the UI to the job list and always branches to final.
			wf.Define(departed).Do(c => {
				mViewManager.PopBacktoJobList();
				
			}).Yield(StatefulLocationWithJobs.Status.DEPARTED).When(x => true).BranchTo(final);

			wf.Define(requestUnableToComplete).Do(c => {
				
				
				mViewManager.ShowUnableToComplete(c.Location);
				
			}).Yield(StatefulLocationWithJobs.Status.REQUESTED_TO_UNABLE_TO_COMPLETE);

			// A goback from requestUnableToComplete branches only when its value is UNACTIONED.
			// Any other resumption continues to the following Do, which returns to the job list
			// and yields UNABLE_TO_COMPLETE.
			wf.Do ((c, x) => {
				if (x != null && x.ContainsKey ("goback")) {
					c.RevertingToPreviousStatus = true;
					mViewManager.GoBack ();
				}
			});
			wf.When ((c, x) => x != null && x.ContainsKey ("goback") && (StatefulLocationWithJobs.Status) x ["goback"] == StatefulLocationWithJobs.Status.UNACTIONED).BranchTo (unactioned);


			wf.Do(c => {
				mViewManager.PopBacktoJobList();
				
			}).Yield(StatefulLocationWithJobs.Status.UNABLE_TO_COMPLETE).When(x => true).BranchTo(final);

			wf.Define (requestArrivedUnableToComplete).Do (c => {
				mViewManager.ShowUnableToComplete(c.Location);
			}).Yield (StatefulLocationWithJobs.Status.REQUESTED_TO_ARRIVED_UNABLE_TO_COMPLETE); 


			wf.Do ((c, x) => {
				if (x != null && x.ContainsKey ("goback")) {
					c.RevertingToPreviousStatus = true;
					mViewManager.GoBack ();
				}
			});

			// The goback value is the PreviousStatus recorded in OnFinished, so flow returns to
			// whichever of arrived, delivered or pickupCompleted raised the unable request.
			wf.When ((c, x) => x != null && x.ContainsKey ("goback") && (StatefulLocationWithJobs.Status) x ["goback"] == StatefulLocationWithJobs.Status.ARRIVED).BranchTo (arrived);
			wf.When ((c, x) => x != null && x.ContainsKey ("goback") && (StatefulLocationWithJobs.Status) x ["goback"] == StatefulLocationWithJobs.Status.DELIVERY_COMPLETED).BranchTo (delivered);
			wf.When ((c, x) => x != null && x.ContainsKey ("goback") && (StatefulLocationWithJobs.Status) x ["goback"] == StatefulLocationWithJobs.Status.PICKUP_COMPLETED).BranchTo (pickupCompleted);

			wf.Do(c => {
				mViewManager.PopBacktoJobList();
				
			}).Yield(StatefulLocationWithJobs.Status.ARRIVED_BUT_UNABLE_TO_COMPLETE).When(x => true).BranchTo(final);


			wf.Define (final);

			return wf;

		}

		/// <summary>
		/// Removes base transitions that do not fit this location's jobs. From ARRIVED, a location
		/// with deliveries may not jump to PICKUP_COMPLETED, and one without deliveries may not go
		/// to DELIVERY_COMPLETED. From POD_COMPLETED_READY_TO_PICKUP, PICKUP_COMPLETED is dropped
		/// when there are no pickups. For example, with 0 delivery jobs, ARRIVED→DELIVERY_COMPLETED
		/// is removed and ARRIVED→PICKUP_COMPLETED is kept.
		/// </summary>
		public override IEnumerable<ITransition> GetPossibleTransitions(StatefulLocationWithJobs @object)
		{
            var filteredTransitions = new List<ITransition>();
            var orgTransitions = base.GetPossibleTransitions(@object);

	

            foreach (var item in orgTransitions)
            {
				
                // From and To are untyped, and these casts require every transition of this
                // workflow to use Status values.
                var from = (StatefulLocationWithJobs.Status)item.From;
                var to = (StatefulLocationWithJobs.Status)item.To;
                if (from == StatefulLocationWithJobs.Status.ARRIVED)
                {
					if (@object.Location.DeliveryLocationJobMap.Count > 0 && to == StatefulLocationWithJobs.Status.PICKUP_COMPLETED)
                       continue;

                   
					if (@object.Location.DeliveryLocationJobMap.Count <= 0 && to == StatefulLocationWithJobs.Status.DELIVERY_COMPLETED)
                       continue;
                }
				
                else if (from == StatefulLocationWithJobs.Status.POD_COMPLETED_READY_TO_PICKUP)
                {
                    
						if (@object.Location.PickupLocationJobMap.Count <= 0 && to == StatefulLocationWithJobs.Status.PICKUP_COMPLETED)
                       continue;
                }

                filteredTransitions.Add(item);
            }			
            return filteredTransitions;
		}


		/// <summary>
		/// When the status actually changed, PreviousStatus is recorded for GoBack. The new status
		/// is then applied to every pickup and delivery job location, except when the first job is
		/// already aborted or the move is only a request to mark the location unable to complete.
		/// </summary>
		protected override void OnFinished(StatefulLocationWithJobs subject, object from, object to)
        {
			var toStatus = (StatefulLocationWithJobs.Status)to;
			var fromStatus = (StatefulLocationWithJobs.Status)from;

			if ( fromStatus != toStatus )
			{
				subject.PreviousStatus = fromStatus;

				// Only Jobs[0] is checked, so Jobs must hold at least one entry.
				if( subject.Location.Jobs[ 0 ].Status ==
					JobStateManagement.GetJobStatus( JobStateManagement.JOB_STATUS.ABORTED ) ) {

				} else if( toStatus ==
					StatefulLocationWithJobs.Status.REQUESTED_TO_UNABLE_TO_COMPLETE ||
					toStatus ==
					StatefulLocationWithJobs.Status.REQUESTED_TO_ARRIVED_UNABLE_TO_COMPLETE ) {

				} else {
					// One timestamp is shared by all locations, so times recorded in the same
					// transition match.
					var eventTime = DateTime.Now;
					foreach( var l in subject.Location.PickupLocationJobMap.Keys ) {
						updateLocation( l, subject.Location.PickupLocationJobMap[ l ], toStatus, eventTime, subject.RevertingToPreviousStatus);
					}

					foreach( var l in subject.Location.DeliveryLocationJobMap.Keys ) {
						updateLocation( l, subject.Location.DeliveryLocationJobMap[ l ], toStatus, eventTime, subject.RevertingToPreviousStatus);
					}
				}

				// Clearing the flag ends a goback, so the next forward transition shows screens
				// and sends updates again.
				if (subject.RevertingToPreviousStatus)
					subject.RevertingToPreviousStatus = false;
			}
            
        }
		/// <summary>
		/// The job is always saved, even while reverting. The status work below is skipped on a
		/// goback, so moving back records no new arrival, departure or abort.
		/// </summary>
		private void updateLocation(JobLocation l, Job j, StatefulLocationWithJobs.Status toStatus, DateTime eventTime, bool revertingToPreviousStatus)
        {
			JobManager.SaveJob( j );

            if (revertingToPreviousStatus)
                return;

			switch( toStatus ) {
				case StatefulLocationWithJobs.Status.ARRIVED:
					// Aborted locations are left untouched. Arriving starts the job if it is not
					// already STARTED, stamps ArriveTime, and moves the location to IN_PROGRESS.
					// The message is the location status, " @", then the location name.
					if( l.TaskState != JobStateManagement.GetJobTaskState( JobStateManagement.TASK_STATE.ABORTED ) ) {

						if( JobStateManagement.GetJobStatus( JobStateManagement.JOB_STATUS.STARTED ) != j.Status ) {
							StartJob(j);
						}

						l.ArriveTime = eventTime;
						var taskState = JobStateManagement.GetJobTaskState( JobStateManagement.TASK_STATE.IN_PROGRESS );
						JobLocationsManager.UpdateJobLocationStatus( j, l, j.TaskState, taskState, l.status + " @" + l.name );
					}
					break;
				case StatefulLocationWithJobs.Status.DEPARTED: {                       
						if( l.TaskState != JobStateManagement.GetJobTaskState( JobStateManagement.TASK_STATE.ABORTED ) ) {

							JobLocationsManager.UpdateJobLocationItemsToServer( j, l );
							l.DepartTime = eventTime;
							var taskState = JobStateManagement.GetJobTaskState( JobStateManagement.TASK_STATE.COMPLETED );
							JobLocationsManager.UpdateJobLocationStatus( j, l, j.TaskState, taskState, l.status + " @" + l.name );
							// The job completes only once this location's update is done and every
							// location is in a departed or unable status.
							if( CanCompleteJob( j ) ) {
								completeJob( j );
							}
						}
					}
					break;
				case StatefulLocationWithJobs.Status.ARRIVED_BUT_UNABLE_TO_COMPLETE:
				// Both unable outcomes abort the location and then the whole job, with no check
				// for an already aborted location first.
				case StatefulLocationWithJobs.Status.UNABLE_TO_COMPLETE: {
					JobLocationsManager.UpdateJobLocationItemsToServer( j, l );

						var taskState = JobStateManagement.GetJobTaskState( JobStateManagement.TASK_STATE.ABORTED );
						JobLocationsManager.UpdateJobLocationStatus( j, l, j.TaskState, taskState, l.status + " @" + l.name );
						abortJob( j );
						break;	
					}
				default:
					break;
			}
      
		}
		/// <summary>
		/// Sets ACCEPTED locally, then reports it through JobManager with the job identifier and
		/// status as the message.
		/// </summary>
		public void AcceptJob(Job job) {
			job.Status = JobStateManagement.GetJobStatus(
				JobStateManagement.JOB_STATUS.ACCEPTED);
			JobManager.UpdateJobStatus(
				job, "Job " + job.Identifier + " " + job.Status);
		}

		/// <summary>
		/// A job that is not ACCEPTED is marked accepted first, then moved to in progress.
		/// </summary>
		public void StartJob(Job job) {
			if (JobStateManagement.GetJobStatus(
				JobStateManagement.JOB_STATUS.ACCEPTED) != job.Status) {

				AcceptJob(job);
			}

			job.TaskState = JobStateManagement.GetJobTaskState(
				JobStateManagement.TASK_STATE.IN_PROGRESS);
			job.Status = JobStateManagement.GetJobStatus(
				JobStateManagement.JOB_STATUS.STARTED);

			foreach (JobLocation location in job.Locations) {
				// Locations that already have a status keep it; only empty ones are seeded with
				// the pickup or delivery started status.
				if(string.IsNullOrEmpty(location.status)){
					if (location.MyTaskType.Name == JobManager.PICKUP_JOB_NAME) {
						location.status = JobStateManagement.GetPickupStatus (
							JobStateManagement.PICKUP_STATUS.PICKUP_STARTED);
					} else {
						location.status = JobStateManagement.GetDeliveryStatus (
							JobStateManagement.DELIVERY_STATUS.DELIVERY_STARTED);
					}
				}
			}

			// A job that was accepted just above reports twice: once as ACCEPTED, then here as
			// STARTED.
			JobManager.UpdateJobStatus(
				job, "Job " + job.Identifier + " " + job.Status);
		}
			
		/// <summary>
		/// Returns true when every location has finished, and TrueForAll also gives true for an
		/// empty list. Only the two departed statuses are tied to IsPickup or IsDelivery; the four
		/// unable statuses are accepted for a location of either kind.
		/// </summary>
		private Boolean CanCompleteJob(Job j) {
			return j.Locations.TrueForAll (delegate(JobLocation location) {
				return (location.IsPickup()
					&& JobStateManagement.GetPickupStatus (
						JobStateManagement.PICKUP_STATUS.DEPARTED_PICKUP
					) == location.status )
					|| JobStateManagement.GetPickupStatus (
						JobStateManagement.PICKUP_STATUS.UNABLE_TO_PICKUP
						) == location.status
					|| JobStateManagement.GetPickupStatus (
						JobStateManagement.PICKUP_STATUS.ARRIVED_BUT_UNABLE_TO_PICKUP
						) == location.status
					|| (location.IsDelivery()
						&& JobStateManagement.GetDeliveryStatus (
						JobStateManagement.DELIVERY_STATUS.DEPARTED_DELIVERY
						) == location.status )
					|| JobStateManagement.GetDeliveryStatus (
						JobStateManagement.DELIVERY_STATUS.UNABLE_TO_DELIVER
						) == location.status
					|| JobStateManagement.GetDeliveryStatus (
						JobStateManagement.DELIVERY_STATUS.ARRIVED_BUT_UNABLE_TO_DELIVER
						) == location.status;
			});
		}


		private void completeJob(Job j) {
			j.TaskState = JobStateManagement.GetJobTaskState (
				JobStateManagement.TASK_STATE.COMPLETED);
			j.Status = JobStateManagement.GetJobStatus (
				JobStateManagement.JOB_STATUS.COMPLETED);
			JobManager.SaveJob(j);
			JobManager.UpdateJobStatus(
				j, "Job " + j.Identifier + " " + j.Status);
		}

		/// <summary>
		/// Unlike completeJob, only TaskState changes here. Status keeps its current value and is
		/// reported as it is.
		/// </summary>
		private void abortJob(Job j) {
			j.TaskState = JobStateManagement.GetJobTaskState (
				JobStateManagement.TASK_STATE.ABORTED);
			JobManager.SaveJob(j);
			JobManager.UpdateJobStatus(
				j, "Job " + j.Identifier + " " + j.Status);
		}

		public override bool CanDoTransition(object from, object to)
		{
            return base.CanDoTransition(from, to);
        }

		/// <summary>
		/// Builds a new validator on each call and shows its title and message when the check
		/// fails, then returns its verdict.
		/// </summary>
		protected override bool Validate(StatefulLocationWithJobs location) {
			var validator = new LocationWithJobsValidator();
			var ret = validator.isValid(location);

			if (!ret) {
				mViewManager.ShowAlert(validator.Title, validator.Message);
			}
			return ret;
		}

		/// <summary>
		/// NextStepToTransitionTo is set before Start so the validator can see the requested
		/// target. For example, at ARRIVED a request for REQUESTED_TO_UNABLE_TO_COMPLETE passes
		/// even with items pending. A request for the current status does nothing.
		/// </summary>
		public void TransitionTo(StatefulLocationWithJobs location, StatefulLocationWithJobs.Status step) {
            location.NextStepToTransitionTo = step;
            var statusBeforeTransition = location.GetStatus();
			if ( step != statusBeforeTransition ) {
				Start (location, new {
					next = step
				});
			}
		}
		/// <summary>
		/// Passes PreviousStatus as goback. The unable-request steps compare it with UNACTIONED,
		/// ARRIVED, DELIVERY_COMPLETED or PICKUP_COMPLETED to choose where to return, while the
		/// other steps only check that the key is present.
		/// </summary>
		public void GoBack (StatefulLocationWithJobs location){
			Start (location, new {
				goback = location.PreviousStatus

			});
		}



		/// <summary>
		/// These are the three statuses that the departed and the two unable paths yield right
		/// before branching to final.
		/// </summary>
		public bool IsEndStatus(StatefulLocationWithJobs.Status status) {
            switch (status)
            {
                case StatefulLocationWithJobs.Status.DEPARTED:
                case StatefulLocationWithJobs.Status.UNABLE_TO_COMPLETE:
                case StatefulLocationWithJobs.Status.ARRIVED_BUT_UNABLE_TO_COMPLETE:
                    return true;
                default:
                    break;
            }

            return false;		
		}
    }
}
