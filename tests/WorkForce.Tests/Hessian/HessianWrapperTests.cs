/*
 * Runs the Hessian task, message and geolocation wrappers over HTTP against a DispatchServer
 * fixture. It checks that a job graph makes a deep-equal round trip with shared references intact,
 * and that arrays, lists, numbers and dates keep their types. It also checks that faults, null
 * replies, unreadable calls and timeouts end the call in the way the wrapper exposes them, and
 * that concurrent callers each send their own credentials. The constructor applies the static
 * settings before every test, and the fixture's Authorization and StoredPositions show what the
 * server received.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using au.com.pelreza.mobile.attributemanagement;
using au.com.pelreza.mobile.drivermanagement;
using au.com.pelreza.mobile.geolocationmanagement;
using au.com.pelreza.mobile.messagemanagement;
using au.com.pelreza.mobile.taskmanagement;
using hessiancsharp.client;
using hessiancsharp.io;
using WorkForce.Services;
using Xunit;

namespace WorkForce.Tests.Hessian
{
	/// <summary>
	/// The core's wrappers, configured as the app does (SetSettings with a server without a
	/// trailing "/" and a "/mobile-..." service), calling a CHessianWebServer end to end. The
	/// wrappers' settings are static: tests elsewhere that set them belong in this collection.
	/// </summary>
	[Collection("Hessian wrapper settings")]
	public class HessianWrapperTests : IClassFixture<DispatchServer>
	{
		/// <summary>
		/// One server is shared by every test in the class through IClassFixture.
		/// </summary>
		private readonly DispatchServer server;

		public HessianWrapperTests(DispatchServer server)
		{
			this.server = server;
			HessianTaskWrapper.SetSettings(server.Url, "/mobile-tasks", "PDA", "secret");
			HessianMessageWrapper.SetSettings(server.Url, "/mobile-messaging", "PDA", "secret");
			HessianGeoLocationWrapper.SetSettings(server.Url, "/mobile-geolocations", "PDA", "secret");
		}

		[Fact]
		public void AJobGoesOutAndComesBackEqual()
		{
			Job job = NewJob();
			var tasks = new HessianTaskWrapper();

			Assert.True(tasks.UpdateJob(job));
			Job back = tasks.GetJob(job.MivoZaJobId);

			AssertDeepEqual(job, back, "job");
			// The Basic header is the base64 of the UTF-8 bytes of "PDA:secret", the user and
			// password given to SetSettings.
			Assert.Equal("Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes("PDA:secret")), server.Authorization);
			// Locations must come back as a List<JobLocation>, not as an array or another IList.
			Assert.IsType<List<JobLocation>>(back.Locations);
			// Fields the job never set come back at their defaults.
			Assert.Equal(DateTime.MinValue, back.ActualCompleteDate);
			Assert.Null(back.Notes);
			// One object on the way out stays one object on the way back.
			Assert.Same(back.Locations[0].Items[0].MyItemType, back.Locations[0].Items[1].MyItemType);
			Assert.Same(back.AttributeValues[0].MyAttributeDefinition, back.Locations[0].AttributeValues[0].MyAttributeDefinition);
			Assert.Same(back.MyTaskType, back.Locations[1].MyTaskType);
			// An id the server does not know yields null rather than a fault.
			Assert.Null(tasks.GetJob(job.MivoZaJobId + 1));
		}

		[Fact]
		public void ArraysListsAndNumbersKeepTheirTypes()
		{
			var tasks = new HessianTaskWrapper();
			JobItem[] items = { new JobItem { PlannedQuantity = 1 }, new JobItem { PlannedQuantity = 2 } };

			JobItem[] added = tasks.AddItems(7, items);
			// AddItems must return a typed JobItem[] carrying the ids the server assigned, and
			// AddJob must return an int.
			Assert.Equal(new[] { 71, 72 }, new[] { added[0].MivozaItemId, added[1].MivozaItemId });
			Assert.Equal(102, tasks.AddJob(NewJob()));

			List<Message> messages = new HessianMessageWrapper().GetMessages(new[] { "m1", "m2" }, "d1");
			Assert.Equal(new[] { "m1", "m2" }, new[] { messages[0].MessageGUID, messages[1].MessageGUID });
			Assert.Equal("For d1", messages[1].Subject);

			var at = new DateTime(2026, 3, 4, 5, 6, 7);
			var positions = new MobileWebPositionCollection(new[] {
				new MobileWebPosition { latitude = "-33.8", longitude = "151.2", eventTime = at },
				new MobileWebPosition { latitude = "-33.9", speed = "12" } });
			Assert.True(new HessianGeoLocationWrapper().ReportGeoPositions("d1", "127.0.0.1", positions));
			AssertDeepEqual(positions, server.StoredPositions, "positions");
			// The event time's string form keeps its date.
			Assert.Equal(at, new MobileWebPosition { eventTimeStr = new MobileWebPosition { eventTime = at }.eventTimeStr }.eventTime);
		}

		[Fact]
		public void FailuresEndTheCallAsTheWrapperSays()
		{
			// The 20 s timeout makes the 10 s bound below show that each failure ends the call at
			// once rather than by waiting out the timeout.
			var tasks = new HessianTaskWrapper(20000);
			var watch = Stopwatch.StartNew();

			var fault = Assert.Throws<CHessianException>(() => tasks.UpdateJobStatus(5, "Open", "Arrived", ""));
			Assert.Contains("Job 5 is locked", fault.Message);
			// A null reply: unboxed to bool it throws, through Convert.ToInt32 it is 0.
			Assert.Throws<NullReferenceException>(() => tasks.RejectJob(5, "reason"));
			Assert.Equal(0, tasks.AddPOD(5, new POD()));
			// A call the server cannot read is answered with a 500 that ends the call.
			var unread = Assert.Throws<CHessianException>(() => tasks.RemoveItem(5, new JobItem()));
			Assert.Contains("500", unread.Message);
			Assert.True(watch.ElapsedMilliseconds < 10000);
		}

		[Fact]
		public void TwoCallsAtOnceEachSeeTheirOwnRequest()
		{
			// WhoCalls is called through a raw CHessianMethodCaller, each caller with its own
			// user, on two pool threads at once.
			MethodInfo whoCalls = typeof(DispatchServer).GetMethod("WhoCalls");
			Func<string, Task<object>> call = user => Task.Run(() =>
				new CHessianMethodCaller(new CHessianProxyFactory(), new Uri(server.Url + "/mobile-tasks"), user, "pw").DoHessianMethodCall(new object[0], whoCalls));

			Task<object> ann = call("ann"), bob = call("bob");

			// Each result is the Authorization header the server saw for that call, so the two
			// must not cross.
			Assert.Equal("Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes("ann:pw")), ann.Result);
			Assert.Equal("Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes("bob:pw")), bob.Result);
		}

		[Fact]
		public void ATimeoutEndsTheCall()
		{
			// A 500 ms timeout that GetItemTypes is expected to hit, with the 2500 ms bound
			// showing the call ends soon after.
			var tasks = new HessianTaskWrapper(500);
			var watch = Stopwatch.StartNew();

			var e = Assert.Throws<WebException>(() => tasks.GetItemTypes("d1"));
			Assert.Equal(WebExceptionStatus.Timeout, e.Status);
			Assert.True(watch.ElapsedMilliseconds < 2500);
		}

		private static Job NewJob()
		{
			var signature = new PodType { MivoZaPodTypeID = 3, Name = "Signature", IsActive = true };
			// The collection initialisers add to lists the objects already hold, so those lists
			// must exist after construction.
			var taskType = new TaskType { Guid = "tt", Name = "Delivery", PodTypes = { signature } };
			// One definition is used by the job, location, item and POD values, so the round trip
			// can check that it comes back as one instance.
			var colour = new AttributeDefinition { Guid = "ad", AttrName = "Colour", Ordinal = 2, IsMandatory = true };
			var box = new ItemType { Guid = "it", Name = "Box", AttributeDefinitions = { new ItemTypeAttributeDefinition() } };
			var due = new DateTime(2026, 12, 14, 9, 30, 0);
			var first = new JobLocation { name = "Depot", MyTaskType = taskType, DueDate = due, ArriveTime = due.AddHours(1) };
			first.Items.Add(new JobItem { Guid = "i1", MyItemType = box, PlannedQuantity = 2,
				AttributeValues = { new JobItemAttributeValue { MyAttributeDefinition = colour, Value = "red" } } });
			first.Items.Add(new JobItem { Guid = "i2", MyItemType = box, Description = "Fragile" });
			first.AttributeValues.Add(new JobLocationAttributeValue { MyAttributeDefinition = colour, Value = "blue" });
			// The POD value mixes non-ASCII text with a character outside the Basic Multilingual
			// Plane, to test how strings are encoded.
			first.Pods.Add(new POD { Guid = "p1", PodType = signature, Base64Image = "AAEC", CreatedOn = due,
				AttributeValues = { new PODAttributeValue { MyAttributeDefinition = colour, Value = "€ ünïcode 😀" } } });
			// The second location has Items set to null, which must come back null, and it shares
			// the job's task type instance.
			var job = new Job {
				MivoZaJobId = 42, Identifier = "J-42", Status = "Dispatched", DueDate = due, ActualStartDate = due.AddMinutes(5),
				PriorityOrder = -1, MyTaskType = taskType,
				MyAssignee = new Assignee { AssigneeName = "Van 1", MyDriver = new Driver { Fname = "Ann" } },
				MyCustomer = new Customer { Name = "ACME", AttributeValues = { new CustomerAttributeValue { Value = "x" } } },
				Locations = { first, new JobLocation { name = "Shop", MyTaskType = taskType, Items = null } },
				AttributeValues = { new JobAttributeValue { MyAttributeDefinition = colour, Value = "green" } } };
			return job;
		}

		/// <summary>Compares every instance field, down through objects and lists.</summary>
		private static void AssertDeepEqual(object expected, object actual, string path)
		{
			// Two nulls pass, and a single null fails with the path and the actual value.
			if (expected == null || actual == null)
			{
				Assert.True(expected == actual, path + " is " + (actual ?? "null"));
				return;
			}
			// Types must match exactly, so a list sent must not come back as an array or a
			// different list type.
			Assert.Equal(expected.GetType(), actual.GetType());
			// Strings and value types such as DateTime are compared with Equals.
			if (expected is string || expected is ValueType)
			{
				Assert.True(expected.Equals(actual), path + ": " + expected + " != " + actual);
				return;
			}
			// Lists compare by count, then element by element, with the index added to the path,
			// such as path[0].
			if (expected is IList)
			{
				Assert.Equal(((IList)expected).Count, ((IList)actual).Count);
				for (int i = 0; i < ((IList)expected).Count; i++)
					AssertDeepEqual(((IList)expected)[i], ((IList)actual)[i], path + "[" + i + "]");
				return;
			}
			// Any other object compares every field its class and each base class declare, public
			// or private, stopping at object.
			for (Type t = expected.GetType(); t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					AssertDeepEqual(f.GetValue(expected), f.GetValue(actual), path + "." + f.Name);
		}
	}
}
