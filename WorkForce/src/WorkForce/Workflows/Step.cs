/*
 * Screens call these methods to drive a job, a single stop, or a LocationWithJobs through its
 * workflow. Each call wraps the business object in a stateful adapter and builds a new workflow
 * mediator over the shared view manager. It then starts that workflow, moves it to a requested
 * status, or reads its possible transitions. Jobs and stops keep nothing between calls, while a
 * LocationWithJobs wrapper is cached in a field and reused until a different one is passed. The
 * GetNext methods share one rule: the first forward, non-final target wins, and the first final
 * target is the fallback.
 */
using System;
using au.com.pelreza.mobile.taskmanagement;
using WorkForce.BusinessLayer;
using WorkForce.BusinessLayer.Managers;
using Rainbow.ObjectFlow.Stateful;

namespace WorkForce.Workflows
{
	/// <summary>
	/// Entry point for screens: builds a fresh workflow and stateful wrapper for each job or stop
	/// call.
	/// </summary>
	public class Step
	{
		/// <summary>
		/// Handed to every workflow this class builds; it is the only dependency and is never
		/// reassigned after construction.
		/// </summary>
		private readonly IViewManager mViewManager;
		
		public Step (IViewManager viewManager)
		{
			this.mViewManager = viewManager;
		}
			
		public void Go(Job job)
		{
			// A fresh wrapper and workflow are built on each call, so this class holds nothing
			// from an earlier call.
			StatefulJob statefulJob = new StatefulJob(job);
			
			JobWorkflow workflow = new JobWorkflow(this.mViewManager);
			workflow.Start(statefulJob);
		}
		
		public void TransitionTo(Job job, JobStateManagement.JOB_STATUS next)
		{
			StatefulJob statefulJob = new StatefulJob(job);
			
			JobWorkflow workflow = new JobWorkflow(this.mViewManager);
			workflow.TransitionTo(statefulJob, next);
		}
		
		/// <summary>
		/// Prefers the first reachable non-final status; a final one is returned only when nothing
		/// else is possible, and null when no transition has a target.
		/// </summary>
		public JobStateManagement.JOB_STATUS? GetNextStatus(Job job) {
			StatefulJob aJob = new StatefulJob(job);
			
			JobWorkflow workflow = new JobWorkflow(this.mViewManager);
			JobStateManagement.JOB_STATUS? firstFinalStatus = null;
			foreach (ITransition transition in workflow.GetPossibleTransitions(aJob)) {
				// Transitions with no target are skipped, and the cast assumes every target is a
				// JOB_STATUS.
				if (transition.To != null) {
					JobStateManagement.JOB_STATUS toStatus = (JobStateManagement.JOB_STATUS)transition.To;
					if (!workflow.IsEndStatus(toStatus)) {
						return toStatus;
					} else {
						// Only the first final target is kept: targets [final A, final B] give A,
						// while [final A, open B] give B.
						if (firstFinalStatus == null)
							firstFinalStatus = toStatus;
					}
				}
			}
			// Null when there are no transitions or none of them has a target.
			return firstFinalStatus;
		}	
		
		/// <summary>
		/// The stop's task type picks the pickup or delivery workflow.
		/// </summary>
		public void Go(Job job, JobLocation location)
		{
			StatefulLocation aLocation = new StatefulLocation(job, location);
			
			WorkflowMediator<StatefulLocation> workflow = null;
	
			// Every type other than Pickup, not only a delivery, gets the delivery workflow.
			if (aLocation.Type == StatefulLocation.LocationType.Pickup) {
				workflow = new PickupWorkflow(this.mViewManager);
			}
			else {
				workflow = new DeliveryWorkflow(this.mViewManager);
			}
			workflow.Start(aLocation);
		}

		public void TransitionToPickup(Job job, JobLocation location, JobStateManagement.PICKUP_STATUS next)
		{
			StatefulLocation aLocation = new StatefulLocation(job, location);

			PickupWorkflow workflow = new PickupWorkflow(this.mViewManager);
			workflow.TransitionTo(aLocation, next);
		}
		
		public void TransitionToDelivery(Job job, JobLocation location, JobStateManagement.DELIVERY_STATUS next)
		{
			StatefulLocation aLocation = new StatefulLocation(job, location);
			
			DeliveryWorkflow workflow = new DeliveryWorkflow(this.mViewManager);
			workflow.TransitionTo(aLocation, next);
		}
		
		/// <summary>
		/// Uses the same rule as GetNextStatus(Job), over pickup statuses; the delivery version
		/// below matches it.
		/// </summary>
		public JobStateManagement.PICKUP_STATUS? GetNextPickupStatus(Job job, JobLocation location) {
			StatefulLocation aLocation = new StatefulLocation(job, location);
			
			PickupWorkflow workflow = new PickupWorkflow(this.mViewManager);
			JobStateManagement.PICKUP_STATUS? firstFinalStatus = null;
			
			foreach (ITransition transition in workflow.GetPossibleTransitions(aLocation)) {
				if (transition.To != null) {
					JobStateManagement.PICKUP_STATUS toStatus = (JobStateManagement.PICKUP_STATUS)transition.To;
					if (!workflow.IsEndStatus(toStatus)) {
						return toStatus;
					} else {
						if (firstFinalStatus == null)
							firstFinalStatus = toStatus;
					}
				}
			}
			return firstFinalStatus;
		}
		
		public JobStateManagement.DELIVERY_STATUS? GetNextDeliveryStatus(Job job, JobLocation location) {
			StatefulLocation aLocation = new StatefulLocation(job, location);
			
			DeliveryWorkflow workflow = new DeliveryWorkflow(this.mViewManager);
			JobStateManagement.DELIVERY_STATUS? firstFinalStatus = null;
			foreach (ITransition transition in workflow.GetPossibleTransitions(aLocation)) {
				if (transition.To != null) {
					JobStateManagement.DELIVERY_STATUS toStatus = (JobStateManagement.DELIVERY_STATUS)transition.To;
					if (!workflow.IsEndStatus(toStatus)) {
						return toStatus;
					} else {
						if (firstFinalStatus == null)
							firstFinalStatus = toStatus;
					}
				}
			}
			return firstFinalStatus;
		}

		/// <summary>
		/// The stateful wrapper is reused while the same LocationWithJobs is passed, so its state
		/// carries across calls; the workflow itself is rebuilt every time.
		/// </summary>
		private LocationWithJobsWorkflow GetWorkFlow(LocationWithJobs locationWithJobs)
		{
			// A wrapper is built on the first call or when the argument differs from the cached
			// one, and building it drops the old wrapper's state.
			if (this.currentLocationWithJobs == null || this.currentLocationWithJobs.Location != locationWithJobs)
				this.currentLocationWithJobs = new StatefulLocationWithJobs(locationWithJobs);

			this.currentWorkflow = new LocationWithJobsWorkflow(this.mViewManager); 
			return this.currentWorkflow;
		}
		LocationWithJobsWorkflow currentWorkflow = null;
		StatefulLocationWithJobs currentLocationWithJobs = null;
		
		public void Go(LocationWithJobs locationWithJobs)
		{
			// Depends on GetWorkFlow having set currentLocationWithJobs first.
			this.GetWorkFlow(locationWithJobs).Start(currentLocationWithJobs);
		}

		public void TransitionTo(LocationWithJobs locationWithJobs, StatefulLocationWithJobs.Status next)
		{
			// The receiver call runs before the argument is read, so the wrapper passed is the one
			// GetWorkFlow just checked or built.
			this.GetWorkFlow(locationWithJobs).TransitionTo(currentLocationWithJobs, next);
		}
		
		public void GoBack(LocationWithJobs locationWithJobs)
		{
			// Works on the cached wrapper, so it sees the state left by earlier calls for the same
			// LocationWithJobs.
			this.GetWorkFlow(locationWithJobs).GoBack(currentLocationWithJobs);
		}
		
		public StatefulLocationWithJobs.Status? GetNextStatus(LocationWithJobs locationWithJobs)
		{
			LocationWithJobsWorkflow workFlow = this.GetWorkFlow(locationWithJobs);
			StatefulLocationWithJobs.Status? firstFinalStatus = null;

			foreach (ITransition transition in workFlow.GetPossibleTransitions(currentLocationWithJobs)) {
				if (transition.To != null) {
					// Forward is judged by the enum's numeric order: a move from value 3 to value
					// 5 counts, but one from 5 to 3 does not. The cast assumes From holds a
					// Status.
					StatefulLocationWithJobs.Status fromStatus = (StatefulLocationWithJobs.Status)transition.From;
					StatefulLocationWithJobs.Status toStatus = (StatefulLocationWithJobs.Status)transition.To;
					// Only forward moves count, so going back is never suggested.
					if (fromStatus < toStatus) {
						// ignore unable and return some where to go
						if (toStatus == StatefulLocationWithJobs.Status.REQUESTED_TO_UNABLE_TO_COMPLETE 
							|| toStatus == StatefulLocationWithJobs.Status.REQUESTED_TO_ARRIVED_UNABLE_TO_COMPLETE)
							continue;
						// Both unable targets are skipped outright, so a list that offers only
						// those gives null.
						if (!workFlow.IsEndStatus(toStatus)) {
							return toStatus;
						}else {
							if (firstFinalStatus == null)
								firstFinalStatus = toStatus;
						}
					}
				}
			}
			return firstFinalStatus;
		}
	}
}
