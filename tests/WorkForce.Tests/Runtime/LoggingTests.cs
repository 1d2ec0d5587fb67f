/*
 * Checks the runtime logger: every level is written to the log file, errors are also written to
 * the LogEntry table, and CleanupOldLogs removes only database entries older than the given number
 * of days. Before each test the constructor opens the Mivoza database file with true.
 */
using System;
using System.IO;
using System.Linq;
using Mivoza.Runtime.DataAccessLayer;
using Mivoza.Runtime.DataLayer;
using Mivoza.Runtime.Logging;
using Xunit;

namespace WorkForce.Tests.Runtime
{
	[Collection(SharedStatics.Name)]
	public class LoggingTests : Sandbox
	{
		public LoggingTests()
		{
			new DatabaseHelper(PathOf("Mivoza"), true);
		}

		[Fact]
		public void LogWritesEveryLevelToTheFileAndErrorsToTheDatabase()
		{
			// A fresh tag lets the assertions pick this run's lines out of a log file that earlier
			// runs also wrote to.
			string tag = Guid.NewGuid().ToString("N");
			Log.LogInfo("info " + tag);
			Log.LogWarn("warn " + tag);
			Log.LogErrorStr("error " + tag, new InvalidOperationException("boom"));

			string text = File.ReadAllText(Log.GetLogFileName());
			Assert.Matches("INFO:: .* : info " + tag, text);
			Assert.Matches("WARN:: .* : warn " + tag, text);
			// The exception's message follows the error text on the same line, and it starts the
			// stored row's message too.
			Assert.Matches("ERROR:: .* : error " + tag + " boom", text);
			var rows = LogEntryRepository.Find().Where(r => r.LogMessage.Contains(tag)).ToList();
			Assert.Single(rows);
			Assert.Equal("ERROR", rows[0].LogType);
			Assert.StartsWith("error " + tag + " boom", rows[0].LogMessage);
		}

		[Fact]
		public void CleanupPurgesOnlyEntriesOlderThanTheGivenDaysAndKeepsThemAcrossRestarts()
		{
			LogEntryRepository.Save(new LogEntryRecord { LogType = "INFO", LogMessage = "old", Created = DateTime.Now.AddDays(-8) });
			LogEntryRepository.Save(new LogEntryRecord { LogType = "INFO", LogMessage = "recent", Created = DateTime.Now.AddDays(-6) });
			// Reopening with false between the saves and the cleanup shows that the rows outlast a
			// restart.
			new DatabaseHelper(PathOf("Mivoza"), false);

			// With 7 days, the 8-day-old row is purged and the 6-day-old row is kept.
			Logger.CleanupOldLogs(7);

			var left = LogEntryRepository.Find().Where(r => r.LogMessage == "old" || r.LogMessage == "recent").ToList();
			Assert.Equal(new[] { "recent" }, left.Select(r => r.LogMessage));
			Assert.Equal(DateTime.Now.AddDays(-6).Date, left[0].Created.Date);
		}
	}
}
