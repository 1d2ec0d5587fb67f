/*
 * Exercises ServerUpdateQueue and QueueProcessor. FlakyTask counts its attempts in the static
 * calls map under its queue name and fails a set number of times, so the tests can watch a saved
 * task being retried, dropped after MaxSendAttempts, replayed by RecoverTasks once the server
 * answers, and kept on one queue when enqueued concurrently. Recorder covers restarting the bare
 * processor and its handling of thrown exceptions. Each test gets a fresh queue name and listener,
 * and Dispose removes the processor and stops the listener.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using Android.App;
using Mivoza.Runtime.DataAccessLayer;
using Mivoza.Runtime.DataLayer;
using Mivoza.Runtime.Network;
using Mivoza.Runtime.QueueManagement;
using Xunit;

namespace WorkForce.Tests.Runtime
{
	[Collection(SharedStatics.Name)]
	public class ServerUpdateQueueTests : Sandbox
	{
		/// <summary>
		/// Static so the nested FlakyTask can reach it, and each test's unique queue name keeps the
		/// counts apart.
		/// </summary>
		static readonly ConcurrentDictionary<string, int> calls = new ConcurrentDictionary<string, int>();
		readonly TcpListener server = Listen();
		readonly string queue = "queue-" + Guid.NewGuid().ToString("N");

		/// <summary>Fails the given number of times, then succeeds.</summary>
		public class FlakyTask : ServerUpdateQueue
		{
			public FlakyTask(string queueName, int failures, int maxSendAttempts, bool removeAfterRetries)
				: base(queueName, failures, maxSendAttempts, removeAfterRetries)
			{
				QueueName = queueName;
				MaxSendAttempts = maxSendAttempts;
				RemoveAfterRetries = removeAfterRetries;
			}

			protected override bool Task()
			{
				// Counts this attempt and succeeds only once the count exceeds Args[1] read as an
				// int: with 1, the first call fails and the second succeeds, which gives the 2
				// calls the first test expects.
				return calls.AddOrUpdate(QueueName, 1, (key, n) => n + 1) > (int)Args[1];
			}
		}

		public ServerUpdateQueueTests()
		{
			new DatabaseHelper(PathOf("Mivoza"), true);
			NetworkUtility.Instance.Initialise(new Application(), UriOf(server));
		}

		bool Saved() { return ServerUpdateQueueRepository.Find().Any(r => r.QueueName == queue); }

		/// <summary>
		/// Polls every 100 ms for up to 15 s, then returns the condition's final value.
		/// </summary>
		static bool Eventually(Func<bool> condition)
		{
			var clock = Stopwatch.StartNew();
			while (!condition() && clock.ElapsedMilliseconds < 15000)
				Thread.Sleep(100);
			return condition();
		}

		[Fact]
		public void TaskIsSavedRetriedWhileItFailsAndRemovedOnceItSucceeds()
		{
			new FlakyTask(queue, 1, -1, false).Enqueue();
			// The task is already stored right after Enqueue returns.
			Assert.True(Saved());

			Assert.True(Eventually(() => !Saved()));
			Assert.Equal(2, calls[queue]);
			Assert.Equal(0, ServerUpdateQueue.GetQueueCount(queue));
		}

		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void TaskLeavesTheQueueAfterMaxSendAttemptsAndItsRecordOnlyWhenAsked(bool removeAfterRetries)
		{
			// Five failures against two attempts: the task leaves the queue after its second call,
			// and its stored record stays unless removeAfterRetries is true.
			new FlakyTask(queue, 5, 2, removeAfterRetries).Enqueue();

			Assert.True(Eventually(() => ServerUpdateQueue.GetQueueCount(queue) == 0));
			Assert.Equal(2, calls[queue]);
			Assert.Equal(!removeAfterRetries, Saved());
		}

		[Fact]
		public void RecoverTasksReplaysSavedTasksOnceTheServerAnswers()
		{
			// With the listener stopped, the test expects no attempt to run; the task stays stored
			// until recovery.
			server.Stop();
			new FlakyTask(queue, 0, -1, false).Enqueue();
			Thread.Sleep(500);

			// RecoverTasks puts the stored task back on the queue, giving a count of 1, still
			// without calling it.
			ServerUpdateQueue.RecoverTasks();
			Assert.Equal(1, ServerUpdateQueue.GetQueueCount(queue));
			Assert.False(calls.ContainsKey(queue));

			var again = Listen();
			// Pointing NetworkUtility at a new listener lets the replayed task run once and leave
			// the store.
			NetworkUtility.Instance.Initialise(new Application(), UriOf(again));
			Assert.True(Eventually(() => !Saved()));
			Assert.Equal(1, calls[queue]);
			again.Stop();
		}

		[Fact]
		public void TasksEnqueuedAtOnceOnANewQueueNameAllGoToOneProcessor()
		{
			server.Stop();
			// The barrier releases all sixteen threads together so their Enqueue calls race on the
			// same new queue name, and with the server stopped none are sent, so one queue must
			// hold all sixteen.
			var start = new Barrier(16);
			var threads = Enumerable.Range(0, 16).Select(i => new Thread(() => {
				start.SignalAndWait();
				new FlakyTask(queue, 0, -1, false).Enqueue();
			})).ToList();
			threads.ForEach(t => t.Start());
			threads.ForEach(t => t.Join());
			Assert.Equal(16, ServerUpdateQueue.GetQueueCount(queue));
		}

		/// <summary>Records each entry and takes it off the queue; an entry starting "bad" throws first.</summary>
		public class Recorder : QueueProcessor<string>
		{
			public readonly BlockingCollection<string> Seen = new BlockingCollection<string>();

			public Recorder() : base(new ConcurrentQueue<string>()) { }

			public override void Process(string entry)
			{
				Seen.Add(entry);
				if (entry.StartsWith("bad"))
					throw new InvalidOperationException(entry);
				// A throwing entry never reaches this dequeue, so the processor itself must move
				// past it for the next entry to be seen.
				queue.TryDequeue(out entry);
			}

			public string Next()
			{
				string entry;
				// Waits up to 5 s for the next processed entry, and returns null if none came.
				return Seen.TryTake(out entry, 5000) ? entry : null;
			}
		}

		[Fact]
		public void ProcessorRunsEntriesAgainWhenStartedAfterAPauseOrAStop()
		{
			var processor = new Recorder();
			processor.StartProcessing();
			foreach (Action halt in new Action[] { processor.PauseProcessing, processor.StopProcessing })
			{
				halt();
				// Lets the old loop leave before the restart.
				Thread.Sleep(200);
				processor.StartProcessing();
				// The entry is the halting method's name, so each pass checks that its own restart
				// processes new work.
				processor.EnqueueAndSignal(halt.Method.Name);
				Assert.Equal(halt.Method.Name, processor.Next());
			}
			processor.StopProcessing();
		}

		[Fact]
		public void AnEntryWhoseProcessThrowsIsLoggedAndTheQueueMovesOn()
		{
			var processor = new Recorder();
			processor.StartProcessing();
			processor.EnqueueAndSignal("bad entry");
			processor.EnqueueAndSignal("good entry");
			Assert.Equal("bad entry", processor.Next());
			Assert.Equal("good entry", processor.Next());

			// Run at once on a pool thread, a failing entry is logged too.
			string tag = "bad " + Guid.NewGuid().ToString("N");
			// ProcessImmediately runs the entry outside the loop, and its exception must still
			// reach the LogEntry table.
			processor.ProcessImmediately(tag);
			Assert.True(Eventually(() => LogEntryRepository.Find().Any(r => r.LogMessage.Contains(tag))));
			processor.StopProcessing();
		}

		public override void Dispose()
		{
			// Drops this test's processor so that it does not stay registered after the test.
			ServerUpdateQueue.RemoveProcessor(queue);
			server.Stop();
			base.Dispose();
		}
	}
}
