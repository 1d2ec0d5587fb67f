using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using au.com.pelreza.mobile.geolocationmanagement;
using au.com.pelreza.mobile.messagemanagement;
using au.com.pelreza.mobile.taskmanagement;
using hessiancsharp.webserver;

namespace WorkForce.Tests.Hessian
{
	/// <summary>
	/// A dispatch server built on 002's CHessianWebServer: its public methods answer the calls the
	/// wrappers make (the skeleton finds them by name), on 127.0.0.1 at a free port.
	/// </summary>
	public class DispatchServer : CHessianWebServer, IDisposable
	{
		public readonly string Url;
		public Job StoredJob;
		public MobileWebPositionCollection StoredPositions;
		public string Authorization;
		readonly Barrier together = new Barrier(2);

		public DispatchServer()
		{
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			Url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			Start(Url + "/");
		}

		public void Dispose()
		{
			Stop();
		}

		// MobileTaskManagementService, as the dispatch server answers it

		/// <summary>Waits for a second caller, then answers the Authorization of its own request.</summary>
		public string WhoCalls()
		{
			together.SignalAndWait(5000);
			return Context.Request.Headers["Authorization"];
		}

		public bool UpdateJob(Job job)
		{
			Authorization = Context.Request.Headers["Authorization"];
			StoredJob = job;
			return true;
		}

		public Job GetJob(int id)
		{
			return StoredJob != null && StoredJob.MivoZaJobId == id ? StoredJob : null;
		}

		/// <summary>Answers a long where the wrapper expects an int.</summary>
		public long AddJob(Job job)
		{
			return 100L + job.Locations.Count;
		}

		public JobItem[] AddItems(int jobId, JobItem[] items)
		{
			foreach (JobItem item in items)
				item.MivozaItemId = jobId * 10 + item.PlannedQuantity;
			return items;
		}

		public bool UpdateJobStatus(int jobId, string state, string statusStr, string description)
		{
			throw new InvalidOperationException("Job " + jobId + " is locked");
		}

		public object RejectJob(int jobId, string reasonCodeGUID)
		{
			return null;
		}

		public object AddPOD(int jobId, POD pod)
		{
			return null;
		}

		/// <summary>An item cannot be read as a Stream, so this call fails before it is invoked.</summary>
		public bool RemoveItem(int jobId, Stream item)
		{
			return true;
		}

		public List<ItemType> GetItemTypes(string driverGUID)
		{
			Thread.Sleep(3000);
			return new List<ItemType>();
		}

		// MessageManagementService and GeolocationManagementService

		public List<Message> GetMessages(string[] guids, string driverGUID)
		{
			return guids.Select(g => new Message("For " + driverGUID, null, g)).ToList();
		}

		public bool ReportGeoPositions(string driverGUID, string deviceIPAddress, MobileWebPositionCollection webPositions)
		{
			StoredPositions = webPositions;
			return webPositions.Positions.Length == 2;
		}
	}
}
