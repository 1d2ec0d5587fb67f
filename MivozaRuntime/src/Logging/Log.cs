/*
 * Appends timestamped lines to a text file in the documents folder and rotates it into an Old_
 * copy once it reaches 100000 bytes. Errors also go to the database logger and, once it is set up,
 * to Xamarin Insights. An Initialise overload must run first because it fixes the file name once
 * for the process. Every logging call goes through GetLogFileName, which throws while that name is
 * empty. All writes pass through Write, which holds a process-local mutex so that concurrent
 * callers cannot interleave lines or race the rotation.
 */
using System;
using System.IO;
using System.Threading;
using System.Reflection;
using System.Diagnostics;
using System.Linq;

using Android.Content;
using Xamarin;

namespace Mivoza.Runtime.Logging
{
	public static class Log
	{
		/// <summary>
		/// The mutex is unnamed, so it serialises writers only inside this process; Write holds it
		/// across the append, the size check and the rotation.
		/// </summary>
		private static Mutex mutex = new Mutex();
		/// <summary>
		/// Stays empty until the first Initialise call; later calls return early and keep the first
		/// value.
		/// </summary>
		private static string fileName;
		private static readonly string OLD_LOG_PREFIX = "Old_";
		
		/// <summary>
		/// Write puts the enum names, not the numbers, into each line; no method here writes DEBUG.
		/// </summary>
		private enum Severity : int
		{
            DEBUG = 0,
            INFO = 1,
            WARN = 2,
            ERROR = 3,
		}
		
		public static void Initialise()
		{
			Log.Initialise(null, null, null);
		}
		
		public static void Initialise(Context context, string insightsApiKey, string deviceId)
		{
			if (!String.IsNullOrEmpty(Log.fileName))
				return;

            // work out the filename - exe name unless it's the runtime
    		Assembly mivozaRuntimeAssembly = Assembly.GetExecutingAssembly();

    		StackTrace st = new StackTrace();
    		// Takes the nearest frame outside this assembly; for example, a call from an assembly
    		// named Shop gives a log named Shop.log. First throws InvalidOperationException if no
    		// such frame exists.
    		StackFrame caller = st.GetFrames().First(s => s.GetMethod().Module.Assembly != mivozaRuntimeAssembly);
    		Log.fileName = caller.GetMethod().Module.Assembly.GetName().Name;

			InitialiseInsights(context, insightsApiKey, deviceId);  
		}

		public static void Initialise(Context context, string insightsApiKey, string deviceId, string fileName)
		{
			if (!String.IsNullOrEmpty(Log.fileName))
				return;

            // Check if the file name was provided - if not just throwe a general error
    		if (String.IsNullOrEmpty(fileName))
    			throw new System.ArgumentException("fileName cannot be empty");
    		
    		Log.fileName = fileName;

			InitialiseInsights(context, insightsApiKey, deviceId);  
		}
		
		static void InitialiseInsights(Context context, string insightsApiKey, string deviceId)
		{
			if (!String.IsNullOrEmpty(insightsApiKey) && context != null)
			{			
				// When the pending crash happened at startup, the handler purges the pending
				// reports and blocks until the purge task ends.
				Insights.HasPendingCrashReport += (sender, isStartupCrash) =>
				{
					if (isStartupCrash)
					{
	                        Insights.PurgePendingCrashReports().Wait ();
	                  }
				};
				Insights.Initialize(insightsApiKey, context);
				
				Insights.ForceDataTransmission = true;
				
				// None means no collection type is disabled; the device id, when one is given,
				// identifies this user.
				Insights.DisableCollectionTypes = Insights.CollectionTypes.None;
				if (!String.IsNullOrEmpty(deviceId))
					Insights.Identify(deviceId, null);
			}
		}
		
		public static string GetLogFileName()
		{
			// Logging methods call this outside any try, so logging before Initialise throws
			// InvalidOperationException to the caller.
			if (String.IsNullOrEmpty(Log.fileName))
				throw new System.InvalidOperationException("Log not initialised");
			
			string sLogFile = String.Empty;
			FileStream fs = null;
			
			try
			{
				string sFolder = System.Environment.GetFolderPath (Environment.SpecialFolder.MyDocuments);
				sLogFile = sFolder + "/" + Log.fileName + ".log";
	
				// A missing file is created empty and its handle is closed at once. Failures are
				// only printed: the path is still returned, or an empty string if the folder
				// lookup failed.
				if (!File.Exists(sLogFile))
				{
					fs = File.Create(sLogFile);
				}
			}
			catch(Exception ex)
			{
				Console.WriteLine("GetLogFile: " + ex.Message);
			}
			finally
			{
				if (fs != null)
					fs.Close();
			}
			
			return sLogFile;
		}

		public static string GetOldLogFileName()
		{
			if (String.IsNullOrEmpty(Log.fileName))
				throw new System.InvalidOperationException("Log not initialised");
			
			string sLogFile = String.Empty;
			FileStream fs = null;
			
			try
			{
				string sFolder = System.Environment.GetFolderPath (Environment.SpecialFolder.MyDocuments);
				sLogFile = sFolder + "/" + OLD_LOG_PREFIX + Log.fileName + ".log";
	
				// Unlike GetLogFileName, this never creates the file; when there is no old log it
				// returns an empty string.
				if (!File.Exists(sLogFile))
				{
					return String.Empty;
				}
			}
			catch(Exception ex)
			{
				Console.WriteLine("GetLogFile: " + ex.Message);
			}
			finally
			{
				if (fs != null)
					fs.Close();
			}
			
			return sLogFile;
		}
		
		public static bool OldLogExists()
		{
			try
			{
				string sOldLogFile = GetOldLogFileName();
				
				// File.Exists on the empty string returns false, and an uninitialised Log lands in
				// the catch, so both cases give false.
				return File.Exists(sOldLogFile);
			}
			catch(Exception ex)
			{
				Console.WriteLine(ex.Message);
			}
			
			return false;
		}
		
		public static string GetOldLogFileText()
		{
			string sText = String.Empty;
			StreamReader oStreamReader = null;
			
			try
			{
				// With no old log, the empty path makes the StreamReader constructor throw; the
				// catch turns that into an empty result, and it does the same for an uninitialised
				// Log.
				oStreamReader = new StreamReader(GetOldLogFileName ());
				sText = oStreamReader.ReadToEnd ();
			}
			catch(Exception ex)
			{
				Console.WriteLine("GetOldLogFileText: " + ex.Message);
			}
			finally
			{
				if (oStreamReader != null)
				{
					oStreamReader.Close();
					oStreamReader.Dispose();
				}
			}
			
			return sText;
		}

		public static string GetLogFileText()
		{
			string sText = String.Empty;
			StreamReader oStreamReader = null;
			
			try
			{
				// GetLogFileName creates a missing file, so this returns an empty string instead
				// of failing.
				oStreamReader = new StreamReader(GetLogFileName ());
				sText = oStreamReader.ReadToEnd ();
			}
			catch(Exception ex)
			{
				Console.WriteLine("GetLogFileText: " + ex.Message);
			}
			finally
			{
				if (oStreamReader != null)
				{
					oStreamReader.Close();
					oStreamReader.Dispose();
				}
			}
			
			return sText;
		}
		
		public static void DeleteLogFile()
		{

            try
            {
                // Takes no mutex itself; during rotation, Write already holds it.
                string sLogFile = GetLogFileName();

                if (File.Exists(sLogFile))
                    File.Delete(sLogFile);
            }
            catch(Exception ex)
            {
                Console.WriteLine("DeleteLogFile: " + ex.Message);
            }
		}
		
		/// <summary>
		/// Debug messages are dropped because the body is empty.
		/// </summary>
		public static void LogDebug(String sDebug)
		{
		}
		
		public static void LogInfo(String sInfo)
		{
			Write(GetLogFileName(), Severity.INFO, sInfo);
		}
		
		public static void LogErrorStr(String sErr, Exception ex)
		{
			// Writes to the file and, through the private overload, to the database. Insights gets
			// the exception, with the text under the key 'sError', only once it has been
			// initialised.
			LogError(GetLogFileName(), sErr, ex);
			
			if (Insights.IsInitialized)
				Insights.Report(ex, "sError", sErr);
		}

		public static void LogError(Exception ex)
		{
			LogError(GetLogFileName(), ex);
			
			if (Insights.IsInitialized)
				Insights.Report(ex);
		}

		public static void LogWarn(String sWarn)
		{
			Write(GetLogFileName(), Severity.WARN, sWarn);
		}
		
		public static void LogWarn(String sWarn, Exception ex)
		{
			String sMessage = sWarn + String.Empty + ex.Message + "\r\nSOURCE: " + ex.Source + "\r\nTARGETSITE: " + ex.TargetSite +
				"\r\nSTACKTRACE: " + ex.StackTrace;
			
			Write (GetLogFileName(), Severity.WARN, sMessage);
		}

		private static void LogError(String logFile, String sErr, Exception ex)
		{
			String sMessage = sErr + " " + ex.Message + "\r\nSOURCE: " + ex.Source + "\r\nTARGETSITE: " + ex.TargetSite +
				"\r\nSTACKTRACE: " + ex.StackTrace;
			
			Write(logFile, Severity.ERROR, sMessage);
            // The same text is also stored as an ERROR row through Logger, whose DatabaseLogger
            // echoes it, so it appears on the console twice.
            Logger.LogError(sMessage);
		}
		
		private static void LogError(String logFile, Exception ex)
		{
			String sMessage = ex.Message + "\r\nSOURCE: " + ex.Source + "\r\nTARGETSITE: " + ex.TargetSite +
				"\r\nSTACKTRACE: " + ex.StackTrace;
			
			Write(logFile, Severity.ERROR, sMessage);
            Logger.LogError(sMessage);
		}		
		
		public static void LogError(String sError)
		{
			// Unlike the exception overloads, this skips the database. Insights receives a new
			// Exception that was never thrown, so it has no stack trace.
			Write(GetLogFileName(), Severity.ERROR, sError);
			
			if (Insights.IsInitialized)
				Insights.Report(new Exception(), "sError", sError);
		}
		
		private static void Write(String logFile, Severity severity, String sMessage)
		{
			// The mutex is taken before the try and released in finally, so an exception in the
			// file work cannot leave later writers blocked.
			mutex.WaitOne ();
			StreamWriter oStreamWriter = null;

			try
			{
				if (!File.Exists (logFile))
				{
					FileStream fs = File.Create(logFile);
					fs.Close();
				}
				
				oStreamWriter = File.AppendText (logFile);
				// Example: a warning 'Low disk' becomes the line 'WARN:: <local time> : Low disk'.
				oStreamWriter.WriteLine (severity + ":: " + System.DateTime.Now.ToString () + " : " + sMessage);
				// Flushed so the size check and the copy below include this message.
				oStreamWriter.Flush ();

				// See how long the log file is				
				FileInfo fileInfo = new FileInfo(logFile);
				
				// After 100K worth of data, reset the file
				if (fileInfo.Length >= 100000)
				{
					// Example: /docs/App.log is copied to /docs/Old_App.log, overwriting any
					// earlier old log, so only one previous file is kept.
					string oldLogName = OLD_LOG_PREFIX + Path.GetFileName(logFile);
					oldLogName = Path.Combine (Path.GetDirectoryName(logFile), oldLogName);
					
					File.Copy(logFile, oldLogName, true);
					
					// The writer is closed before the delete so no handle stays open on the file;
					// the second Close in finally has no further effect.
					oStreamWriter.Close ();
          
					// Deletes the path from GetLogFileName, which is logFile for every caller
					// here; the next Write recreates the file empty.
					DeleteLogFile();        
				}
				
				Console.WriteLine(sMessage);
			}
			catch(Exception ex)
			{
				Console.WriteLine(ex.Message);
			}
			finally
			{
				if (oStreamWriter != null)
					oStreamWriter.Close();
				mutex.ReleaseMutex ();
			}
		}
	}
}
