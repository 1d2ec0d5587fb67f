using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Android.App;
using Android.Preferences;
using Mivoza.Runtime.Logging;
using Mivoza.Runtime.Network;
using Xunit;

// Device starts re-point the Hessian wrappers' static settings: no two collections at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace System.Runtime.CompilerServices
{
	[AttributeUsage(AttributeTargets.Method)]
	sealed class ModuleInitializerAttribute : Attribute { }
}

namespace WorkForce.Tests.Runtime
{
	/// <summary>
	/// These tests share statics (Log, UnitOfWork, RuntimeUnitOfWork, NetworkUtility, queue
	/// processors, ForcedConnected): one test at a time.
	/// </summary>
	[CollectionDefinition(Name, DisableParallelization = true)]
	public class SharedStatics
	{
		public const string Name = "Shared runtime statics";
	}

	/// <summary>
	/// A temp folder per test; databases get absolute paths (Mono reads HOME only once).
	/// </summary>
	public abstract class Sandbox : IDisposable
	{
		/// <summary>Nothing answers: queued tasks stay offline.</summary>
		public static readonly Uri Offline = new Uri("http://127.0.0.1:1/");
		static readonly string RunFolder = Path.Combine(Path.GetTempPath(), "workforce-tests-" + Guid.NewGuid().ToString("N"));
		protected readonly string Folder = Path.Combine(RunFolder, Guid.NewGuid().ToString("N"));

		/// <summary>
		/// Once, before any test: settings store and log file (named from home) go to this run's
		/// folder, NetworkUtility to Offline; each queue processor holds a pool thread.
		/// </summary>
		[System.Runtime.CompilerServices.ModuleInitializer]
		internal static void SetUpStatics()
		{
			PreferenceManager.Folder = Path.Combine(RunFolder, "prefs");
			string home = Environment.GetFolderPath(Environment.SpecialFolder.Personal).Trim('/');
			string up = string.Concat(System.Linq.Enumerable.Repeat("../", home.Split('/').Length));
			Directory.CreateDirectory(RunFolder);
			Log.Initialise(null, null, null, up + RunFolder.TrimStart('/') + "/WorkForce.Tests");
			NetworkUtility.Instance.Initialise(new Application(), Offline);
			Configuration.Settings.Server = "http://127.0.0.1:1";
			ThreadPool.SetMinThreads(32, 32);
			EventHandler remove = (sender, e) => { try { Directory.Delete(RunFolder, true); } catch (IOException) { } };
			AppDomain.CurrentDomain.DomainUnload += remove;
			AppDomain.CurrentDomain.ProcessExit += remove;
		}

		protected Sandbox()
		{
			Directory.CreateDirectory(Folder);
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
			NetworkUtility.Instance.Initialise(new Application(), Offline);
			try { Directory.Delete(Folder, true); } catch (IOException) { }
		}
	}

	/// <summary>A fresh WorkForce database in the temp folder.</summary>
	public abstract class DataSandbox : Sandbox
	{
		protected readonly string DatabasePath;

		protected DataSandbox()
		{
			DatabasePath = PathOf("WorkForceAndroid");
			new WorkForce.DataLayer.DatabaseHelper(DatabasePath, true);
		}
	}
}
