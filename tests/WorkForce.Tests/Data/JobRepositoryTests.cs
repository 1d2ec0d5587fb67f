/*
 * Saves job graphs built like server data and reads them back through JobRepository and its
 * sibling repositories. It checks that every child, attribute value and shared reference survives,
 * and that status and driver queries select and order as expected. It also checks that a resent
 * server job only takes the new assignee, and that a delete removes children but keeps customers
 * and item types. One Assignee instance is shared by every job a test builds, so all of them
 * belong to "van 1" and driver "kim".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using au.com.pelreza.mobile.attributemanagement;
using au.com.pelreza.mobile.devicemanagement;
using au.com.pelreza.mobile.drivermanagement;
using au.com.pelreza.mobile.taskmanagement;
using au.com.pelreza.mobile.securitymanagement;
using au.com.pelreza.mobile.vehiclemanagement;
using WorkForce.BusinessLayer;
using WorkForce.BusinessLayer.Managers;
using WorkForce.DataAccessLayer;
using WorkForce.Tests.Runtime;
using Xunit;

namespace WorkForce.Tests.Data
{
	[Collection(SharedStatics.Name)]
	public class JobRepositoryTests : DataSandbox
	{
		/// <summary>
		/// Shared by every NewJob call in a test, so the DriverGUID set in the last test reaches
		/// each job saved after it.
		/// </summary>
		readonly Assignee assignee = new Assignee { AssigneeName = "van 1", MyDriver = new Driver { Username = "kim", MyDevice = new Device(), MyVehicle = new Vehicle() } };

		/// <summary>
		/// Each definition gets its own Guid, a DataTypeGuid derived from it ("item" gives
		/// "type-item"), and is mandatory, which the first test checks after reloading.
		/// </summary>
		static AttributeDefinition Definition(string guid) { return new AttributeDefinition { Guid = guid, DataTypeGuid = "type-" + guid, IsMandatory = true }; }

		/// <summary>A job as the server sends it.</summary>
		Job NewJob(int mivozaId, string status, string taskState = "Open")
		{
			var podType = new PodType { Name = "Signature", IsActive = true };
			var taskType = new TaskType { Name = "Job", PodTypes = new List<PodType> { podType } };
			// Both items point at this one ItemType, so after loading, the test can require they
			// share one instance again.
			var itemType = new ItemType { MivozaItemTypeId = mivozaId, Name = "Box", AttributeDefinitions = new List<ItemTypeAttributeDefinition> { new ItemTypeAttributeDefinition { Guid = "weight" } } };
			var location = new JobLocation { name = "Depot", MyTaskType = taskType, ArriveTime = new DateTime(2026, 5, 4, 3, 2, 1) };
			location.Items.Add(new JobItem { Description = "first", MyItemType = itemType, PlannedQuantity = 3 });
			location.Items.Add(new JobItem { Description = "second", MyItemType = itemType });
			location.Items[0].AttributeValues.Add(new JobItemAttributeValue { Value = "5kg", MyAttributeDefinition = Definition("item") });
			location.AttributeValues.Add(new JobLocationAttributeValue { Value = "gate", MyAttributeDefinition = Definition("location") });
			var pod = new POD { PodName = "pod " + mivozaId, PodType = podType };
			pod.AttributeValues.Add(new PODAttributeValue { Value = "signed", MyAttributeDefinition = Definition("pod") });
			location.Pods.Add(pod);
			var customer = new Customer { Name = "Acme" };
			customer.AttributeValues.Add(new CustomerAttributeValue { Value = "vip", MyAttributeDefinition = Definition("customer") });
			// PriorityOrder is the negated id, so ascending order puts larger ids first: jobs 5, 4
			// and 1 get -5, -4 and -1, which matches the orders expected below.
			var job = new Job { MivoZaJobId = mivozaId, Status = status, TaskState = taskState, PriorityOrder = -mivozaId, MyTaskType = taskType, MyCustomer = customer, MyAssignee = assignee };
			job.Locations.Add(location);
			job.AttributeValues.Add(new JobAttributeValue { Value = "cash", MyAttributeDefinition = Definition("job") });
			return job;
		}

		[Fact]
		public void JobIsSavedWithItsWholeGraphAndFoundByIdAndMivozaId()
		{
			var job = NewJob(501, "Assigned");
			JobRepository.Save(job);

			var found = JobRepository.GetJob(job.JobId);
			Assert.NotSame(job, found);
			Assert.Equal("Acme", found.MyCustomer.Name);
			Assert.Equal("customer", found.MyCustomer.AttributeValues.Single().MyAttributeDefinition.Guid);
			Assert.Equal("kim", found.MyAssignee.MyDriver.Username);
			Assert.NotNull(found.MyAssignee.MyDriver.MyVehicle);
			Assert.Equal("cash", found.AttributeValues.Single().Value);
			var location = found.Locations.Single();
			// The location's task type must load as the same instance as the job's, not as a
			// second copy.
			Assert.Same(found.MyTaskType, location.MyTaskType);
			Assert.Equal(new DateTime(2026, 5, 4, 3, 2, 1), location.ArriveTime);
			Assert.Equal("gate", location.AttributeValues.Single().Value);
			Assert.Equal(new[] { "first", "second" }, location.Items.Select(i => i.Description));
			Assert.Same(location.Items[0].MyItemType, location.Items[1].MyItemType);
			Assert.Equal("weight", location.Items[0].MyItemType.AttributeDefinitions.Single().Guid);
			Assert.True(location.Items[0].AttributeValues.Single().MyAttributeDefinition.IsMandatory);
			Assert.Same(found.MyTaskType.PodTypes.Single(), location.Pods.Single().PodType);
			Assert.Equal("signed", location.Pods[0].AttributeValues.Single().Value);
			Assert.Equal(job.JobId, JobRepository.GetJobByMivozaID(501).JobId);
			Assert.Null(JobRepository.GetJobByMivozaID(502));
			Assert.Equal(job.JobId, JobLocationRepository.GetJobFromJobLocationId(location.JobLocationId).JobId);
			Assert.Equal("first", JobItemRepository.GetJobItem(location.Items[0].JobItemId, job.JobId).Description);
			// The right item id paired with the wrong job id finds nothing, so the lookup filters
			// on both ids.
			Assert.Null(JobItemRepository.GetJobItem(location.Items[0].JobItemId, job.JobId + 1));
		}

		[Fact]
		public void JobsAreFoundByStatusAndDriver()
		{
			JobRepository.Save(NewJob(1, "Started"));
			JobRepository.Save(NewJob(2, "Completed"));
			JobRepository.Save(NewJob(3, "Rejected"));
			JobRepository.Save(NewJob(4, "Assigned", "Aborted"));
			JobRepository.Save(NewJob(5, "Assigned"));

			Assert.Equal(new[] { 2 }, JobRepository.GetCompletedJobs().Select(j => j.MivoZaJobId));
			// Job 4 is Assigned, but its TaskState of Aborted puts it among the rejected jobs next
			// to the Rejected job 3.
			Assert.Equal(new[] { 3, 4 }, JobRepository.GetRejectedJobs().Select(j => j.MivoZaJobId));
			// Looked up by assignee name, the Completed and Rejected jobs are dropped, while the
			// aborted job 4 and the started job 1 are kept.
			Assert.Equal(new[] { 5, 4, 1 }, JobRepository.GetDriverJobs("van 1").Values.Select(j => j.MivoZaJobId));
			// The priority list leaves out the aborted job 4 that GetDriverJobs kept.
			Assert.Equal(new[] { 5, 1 }, JobRepository.GetDriverJobsByPriority("van 1").Select(j => j.MivoZaJobId));
			// The started and not-started lists go by the driver's username, and job 4 appears in
			// neither.
			Assert.Equal(new[] { 1 }, JobRepository.GetStartedDriverJobs("kim").Select(j => j.MivoZaJobId));
			Assert.Equal(new[] { 5 }, JobRepository.GetNotStartedDriverJobs("kim").Select(j => j.MivoZaJobId));
			// An unknown assignee gives an empty result, not null.
			Assert.Empty(JobRepository.GetDriverJobs("nobody"));
		}

		[Fact]
		public void ServerJobsAlreadyStoredOnlyTakeTheNewAssignee()
		{
			JobRepository.Save(new List<Job> { NewJob(7, "Assigned"), NewJob(8, "Assigned") });
			var resent = NewJob(7, "Completed");
			resent.MyAssignee = new Assignee { AssigneeName = "van 2" };

			// The resent job 7 carries a different status and assignee.
			JobRepository.Save(new List<Job> { resent });

			var stored = JobRepository.GetJobByMivozaID(7);
			Assert.Equal("van 2", stored.MyAssignee.AssigneeName);
			// The stored status stays Assigned, so only the assignee was taken from the resent
			// copy.
			Assert.Equal("Assigned", stored.Status);
			// Exactly one job is rejected or held by van 2, so the resent copy was not stored as a
			// second job 7.
			Assert.Single(JobRepository.GetRejectedJobs().Concat(JobRepository.GetDriverJobs("van 2").Values));
			// The other job of the old assignee stays his.
			Assert.Equal(new[] { 8 }, JobRepository.GetDriverJobs("van 1").Values.Select(j => j.MivoZaJobId));
		}

		[Fact]
		public void JobIsUpdatedThenDeletedWithItsChildren()
		{
			var job = NewJob(601, "Assigned");
			JobRepository.Save(job);
			var found = JobRepository.GetJob(job.JobId);
			found.Status = "Started";
			found.Locations[0].Items[0].ActualQuantity = 3;
			// Saving a loaded job updates it in place, down to the nested item's ActualQuantity.
			JobRepository.Save(found);

			var updated = JobRepository.GetJob(job.JobId);
			Assert.Equal("Started", updated.Status);
			Assert.Equal(3, updated.Locations[0].Items[0].ActualQuantity);
			// Two items after the update shows the save did not insert the children again.
			Assert.Equal(2, JobItemRepository.GetJobItems().Count);

			JobRepository.Delete(updated);

			Assert.Null(JobRepository.GetJob(job.JobId));
			Assert.Empty(JobLocationRepository.GetJobLocations());
			Assert.Empty(JobItemRepository.GetJobItems());
			Assert.Empty(PODRepository.Find());
			// Delete removes the locations, items and PODs but leaves the customer, and the item
			// type stays findable by its MivozaItemTypeId of 601.
			Assert.Single(CustomerRepository.Find());
			Assert.NotNull(JobItemRepository.GetItemTypeByMivozaID(601));
		}

		[Fact]
		public void TheDriversStopsAtOnePlaceAndOtherTimesAreListedApart()
		{
			assignee.MyDriver.DriverGUID = "kim-guid";
			JobRepository.Save(NewJob(8, "Assigned"));
			var later = NewJob(9, "Assigned");
			// Job 9 arrives two hours later, at 05:02:01 instead of 03:02:01, so its stop is a
			// separate entry.
			later.Locations[0].ArriveTime = later.Locations[0].ArriveTime.AddHours(2);
			JobRepository.Save(later);
			// The current authentication is set to kim's DriverGUID only for the
			// GetLocationsWithJobs call and reset before asserting, so a failed assertion cannot
			// leave it set for other tests.
			AuthenticationManager.current = new Authentication { DriverGUID = "kim-guid" };

			var stops = JobManager.GetLocationsWithJobs().Select(s => s.Location.ArriveTime).ToList();
			AuthenticationManager.current = null;

			// The later stop is expected first: 05:02:01, then 03:02:01.
			Assert.Equal(new[] { new DateTime(2026, 5, 4, 5, 2, 1), new DateTime(2026, 5, 4, 3, 2, 1) }, stops);
		}

		[Fact]
		public void ItemValuesAClearedFieldIsRefusedAndABarcodeIsSetOnAnItemWithNoValues()
		{
			var pattern = new AttributeDefinition { InputRegex = "^[0-9]+$" };
			// A value that was never set, checked against a digits-only InputRegex, makes Update
			// return false.
			Assert.False(JobItemsManager.Update(new JobItemAttributeValue { MyAttributeDefinition = pattern }));

			// AttributeValues starts null, so SetBarcode has to cope with a missing list, and
			// GetBarCode must then return the code stored under the barcode-typed definition.
			var item = new JobItem { AttributeValues = null, MyItemType = new ItemType { AttributeDefinitions = new List<ItemTypeAttributeDefinition> {
				new ItemTypeAttributeDefinition { Guid = "code", DataTypeGuid = AttributeManager.TYPEGUID_Barcode } } } };
			item.SetBarcode("9300000030059");
			Assert.Equal("9300000030059", item.GetBarCode());
		}
	}
}
