/*
 * Saves log messages as rows through LogEntryRepository and echoes each one to the console. Every
 * logging method builds a LogEntryRecord with local DateTime.Now, one of the three type strings
 * and the message text, then saves it. Only LogInfo and LogError(String) catch a failed save; the
 * other logging methods let it reach the caller.
 */
using System;
using Mivoza.Runtime.DataAccessLayer;

namespace Mivoza.Runtime.Logging
{
	public class DatabaseLogger : ILogger
	{
		/// <summary>
		/// These strings are the values stored in each record's LogType.
		/// </summary>
		public static String INFO = "INFO";
		public static String WARNING = "WARN";
		public static String ERROR = "ERROR";
		
		public DatabaseLogger ()
		{
		}
		
		public void LogInfo(String sInfo)
		{
            var logEntryRecord = new LogEntryRecord();
            logEntryRecord.Created = DateTime.Now;
            logEntryRecord.LogType = INFO;
            logEntryRecord.LogMessage = sInfo;
			
	        try
	        {
		        LogEntryRepository.Save(logEntryRecord);
	        }
	        catch(Exception err)
	        {
		        // If the save fails, the error goes to standard error and the message is still
		        // echoed below.
		        Console.Error.Write("Failed to save to LogEntry database " + err.Message);
	        }
	
	        Console.WriteLine(logEntryRecord.LogMessage);
		}
		
		public void LogWarn(String sWarn)
		{
            var logEntryRecord = new LogEntryRecord();
            logEntryRecord.Created = DateTime.Now;
            logEntryRecord.LogType = WARNING;
            logEntryRecord.LogMessage = sWarn;

            // This call has no try, so a failing Save throws to the caller and the console line is
            // skipped.
            LogEntryRepository.Save(logEntryRecord);

            Console.WriteLine(logEntryRecord.LogMessage);			
		}
		
		public void LogError(String sError, Exception ex)
		{
            var logEntryRecord = new LogEntryRecord();
            logEntryRecord.Created = DateTime.Now;
            logEntryRecord.LogType = ERROR;
            // Example: sError 'Sync failed' with ex.Message 'Timeout' gives 'Sync failed ::
            // Timeout', followed by SOURCE, TARGETSITE and STACKTRACE lines.
            logEntryRecord.LogMessage = sError + " :: " + ex.Message + "\r\nSOURCE: " + ex.Source + "\r\nTARGETSITE: " + ex.TargetSite +
            				"\r\nSTACKTRACE: " + ex.StackTrace;

            LogEntryRepository.Save(logEntryRecord);

            Console.WriteLine(logEntryRecord.LogMessage);
		}
		
		public void LogError(Exception ex)
		{
            var logEntryRecord = new LogEntryRecord();
            logEntryRecord.Created = DateTime.Now;
            logEntryRecord.LogType = ERROR;
            logEntryRecord.LogMessage = ex.Message + "\r\nSOURCE: " + ex.Source + "\r\nTARGETSITE: " + ex.TargetSite +
            				"\r\nSTACKTRACE: " + ex.StackTrace;

            LogEntryRepository.Save(logEntryRecord);

            Console.WriteLine(logEntryRecord.LogMessage);
		}
		
		public void LogError(String sError)
		{
            var logEntryRecord = new LogEntryRecord();
            logEntryRecord.Created = DateTime.Now;
            logEntryRecord.LogType = ERROR;
            logEntryRecord.LogMessage = sError;

            // The console output sits inside the try, so when Save fails the message goes once to
            // standard error instead of standard output.
            try
            {
                LogEntryRepository.Save(logEntryRecord);

                Console.WriteLine(logEntryRecord.LogMessage);
            }
            catch(Exception)
            {
                Console.Error.Write(sError);
            }
		}

        public void CleanupOldLogs(int olderThanDays)
        {
			try
			{
				LogEntryRepository.DeleteExpiredLogs(olderThanDays);
			}
			catch(Exception ex)
			{
				// Cleanup failures go to the file log, which also routes them back through Logger
				// into this class's LogError(String).
				Log.LogErrorStr("Failed to clean up database logs", ex);
			}
        }
		
	}
}
