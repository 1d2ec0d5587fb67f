/*
 * Static front for one shared DatabaseLogger: every method passes its arguments straight through,
 * so each call becomes a database row echoed to the console.
 */
using System;

namespace Mivoza.Runtime.Logging
{
	public class Logger
	{
		static DatabaseLogger dbLogger = new DatabaseLogger();
		
		public Logger ()
		{
			
		}
		
		public static void LogInfo(String sInfo)
		{
			dbLogger.LogInfo(sInfo);
		}
		
		public static void LogError(Exception ex)
		{
			dbLogger.LogError(ex);
		}
		
		public static void LogWarn(String sWarn)
		{
			dbLogger.LogWarn(sWarn);
		}
		
		public static void LogError(String sError, Exception ex)
		{
			dbLogger.LogError(sError, ex);
		}
		
		public static void LogError(String sError)
		{
			dbLogger.LogError(sError);
		}
		
		/// <summary>
		/// The message is stored as an ERROR row, not as INFO.
		/// </summary>
		public static void Write(String sMessage)
		{
			dbLogger.LogError(sMessage);
		}
		
		public static void CleanupOldLogs(int olderThanDays)
		{
			dbLogger.CleanupOldLogs(olderThanDays);
		}
		
	}
}
