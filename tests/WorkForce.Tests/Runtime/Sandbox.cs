using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Mivoza.Runtime.Logging;
using Xunit;

namespace WorkForce.Tests.Runtime
{
	/// <summary>
	/// The runtime and data tests share process-wide statics (Log, UnitOfWork, RuntimeUnitOfWork,
	/// NetworkUtility, the queue processors), so they run one at a time.
	/// </summary>
	[CollectionDefinition(Name, DisableParallelization = true)]
	public class SharedStatics
	{
		public const string Name = "Shared runtime statics";
	}

	/// <summary>
	/// A temp folder per test. Mono reads HOME once when it starts, so the databases are given
	/// absolute paths (DatabaseHelper combines them with the Personal folder, which keeps an
	/// absolute path as is) and the log file, which Log puts in the home folder, is named by a
	/// path that leads from there into one temp folder kept for test runs.
	/// </summary>
	public abstract class Sandbox : IDisposable
	{
		static readonly object logLock = new object();
		public static readonly string LogFolder = Path.Combine(Path.GetTempPath(), "workforce-tests-log");
		protected readonly string Folder = Path.Combine(Path.GetTempPath(), "workforce-tests-" + Guid.NewGuid().ToString("N"));

		protected Sandbox()
		{
			Directory.CreateDirectory(Folder);
			lock (logLock) {
				Directory.CreateDirectory(LogFolder);
				string home = Environment.GetFolderPath(Environment.SpecialFolder.Personal).Trim('/');
				string up = home.Length == 0 ? "" : string.Concat(System.Linq.Enumerable.Repeat("../", home.Split('/').Length));
				Log.Initialise(null, null, null, up + LogFolder.TrimStart('/') + "/WorkForce.Tests");
			}
		}

		protected string PathOf(string name) { return Path.Combine(Folder, name); }

		/// <summary>A listening port on 127.0.0.1 standing in for the server host.</summary>
		protected static TcpListener Listen()
		{
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			return listener;
		}

		protected static Uri UriOf(TcpListener listener)
		{
			return new Uri("http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/");
		}

		public virtual void Dispose()
		{
			try { Directory.Delete(Folder, true); } catch (IOException) { }
		}
	}
}
