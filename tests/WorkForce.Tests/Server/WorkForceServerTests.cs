/*
 * Each test gets its own server instance, because xUnit builds the class once per test. The
 * constructor points all four static wrappers at that instance's URL, and Dispose stops it. Every
 * wrapper a test creates afterwards therefore talks only to its own server. The tests read seeded
 * data, change job and message state through the wrappers, and then read that state back to
 * confirm the server kept it.
 */
using System;
using System.Linq;
using au.com.pelreza.mobile.securitymanagement;
using au.com.pelreza.mobile.taskmanagement;
using WorkForce.Services;
using Xunit;

namespace WorkForce.Tests.Server
{
	/// <summary>
	/// The dispatch server (stubs/WorkForceServer) run in-process with its shipped data file, on a
	/// free 127.0.0.1 port, called through the core's own wrappers set up as the app sets them.
	/// The wrappers' settings are static, so this shares the Hessian collection.
	/// </summary>
	[Collection("Hessian wrapper settings")]
	public class WorkForceServerTests : IDisposable
	{
		/// <summary>
		/// This is the driver GUID that a successful login returns. The last test uses it directly
		/// without logging in.
		/// </summary>
		const string Smith = "D1A2B3C4-0001-4000-8000-000000000001";
		/// <summary>
		/// Port 0 lets the server pick a free port.
		/// </summary>
		readonly WorkForceServer.Server server = WorkForceServer.Server.Start(0, null);

		public WorkForceServerTests()
		{
			string url = server.Url;
			HessianSecurityWrapper.SetSettings(url, "/mobile-security", "PDA", "PDA");
			HessianCodeTableWrapper.SetSettings(url, "/mobile-codetable", "PDA", "PDA");
			HessianTaskWrapper.SetSettings(url, "/mobile-tasks", "PDA", "PDA");
			HessianMessageWrapper.SetSettings(url, "/mobile-messaging", "PDA", "PDA");
		}

		public void Dispose()
		{
			server.Stop();
		}

		/// <summary>
		/// The result returns the outcome of the call, such as success, error and GUID, rather than
		/// throwing on refusal.
		/// </summary>
		static Authentication Login(string user, string password, string vehicle)
		{
			return new HessianSecurityWrapper().LoginAndRegister("Dev123", "127.0.0.1", new Authentication(user, password, vehicle));
		}

		[Fact]
		public void DriverLogsInFetchesHisWorkAndTheServerReportsWhatHeSent()
		{
			Authentication auth = Login("jsmith", "pass123", "TRUCK01");
			Assert.True(auth.IsAuthenticated);
			Assert.Equal(Smith, auth.DriverGUID);

			var tables = new HessianCodeTableWrapper().GetCodeTables();
			Assert.Contains("GPSUpdatePeriod", tables.Single(t => t.Name == "PDA CONFIG").Codes.Select(c => c.Tag));
			Assert.Equal(4, tables.Single(t => t.Name == "UTD").Codes.Count);
			Assert.Equal(3, new HessianMessageWrapper().GetDriverMessages(auth.DriverGUID).Count);

			var tasks = new HessianTaskWrapper();
			var jobs = tasks.GetAssigneeJobs(auth.DriverGUID);
			Assert.Equal(new[] { "JOB-1001", "JOB-1002", "JOB-1003" }, jobs.Select(j => j.Identifier));
			// The first job's second location carries a Signature POD type, and its MivoZaJobID is
			// where the POD gets attached.
			JobLocation drop = jobs[0].Locations[1];
			Assert.Equal("Signature", drop.MyTaskType.PodTypes.Single().Name);
			Assert.Equal("Photo", jobs[1].Locations[0].MyTaskType.PodTypes.Single().Name);

			Assert.True(tasks.UpdateJobStatus(1001, "In Progress", "Started", "Job JOB-1001 Started"));
			// The id returned here must come back as MivoZaPodID on that location's only POD,
			// while PodId stays 0.
			int podId = tasks.AddPOD(drop.MivoZaJobID, new POD { PodName = "Ann", ImageType = "png", Base64Image = "iVBORw0K", PodType = drop.MyTaskType.PodTypes[0] });
			Job back = tasks.GetJob(1001);
			Assert.Equal("Started", back.Status);
			Assert.Equal("In Progress", back.TaskState);
			POD pod = back.Locations[1].Pods.Single();
			Assert.Equal(podId, pod.MivoZaPodID);
			Assert.Equal("iVBORw0K", pod.Base64Image);
			Assert.Equal(0, pod.PodId);
		}

		[Fact]
		public void WrongPasswordUnknownDriverOrOtherVehicleIsRefused()
		{
			// Each case breaks exactly one of password, user or vehicle, and none may echo a GUID
			// or password.
			foreach (var auth in new[] { Login("jsmith", "wrong", "TRUCK01"), Login("nobody", "pass123", "TRUCK01"), Login("jsmith", "pass123", "VAN02") })
			{
				Assert.False(auth.IsAuthenticated);
				Assert.NotNull(auth.Error);
				Assert.Null(auth.DriverGUID);
				Assert.Null(auth.Password);
			}
		}

		[Fact]
		public void JobsTheDriverGaveUpAndMessagesHeReadAreNotSentAgain()
		{
			var tasks = new HessianTaskWrapper();
			// Giving up a location of 1002 and rejecting 1003 removes both from the assignee list.
			// Job 1002 can still be fetched by id.
			Assert.True(tasks.UnableToCompleteLocationWithReason(1002, 2003, "C-UTD-1", "closed"));
			Assert.True(tasks.RejectJob(1003, "C-REJ-1"));
			Assert.Equal(new[] { "JOB-1001" }, tasks.GetAssigneeJobs(Smith).Select(j => j.Identifier));
			Assert.Equal("Unable to Deliver", tasks.GetJob(1002).Locations[0].status);

			var messages = new HessianMessageWrapper();
			Assert.True(messages.AcknowledgeDriverMessage("Dev123", "M-0001"));
			Assert.DoesNotContain("M-0001", messages.GetDriverMessages(Smith).Select(m => m.MessageGUID));
		}
	}
}
