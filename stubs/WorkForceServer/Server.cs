// Replacement of the dispatch server: a console program serving the seven mobile Hessian services
// on 127.0.0.1 through 002's CHessianWebServer, from the data file beside it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using hessiancsharp.webserver;

namespace WorkForceServer
{
	/// <summary>
	/// Starts one CHessianWebServer subclass per service, each on its own path of one port; all of
	/// them share one Store.
	/// </summary>
	public class Server
	{
		public readonly Store Data;
		public readonly int Port;
		public readonly string Url;
		readonly List<CWebServer> services = new List<CWebServer>();

		Server(Store data, int port)
		{
			Data = data;
			Port = port;
			Url = "http://127.0.0.1:" + port;
		}

		/// <summary>
		/// Loads dataFile (null: ServerData.txt beside this assembly, also when shadow-copied) and
		/// serves it on port (0: a free one).
		/// </summary>
		public static Server Start(int port, string dataFile)
		{
			if (dataFile == null)
				dataFile = Path.Combine(Path.GetDirectoryName(new Uri(typeof(Server).Assembly.CodeBase).LocalPath), "ServerData.txt");
			if (port == 0)
			{
				var probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
			}
			var server = new Server(Store.Load(dataFile), port);
			var all = new Service[] { new TaskService(server.Data), new SecurityService(server.Data), new DriverService(server.Data),
				new CodeTableService(server.Data), new MessageService(server.Data), new GeolocationService(server.Data), new AttributeService(server.Data) };
			foreach (Service s in all)
			{
				s.Start(server.Url + "/" + s.Path + "/");
				server.services.Add(s);
			}
			return server;
		}

		public void Stop()
		{
			foreach (CWebServer s in services)
				s.Stop();
		}

		public static void Main(string[] args)
		{
			if (args.Length < 1 || args.Length > 2)
			{
				Console.WriteLine("usage: mono WorkForceServer.exe PORT [datafile]");
				Environment.Exit(2);
			}
			Server server = Start(int.Parse(args[0]), args.Length > 1 ? args[1] : null);
			Console.WriteLine("WorkForceServer: {0} drivers, {1} jobs, {2} code tables, {3} messages; serving {4}/mobile-*",
				server.Data.Drivers.Count, server.Data.Jobs.Count, server.Data.CodeTables.Count, server.Data.Messages.Count, server.Url);
			Thread.Sleep(Timeout.Infinite);
		}
	}

	/// <summary>
	/// A service: the skeleton of CHessianWebServer dispatches each call to the public methods of
	/// the subclass, which implements the service interface.
	/// </summary>
	public abstract class Service : CHessianWebServer
	{
		protected readonly Store Data;
		internal readonly string Path;

		protected Service(Store data, string path)
		{
			Data = data;
			Path = path;
		}

		/// <summary>Prints and records one line for the call and returns its result.</summary>
		protected T Log<T>(string method, string args, T result, string shown = null)
		{
			if (shown == null)
				shown = result == null ? "null" : result is ICollection c ? c.Count + " entries" : result.ToString();
			string line = string.Format("{0:HH:mm:ss} {1} {2}({3}) -> {4}", DateTime.Now, Path, method, args, shown);
			lock (Data.Calls)
				Data.Calls.Add(line);
			Console.WriteLine(line);
			return result;
		}
	}
}
