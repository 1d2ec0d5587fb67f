// Plain stand-in for the Xamarin Insights crash-report service, which no registry serves.
// It sends nothing anywhere: it keeps its state and counts what would have been reported.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Content;

namespace Xamarin
{
	public static class Insights
	{
		[Flags]
		public enum CollectionTypes { None = 0 }

		public static event EventHandler<bool> HasPendingCrashReport;
		public static bool IsInitialized { get; private set; }
		public static bool ForceDataTransmission { get; set; }
		public static CollectionTypes DisableCollectionTypes { get; set; }
		public static readonly List<Exception> Reports = new List<Exception>();

		public static void Initialize(string apiKey, Context context)
		{
			IsInitialized = true;
			HasPendingCrashReport?.Invoke(null, false);
		}

		public static void Identify(string uid, IDictionary<string, string> table) { }

		public static void Report(Exception exception) { lock (Reports) Reports.Add(exception); }

		public static void Report(Exception exception, string key, string value) { Report(exception); }

		public static Task PurgePendingCrashReports() { return Task.FromResult(0); }
	}
}
