/*
 * Exercises messages, push notifications, the map tab, GPS reporting and the offline update queue
 * through the device, server, Login, Calls and WaitFor inherited from DeviceSession. Start
 * launches the app with preferences for the server url and whether to clear the database, so a
 * second start can keep what the first one stored. Asserts read both the screen text and the calls
 * and data the server recorded. MessageQueueTests separately checks that a queued message fetch is
 * rebuilt when the update queue recovers its stored tasks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Android.App;
using AndroidDevice;
using Mivoza.Runtime.DataAccessLayer;
using Mivoza.Runtime.QueueManagement;
using WorkForce.BusinessLayer;
using WorkForce.BusinessLayer.Managers;
using WorkForce.Tests.Runtime;
using Xunit;

namespace WorkForce.Tests.App
{
	/// <summary>
	/// Messages, push, the map tab, GPS and the offline queue typed on the Device against the
	/// dispatch server run in-process (its shipped data: jsmith / pass123 / TRUCK01).
	/// </summary>
	[Collection(SharedStatics.Name)]
	public class MessageTests : DeviceSession
	{
		/// <summary>
		/// The server is stopped first, then the processor of job 1001's queue is removed, and
		/// finally the shared statics are reset for the next test.
		/// </summary>
		public override void Dispose()
		{
			server.Stop();
			// Updates left in the job's queue stop here rather than retry during later tests.
			ServerUpdateQueue.RemoveProcessor("Job-1001");
			Sandbox.SetUpStatics();
		}

		/// <summary>The app's process starts afresh: no one is logged in.</summary>
		string Start(bool clearDb)
		{
			// Clearing the current user makes the app start logged out, as a new process would.
			AuthenticationManager.current = null;
			// CLEAR_DB_KEY "false" keeps the phone's database, which the offline test relies on to
			// find its queued updates after a restart.
			return device.Start(new[] { Pref("SERVER_KEY", server.Url), Pref("CLEAR_DB_KEY", clearDb ? "true" : "false"),
				Pref("USER_NAME_KEY", "PDA"), Pref("PASSWORD_KEY", "PDA") });
		}

		string StartAndLogin()
		{
			Start(true);
			return Login("jsmith", "pass123");
		}

		/// <summary>
		/// IndexOf finds each text's first occurrence; every text must be found, and those
		/// positions must rise in the given order. Example: "row 0: " at 10 and "Depot" at 25
		/// passes, but the reverse order fails.
		/// </summary>
		static void InOrder(string screen, params string[] texts)
		{
			var at = texts.Select(t => screen.IndexOf(t, StringComparison.Ordinal)).ToList();
			Assert.DoesNotContain(-1, at);
			Assert.Equal(at.OrderBy(i => i), at);
		}

		[Fact]
		public void MessagesRefreshNewestFirstUnderTheHudShowDetailsAndDeleteWithAnAcknowledgement()
		{
			StartAndLogin();
			Assert.Contains("(There are no messages)", device.Run("tap Messages"));

			string hud = null;
			bool watching = true;
			// The watcher polls the HUD every 2 ms and keeps the first non-null text, because the
			// HUD is already hidden by the time Run returns.
			var watcher = new Thread(() => { while (watching) { hud = hud ?? Phone.Hud; Thread.Sleep(2); } });
			watcher.Start();
			string screen = device.Run("menu Refresh Messages");
			watching = false;
			watcher.Join();

			Assert.Equal("Refreshing Messages from Server...", hud);
			Assert.False(Phone.HudShowing);
			// A single refresh makes exactly one GetDriverMessages call.
			Assert.Single(Calls("GetDriverMessages"));
			InOrder(screen, "row 0: ", "\"Depot\"", "row 1: ", "\"Road works\"", "row 2: ", "\"Welcome\"");

			Assert.Contains("popup: Details | Delete | Cancel", device.Run("row 0"));
			screen = device.Run("press Details");
			Assert.Contains("#tvSubject \"Depot\"", screen);
			Assert.Contains("#tvMessage \"Dock 4 is open from 9:00.\"", screen);
			// The created date is compared with today's date in the short format of the current
			// culture.
			Assert.Contains("#tvCreatedDate \"" + DateTime.Today.ToShortDateString() + "\"", screen);

			device.Run("back");
			device.Run("row 0");
			screen = device.Run("press Delete");
			Assert.DoesNotContain("\"Depot\"", screen);
			InOrder(screen, "row 0: ", "\"Road works\"", "row 1: ", "\"Welcome\"");
			// The device id first, then the message: the server marks that message read.
			Assert.EndsWith("AcknowledgeDriverMessage(Dev123, M-0003) -> True", WaitFor("AcknowledgeDriverMessage", 1).Single());
			// The acknowledgement marks the message as responded to in the server's own data.
			Assert.True(server.Data.Messages.Single(m => m.MessageGUID == "M-0003").RespondedTo);
		}

		[Fact]
		public void PushFetchesAndAcknowledgesTheMessageAndItsNotificationLeadsToTheMessagesTab()
		{
			StartAndLogin();
			// Extras whose values contain spaces are quoted as a whole.
			device.Run("push MSG_GUID=M-0002 \"MSG_SUBJECT=Road works\" \"MSG_MESSAGE=Swan St is closed\"");
			device.Run("push MSG_GUID=M-0003 MSG_SUBJECT=Depot \"MSG_MESSAGE=Dock 4 opens at 9\"");

			// Waits at most 50 × 100 ms, 5 seconds, for both notifications to appear.
			for (int i = 0; i < 50 && Phone.Notifications.Count < 2; i++)
				Thread.Sleep(100);
			var fetched = Calls("GetMessage");
			// The messages are fetched in the order they were pushed.
			Assert.Contains("GetMessage(M-0002, ", fetched[0]);
			Assert.Contains("GetMessage(M-0003, ", fetched[1]);
			string screen = device.Run("screen");
			Assert.Contains("notification 0: \"Road works\" Swan St is closed", screen);
			Assert.Contains("notification 1: \"Depot\" Dock 4 opens at 9", screen);

			screen = device.Run("notification 0");
			Assert.StartsWith("== NewMessageActivity: New Message", screen);
			Assert.Contains("#tvMessageTitle \"Road works\"", screen);
			Assert.Contains("#tvMessage \"Swan St is closed\"", screen);

			// Submitting leads to the Messages tab, clears every notification and acknowledges
			// only the message that was opened.
			screen = device.Run("tap btnSubmit");
			Assert.StartsWith("== MasterActivity", screen);
			Assert.Contains("tabs: Jobs | [Messages]", screen);
			InOrder(screen, "\"Depot\"", "\"Road works\"");
			Assert.DoesNotContain("notification ", screen);
			Assert.EndsWith("AcknowledgeDriverMessage(Dev123, M-0002) -> True", WaitFor("AcknowledgeDriverMessage", 1)[0]);
		}

		[Fact]
		public void MapTabLoadsTheDirectionsToTheStopArrivedAt()
		{
			StartAndLogin();
			device.Run("row 1");
			Assert.Contains("Arrived @ Bayside Pharmacy Brighton", device.Run("menu Arrive"));

			string screen = device.Run("tap Map");
			Assert.StartsWith("== MasterActivity: Bayside Pharmacy Brighton", screen);
			// The map uses the stop's street address, whereas Directions elsewhere uses its
			// coordinates.
			Assert.Contains("#webView1 [web http://maps.google.com/maps?daddr=5+Church+St+Brighton+3186]", screen);
		}

		[Fact]
		public void GpsFixesAreBatchedByFiveAndReportedForTheDriver()
		{
			StartAndLogin();
			// Four fixes give latitudes -37.811 to -37.814; the 300 ms pause leaves time for a
			// report that should not happen.
			for (int i = 1; i <= 4; i++)
				device.Run("gps -37.81" + i + " 144.96" + i + " 12.5 90 4");
			Thread.Sleep(300);
			Assert.Empty(Calls("ReportGeoPositions"));

			device.Run("gps -37.815 144.965 12.5 90 4");
			Assert.Single(WaitFor("ReportGeoPositions", 1));
			// The server keeps the positions under the device's id.
			var kept = server.Data.Positions["D1A2B3C4-0001-4000-8000-000000000001"];
			Assert.Equal(new[] { "-37.811", "-37.812", "-37.813", "-37.814", "-37.815" }, kept.Select(p => p.latitude));
			Assert.All(kept, p => Assert.Equal("12.5", p.speed));
		}

		[Fact]
		public void UpdatesMadeOfflineAreKeptOverARestartAndSentInOrderOnceTheServerIsBack()
		{
			StartAndLogin();
			// The port is kept so the server can come back at the same Url the app stores.
			int port = server.Port;
			server.Stop();

			device.Run("row 0");
			device.Run("row 2");
			device.Run("press Arrive");
			device.Run("scan 9300000030035");
			device.Run("scan 9300000030042");
			device.Run("press OK");
			device.Run("menu Depart");
			device.Run("tap Signature");
			device.Run("type tvReceiver Bob");
			device.Run("sign 10,10 50,40 90,10");
			device.Run("menu Submit");
			Assert.StartsWith("== MasterActivity: Jobs", device.Run("menu Save"));

			// Six tasks in this order: two job statuses (Accepted, Started), the arrival, the POD,
			// the items and the departure.
			var queued = new[] { "UpdateJobStatus", "UpdateJobStatus", "UpdateLocationStatus", "AddPod", "UpdateItems", "UpdateLocationStatus" };
			// Type names are cut at the first comma and the namespace prefix is removed, so
			// "WorkForce.BusinessLayer.TaskQueueUpdateItems, …" becomes "UpdateItems".
			Func<IEnumerable<string>> saved = () => ServerUpdateQueueRepository.Find().Where(r => r.QueueName == "Job-1001")
				.Select(r => r.TypeName.Split(',')[0].Replace("WorkForce.BusinessLayer.TaskQueue", ""));
			Assert.Equal(queued, saved());

			// Restarting without clearing the database lands on the login screen, with the queue
			// intact both in storage and in the reloaded processor.
			Assert.StartsWith("== LoginActivity", Start(false));
			Assert.Equal(queued, saved());
			Assert.Equal(queued.Length, ServerUpdateQueue.GetQueueCount("Job-1001"));

			// The server comes back on the saved port, and the first queued update is sent to it.
			server = WorkForceServer.Server.Start(port, null);
			Assert.Contains("UpdateJobStatus(job 1001, state Dispatched, status Accepted", WaitFor("UpdateJobStatus", 1).Single());
			// The next goes five seconds later (the task's own delay); the rest wait their turn.
			for (int i = 0; i < 50 && saved().Count() == queued.Length; i++)
				Thread.Sleep(100);
			// Within the 5-second wait only the first task has left storage.
			Assert.Equal(queued.Skip(1), saved());
		}
	}

	/// <summary>The push's fetch task through the update queue's own save and recovery.</summary>
	[Collection(SharedStatics.Name)]
	public class MessageQueueTests : Sandbox
	{
		/// <summary>
		/// The queue rebuilds a task from its saved arguments alone; the fetch task had no such
		/// constructor, so it was lost on a restart (and logged an error on every enqueue).
		/// </summary>
		[Fact]
		public void AQueuedMessageFetchIsReplayedAfterARestart()
		{
			// Opens the runtime database at this test's path before anything is enqueued.
			new Mivoza.Runtime.DataLayer.DatabaseHelper(PathOf("Mivoza"), true);
			// The network is offline: the task stays in its queue.
			new TaskQueueGetMessage("M-0001", () => { }).Enqueue();

			// Recovery rebuilds the task from its saved arguments; the count of 1 shows it came
			// back in System_Queue, with one stored record.
			ServerUpdateQueue.RecoverTasks();

			Assert.Equal(1, ServerUpdateQueue.GetQueueCount("System_Queue"));
			Assert.Single(ServerUpdateQueueRepository.Find());
			// Removing the processor keeps the recovered task from running past this test.
			ServerUpdateQueue.RemoveProcessor("System_Queue");
		}
	}
}
