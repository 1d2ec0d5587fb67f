/*
 * Calls the Step workflow API directly against the WorkForce database, with a recording
 * IViewManager standing in for the app's screens. Each test builds jobs and stops with fresh ids
 * from a static counter and saves them through JobManager. It then asks Step for the next status
 * or requests a transition, and checks the saved job status, the stop status and the sequence of
 * screens requested. Stored reads the job back from the database, so its results reflect what was
 * saved, not the test's own object. Stops shared by several jobs are grouped with
 * LocationWithJobs.
 */
using System.Collections.Generic;
using au.com.pelreza.mobile.drivermanagement;
using au.com.pelreza.mobile.taskmanagement;
using WorkForce.BusinessLayer;
using WorkForce.BusinessLayer.Managers;
using WorkForce.Tests.Data;
using WorkForce.Tests.Runtime;
using WorkForce.Workflows;
using Xunit;
using JSM = WorkForce.BusinessLayer.Managers.JobStateManagement;

namespace WorkForce.Tests.Core
{
	/// <summary>
	/// The Step API, as a screen calls it with its own IViewManager: each step shows the screen
	/// the workflow names and saves the job in the WorkForce database.
	/// </summary>
	[Collection(SharedStatics.Name)]
	public class StepTests : DataSandbox
	{
		/// <summary>The screens, in the order the workflow asks for them.</summary>
		class Screens : IViewManager
		{
			/// <summary>
			/// Each call appends one entry, and tests compare the whole list against the expected
			/// sequence.
			/// </summary>
			public readonly List<string> Shown = new List<string>();

			public void ShowJobStart(Job job) { Shown.Add("JobStart " + job.Identifier); }
			public void ShowJobLocationList(Job job) { Shown.Add("JobLocationList " + job.Identifier); }
			public void PopBacktoJobList() { Shown.Add("JobList"); }
			public void ShowArriveJobLocation(Job job, JobLocation location) { Shown.Add("Arrive " + location.name); }
			public void ShowJobLocationDetails(JobLocation location) { Shown.Add("Details " + location.name); }
			public void ShowDepartJobLocation(Job job, JobLocation location) { Shown.Add("Depart " + location.name); }
			public void ShowUnableToPickup(Job job, JobLocation location) { Shown.Add("UnableToPickup " + location.name); }
			public void ShowUnableToDeliver(Job job, JobLocation location) { Shown.Add("UnableToDeliver " + location.name); }
			public void GoBack() { Shown.Add("Back"); }
			/// <summary>
			/// Only the title is recorded, so tests match alerts by their title.
			/// </summary>
			public void ShowAlert(string title, string message) { Shown.Add("Alert " + title); }
			public void ShowArrive(LocationWithJobs locationWithJobs) { Shown.Add("Arrive"); }
			public void ShowJobs(LocationWithJobs locationWithJobs) { Shown.Add("Jobs"); }
			public void ShowDeliverItems(LocationWithJobs locationWithJobs) { Shown.Add("DeliverItems"); }
			public void ShowPOD(LocationWithJobs locationWithJobs) { Shown.Add("POD"); }
			public void ShowPickupItems(LocationWithJobs locationWithJobs) { Shown.Add("PickupItems"); }
			public void ShowPOP(LocationWithJobs locationWithJobs) { Shown.Add("POP"); }
			public void ShowDepart(LocationWithJobs locationWithJobs) { Shown.Add("Depart"); }
			public void ShowUnableToComplete(LocationWithJobs locationWithJobs) { Shown.Add("UnableToComplete"); }
		}

		/// <summary>
		/// Static, so ids keep rising across test instances; the first pre-increment gives 41001.
		/// The same id also names the stop and serves as the item type id.
		/// </summary>
		static int lastId = 41000;
		readonly Screens screens = new Screens();
		readonly Step step;

		public StepTests()
		{
			new Mivoza.Runtime.DataLayer.DatabaseHelper(PathOf("Mivoza"), true);
			// The database is opened before Step is built, so every transition can save.
			step = new Step(screens);
		}

		/// <summary>Stops the processors of the queued updates.</summary>
		public override void Dispose()
		{
			// The database is reopened so RecoverTasks works on it before base.Dispose runs.
			new Mivoza.Runtime.DataLayer.DatabaseHelper(PathOf("Mivoza"), true);
			Mivoza.Runtime.QueueManagement.ServerUpdateQueue.RecoverTasks();
			base.Dispose();
		}

		/// <summary>
		/// Builds an unsaved stop with one Box item, planned 2 and not yet delivered; name and
		/// default address carry the id, so two stops share them only when a test sets them.
		/// </summary>
		static JobLocation Stop(string kind, string status, string address = null)
		{
			var location = new JobLocation {
				MivoZaJobID = ++lastId, name = kind + " " + lastId, address1 = address ?? "1 Street " + lastId, suburb = "Town",
				MyTaskType = new TaskType { Name = kind }, status = status
			};
			location.Items.Add(new JobItem { Description = "Box", PlannedQuantity = 2, MyItemType = new ItemType { MivozaItemTypeId = lastId, Name = "Box" } });
			return location;
		}

		/// <summary>
		/// The job starts Dispatched as a pickup-and-delivery job and is saved before being
		/// returned, so Stored can find it.
		/// </summary>
		static Job NewJob(string status, params JobLocation[] stops)
		{
			var job = new Job {
				MivoZaJobId = ++lastId, Identifier = "J" + lastId, Status = status, TaskState = JSM.GetJobTaskState(JSM.TASK_STATE.DISPATCHED),
				MyTaskType = new TaskType { Name = JobManager.PICKUP_AND_DELIVERY_JOB_NAME },
				MyAssignee = new Assignee { AssigneeName = "driver7" }, MyCustomer = new Customer { Name = "Customer" }
			};
			job.Locations.AddRange(stops);
			JobManager.SaveJob(job);
			return job;
		}

		/// <summary>
		/// Marks every item delivered by setting its actual quantity to the planned one.
		/// </summary>
		static void DeliverAll(JobLocation location)
		{
			foreach (var item in location.Items)
				item.ActualQuantity = item.PlannedQuantity;
		}

		/// <summary>
		/// The job is read back by its id, so the result is the saved status.
		/// </summary>
		static string Stored(Job job)
		{
			return JobManager.GetJobByMivozaID(job.MivoZaJobId).Status;
		}

		/// <summary>
		/// Status strings in the form saved on stops.
		/// </summary>
		static string Delivery(JSM.DELIVERY_STATUS status) { return JSM.GetDeliveryStatus(status); }
		static string Pickup(JSM.PICKUP_STATUS status) { return JSM.GetPickupStatus(status); }

		[Fact]
		public void AJobGoesFromReceivedThroughAcceptedAndStartedToCompleted()
		{
			var stop = Stop(JobManager.DELIVERY_JOB_NAME, Delivery(JSM.DELIVERY_STATUS.DELIVERY_UNACTIONED));
			var job = NewJob(JSM.GetJobStatus(JSM.JOB_STATUS.RECEIVED), stop);
			// For a Received job, Step proposes Accepted next.
			Assert.Equal(JSM.JOB_STATUS.ACCEPTED, step.GetNextStatus(job));

			step.TransitionTo(job, JSM.JOB_STATUS.ACCEPTED);
			Assert.Equal("Accepted", Stored(job));
			Assert.Equal(JSM.JOB_STATUS.STARTED, step.GetNextStatus(job));

			step.TransitionTo(job, JSM.JOB_STATUS.STARTED);
			Assert.Equal("Started", Stored(job));
			// Starting moves the job's task state to In Progress and its stop to Delivery Started.
			Assert.Equal(JSM.GetJobTaskState(JSM.TASK_STATE.IN_PROGRESS), job.TaskState);
			Assert.Equal(Delivery(JSM.DELIVERY_STATUS.DELIVERY_STARTED), stop.status);
			Assert.Equal(JSM.JOB_STATUS.COMPLETED, step.GetNextStatus(job));

			// While no stop is finished the job stays started and its stops are shown again.
			step.TransitionTo(job, JSM.JOB_STATUS.COMPLETED);
			// The job is left Started while its only stop is merely started.
			Assert.Equal("Started", Stored(job));

			stop.status = Delivery(JSM.DELIVERY_STATUS.DEPARTED_DELIVERY);
			step.TransitionTo(job, JSM.JOB_STATUS.COMPLETED);
			var stored = JobManager.GetJobByMivozaID(job.MivoZaJobId);
			Assert.Equal("Completed", stored.Status);
			Assert.Equal(JSM.GetJobTaskState(JSM.TASK_STATE.COMPLETED), stored.TaskState);
			// JobStart follows acceptance, JobLocationList follows the start and again the refused
			// completion, and JobList follows the completion.
			Assert.Equal(new[] { "JobStart " + job.Identifier, "JobLocationList " + job.Identifier,
				"JobLocationList " + job.Identifier, "JobList" }, screens.Shown);

			// A completed job runs to the workflow's end and keeps its status.
			step.TransitionTo(job, JSM.JOB_STATUS.STARTED);
			// A request to go back to Started leaves a completed job as it is.
			Assert.Equal("Completed", Stored(job));
		}

		[Fact]
		public void AReceivedJobAskedForRejectedIsRejectedAndRemoved()
		{
			var job = NewJob(JSM.GetJobStatus(JSM.JOB_STATUS.RECEIVED), Stop(JobManager.DELIVERY_JOB_NAME, Delivery(JSM.DELIVERY_STATUS.DELIVERY_UNACTIONED)));

			// Rejecting removes the job from the database, while the in-memory object keeps
			// Rejected and Aborted.
			step.TransitionTo(job, JSM.JOB_STATUS.REJECTED);

			Assert.Equal(new[] { "JobList" }, screens.Shown);
			Assert.Equal("Rejected", job.Status);
			Assert.Equal(JSM.GetJobTaskState(JSM.TASK_STATE.ABORTED), job.TaskState);
			Assert.Null(JobManager.GetJobByMivozaID(job.MivoZaJobId));
		}

		[Fact]
		public void ADeliveryStopIsArrivedThenDepartedAndItsJobCompletes()
		{
			var stop = Stop(JobManager.DELIVERY_JOB_NAME, Delivery(JSM.DELIVERY_STATUS.DELIVERY_UNACTIONED));
			var job = NewJob(JSM.GetJobStatus(JSM.JOB_STATUS.STARTED), stop);
			// An unactioned delivery stop goes to Arrived next.
			Assert.Equal(JSM.DELIVERY_STATUS.ARRIVED_DELIVERY, step.GetNextDeliveryStatus(job, stop));

			step.TransitionToDelivery(job, stop, JSM.DELIVERY_STATUS.ARRIVED_DELIVERY);
			Assert.Equal(Delivery(JSM.DELIVERY_STATUS.ARRIVED_DELIVERY), stop.status);
			// Arrival leaves the job's saved status at Started.
			Assert.Equal("Started", Stored(job));

			// Items still to deliver keep the stop arrived.
			step.TransitionToDelivery(job, stop, JSM.DELIVERY_STATUS.DEPARTED_DELIVERY);
			Assert.Equal(Delivery(JSM.DELIVERY_STATUS.ARRIVED_DELIVERY), stop.status);

			DeliverAll(stop);
			// With every item delivered, the depart goes through, and the job completes because
			// its only stop is now departed.
			step.TransitionToDelivery(job, stop, JSM.DELIVERY_STATUS.DEPARTED_DELIVERY);
			Assert.Equal(Delivery(JSM.DELIVERY_STATUS.DEPARTED_DELIVERY), stop.status);
			Assert.Equal("Completed", Stored(job));
			// Arrive, then the stop list after the refused depart, then Depart, then JobList when
			// the job completes.
			Assert.Equal(new[] { "Arrive " + stop.name, "JobLocationList " + job.Identifier,
				"Depart " + stop.name, "JobList" }, screens.Shown);
		}

		[Fact]
		public void ADeliveryStopStartedWithoutARequestGoesOnFromWhereItIs()
		{
			var stop = Stop(JobManager.DELIVERY_JOB_NAME, Delivery(JSM.DELIVERY_STATUS.ARRIVED_DELIVERY));
			var job = NewJob(JSM.GetJobStatus(JSM.JOB_STATUS.ACCEPTED), stop);
			DeliverAll(stop);

			// With no target given, Go moves the stop one step on from Arrived to Departed and
			// shows only the Depart screen.
			step.Go(job, stop);

			Assert.Equal(Delivery(JSM.DELIVERY_STATUS.DEPARTED_DELIVERY), stop.status);
			Assert.Equal(new[] { "Depart " + stop.name }, screens.Shown);
		}

		[Fact]
		public void ADeliveryStopCanBeUnableBeforeArriving()
		{
			var stop = Stop(JobManager.DELIVERY_JOB_NAME, Delivery(JSM.DELIVERY_STATUS.DELIVERY_UNACTIONED));
			var job = NewJob(JSM.GetJobStatus(JSM.JOB_STATUS.STARTED), stop);

			// A delivery stop may be reported unable while still unactioned.
			step.TransitionToDelivery(job, stop, JSM.DELIVERY_STATUS.UNABLE_TO_DELIVER);

			Assert.Equal(Delivery(JSM.DELIVERY_STATUS.UNABLE_TO_DELIVER), stop.status);
			Assert.Equal("UnableToDeliver " + stop.name, screens.Shown[0]);
		}

		[Fact]
		public void ADeliveredStopNeedsNoReasonToGoOnAndItsJobCompletes()
		{
			var stop = Stop(JobManager.DELIVERY_JOB_NAME, Delivery(JSM.DELIVERY_STATUS.DEPARTED_DELIVERY));
			var job = NewJob(JSM.GetJobStatus(JSM.JOB_STATUS.STARTED), stop);
			DeliverAll(stop);

			// A stop that is already departed with all items delivered completes its job even when
			// Delivery Started is requested.
			step.TransitionToDelivery(job, stop, JSM.DELIVERY_STATUS.DELIVERY_STARTED);

			Assert.Equal("Completed", Stored(job));
		}

		[Fact]
		public void APickupStopIsArrivedAndDepartedOrArrivedButUnable()
		{
			var first = Stop(JobManager.PICKUP_JOB_NAME, Pickup(JSM.PICKUP_STATUS.PICKUP_UNACTIONED));
			var second = Stop(JobManager.PICKUP_JOB_NAME, Pickup(JSM.PICKUP_STATUS.PICKUP_UNACTIONED));
			var job = NewJob(JSM.GetJobStatus(JSM.JOB_STATUS.ACCEPTED), first, second);
			// An unactioned pickup stop goes to Arrived next.
			Assert.Equal(JSM.PICKUP_STATUS.ARRIVED_PICKUP, step.GetNextPickupStatus(job, first));

			step.TransitionToPickup(job, first, JSM.PICKUP_STATUS.ARRIVED_PICKUP);
			// Read from the saved job, so the arrival was stored and not only set on the object.
			Assert.Equal(Pickup(JSM.PICKUP_STATUS.ARRIVED_PICKUP), JobManager.GetJobByMivozaID(job.MivoZaJobId).Locations[0].status);
			DeliverAll(first);
			step.TransitionToPickup(job, first, JSM.PICKUP_STATUS.DEPARTED_PICKUP);
			Assert.Equal(Pickup(JSM.PICKUP_STATUS.DEPARTED_PICKUP), first.status);

			// Unable once arrived ends as arrived-but-unable.
			step.TransitionToPickup(job, second, JSM.PICKUP_STATUS.ARRIVED_PICKUP);
			// Unable after arriving becomes Arrived But Unable To Pickup rather than Unable To
			// Pickup.
			step.TransitionToPickup(job, second, JSM.PICKUP_STATUS.UNABLE_TO_PICKUP);
			Assert.Equal(Pickup(JSM.PICKUP_STATUS.ARRIVED_BUT_UNABLE_TO_PICKUP), second.status);
			Assert.Equal(new[] { "Arrive " + first.name, "Depart " + first.name, "Arrive " + second.name, "UnableToPickup " + second.name }, screens.Shown);
		}

		[Fact]
		public void AStopWithSeveralJobsMovesThemAllTogether()
		{
			var stopA = Stop(JobManager.DELIVERY_JOB_NAME, Delivery(JSM.DELIVERY_STATUS.DELIVERY_UNACTIONED), "5 Shared Road");
			var stopB = Stop(JobManager.DELIVERY_JOB_NAME, Delivery(JSM.DELIVERY_STATUS.DELIVERY_UNACTIONED), "5 Shared Road");
			// A shared address and name make the two stops one place for LocationWithJobs.
			stopB.name = stopA.name;
			var jobA = NewJob(JSM.GetJobStatus(JSM.JOB_STATUS.RECEIVED), stopA);
			var jobB = NewJob(JSM.GetJobStatus(JSM.JOB_STATUS.RECEIVED), stopB);
			var stop = new LocationWithJobs(stopA);
			stop.Add(stopA, jobA);
			stop.Add(stopB, jobB);
			// For a group of received jobs, Step proposes Arrived first.
			Assert.Equal(StatefulLocationWithJobs.Status.ARRIVED, step.GetNextStatus(stop));

			// Arriving at the shared stop starts both jobs, and both stops get the same arrive
			// time.
			step.TransitionTo(stop, StatefulLocationWithJobs.Status.ARRIVED);
			Assert.Equal(new[] { "Started", "Started" }, new[] { Stored(jobA), Stored(jobB) });
			Assert.Equal(Delivery(JSM.DELIVERY_STATUS.ARRIVED_DELIVERY), stopB.status);
			Assert.Equal(stopA.ArriveTime, stopB.ArriveTime);
			// Once arrived, Step proposes Delivery Completed next.
			Assert.Equal(StatefulLocationWithJobs.Status.DELIVERY_COMPLETED, step.GetNextStatus(stop));

			// Departing with items left to deliver is refused with an alert.
			step.TransitionTo(stop, StatefulLocationWithJobs.Status.DEPARTED);
			Assert.Equal("Alert All Items have NOT been Delivered", screens.Shown[1]);

			DeliverAll(stopA);
			DeliverAll(stopB);
			// The first Departed after delivery shows the POD screen, and the second departs the
			// stops and completes both jobs.
			step.TransitionTo(stop, StatefulLocationWithJobs.Status.DEPARTED);
			step.TransitionTo(stop, StatefulLocationWithJobs.Status.DEPARTED);
			Assert.Equal(new[] { "Arrive", "Alert All Items have NOT been Delivered", "POD", "JobList" }, screens.Shown);
			Assert.Equal(Delivery(JSM.DELIVERY_STATUS.DEPARTED_DELIVERY), stopA.status);
			Assert.Equal(new[] { "Completed", "Completed" }, new[] { Stored(jobA), Stored(jobB) });
		}

		[Fact]
		public void AStopTakenBackToUnactionedCanGoBackAgain()
		{
			var stopA = Stop(JobManager.DELIVERY_JOB_NAME, Delivery(JSM.DELIVERY_STATUS.DELIVERY_UNACTIONED));
			var jobA = NewJob(JSM.GetJobStatus(JSM.JOB_STATUS.RECEIVED), stopA);
			var stop = new LocationWithJobs(stopA);
			stop.Add(stopA, jobA);

			// Asking for unable shows UnableToComplete; the first GoBack returns to Back, and the
			// second, from unactioned, shows Arrive.
			step.TransitionTo(stop, StatefulLocationWithJobs.Status.REQUESTED_TO_UNABLE_TO_COMPLETE);
			step.GoBack(stop);
			// Back again from unactioned goes on as a start with no request does.
			step.GoBack(stop);

			Assert.Equal(new[] { "UnableToComplete", "Back", "Arrive" }, screens.Shown);
		}

		[Fact]
		public void AnAbortedJobAtAStopIsNotStartedOnArrival()
		{
			var stopA = Stop(JobManager.DELIVERY_JOB_NAME, Delivery(JSM.DELIVERY_STATUS.DELIVERY_UNACTIONED), "9 Shared Road");
			var stopB = Stop(JobManager.DELIVERY_JOB_NAME, Delivery(JSM.DELIVERY_STATUS.DELIVERY_UNACTIONED), "9 Shared Road");
			stopB.name = stopA.name;
			stopA.state = stopB.state = "NSW";
			// Only stopB is Aborted, so arrival starts jobA and leaves jobB Received.
			stopB.TaskState = JSM.GetJobTaskState(JSM.TASK_STATE.ABORTED);
			var jobA = NewJob(JSM.GetJobStatus(JSM.JOB_STATUS.RECEIVED), stopA);
			var jobB = NewJob(JSM.GetJobStatus(JSM.JOB_STATUS.RECEIVED), stopB);
			var stop = new LocationWithJobs(stopA);
			stop.Add(stopA, jobA);
			stop.Add(stopB, jobB);

			step.TransitionTo(stop, StatefulLocationWithJobs.Status.ARRIVED);

			Assert.Equal(new[] { "Started", "Received" }, new[] { Stored(jobA), Stored(jobB) });
		}
	}
}
