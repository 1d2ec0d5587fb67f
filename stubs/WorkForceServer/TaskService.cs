// Replacement of the dispatch server's /mobile-tasks service (MobileTaskManagementService): the
// driver's jobs, their stops, items and PODs, changed by what the phone sends.
using System;
using System.Collections.Generic;
using System.Linq;
using au.com.pelreza.mobile.drivermanagement;
using au.com.pelreza.mobile.taskmanagement;
using au.com.pelreza.mobile.taskmanagement.svc;

namespace WorkForceServer
{
	/// <summary>
	/// Holds the driver's jobs in the shared Store and answers the phone's task calls against it;
	/// each method locks that Store for the whole of its read or change and passes its result
	/// through Log before returning it. Every new job, stop, item and POD gets a fresh id from
	/// NextId, and update and remove calls find the existing object by the id that the sent object
	/// carries, then swap it in place after Store.Clean. Status calls write the given strings onto
	/// the job or stop and set start, completion, arrival and departure times from DateTime.Now.
	/// They return false when the id is unknown. Item and POD adds look up the passed id first as a
	/// stop, then as a job whose first stop is used, and return 0 when neither exists.
	/// </summary>
	public class TaskService : Service, MobileTaskManagementService
	{
		public TaskService(Store data) : base(data, "mobile-tasks") { }

		static string Show(Job j)
		{
			return j == null ? "null" : string.Format("{0} #{1} {2}/{3}, {4} stops", j.Identifier, j.MivoZaJobId, j.Status, j.TaskState, j.Locations.Count);
		}

		public List<Job> GetAssigneeJobs(string driverGUID)
		{
			lock (Data)
			{
				List<Job> jobs = Data.Jobs.FindAll(j => Store.IsOpen(j) && j.MyAssignee != null && j.MyAssignee.MyDriver.DriverGUID == driverGUID);
				return Log("GetAssigneeJobs", driverGUID, jobs, "[" + string.Join(", ", jobs.Select(j => j.Identifier)) + "]");
			}
		}

		public List<ItemType> GetItemTypes(string driverGUID)
		{
			lock (Data)
				return Log("GetItemTypes", driverGUID, Data.ItemTypes.ToList());
		}

		public Job GetJob(int id)
		{
			lock (Data)
			{
				Job job = Data.FindJob(id);
				return Log("GetJob", "" + id, job, Show(job));
			}
		}

		public bool UpdateJobStatus(int jobId, string state, string statusStr, string description)
		{
			lock (Data)
			{
				Job job = Data.FindJob(jobId);
				if (job != null)
				{
					job.TaskState = state;
					job.Status = statusStr;
					if (statusStr == "Completed")
						job.ActualCompleteDate = DateTime.Now;
					else if (job.ActualStartDate == DateTime.MinValue && statusStr != "Received" && statusStr != "Accepted")
						job.ActualStartDate = DateTime.Now;
				}
				return Log("UpdateJobStatus", string.Format("job {0}, state {1}, status {2}, \"{3}\"", jobId, state, statusStr, description), job != null);
			}
		}

		public bool UpdateLocationStatus(int jobLocationId, string parentStateName, string locationStateName, string statusStr, string description)
		{
			lock (Data)
			{
				Job job;
				JobLocation stop = Data.FindStop(jobLocationId, out job);
				if (stop != null)
				{
					stop.TaskState = locationStateName;
					stop.status = statusStr;
					if (parentStateName != null)
						job.TaskState = parentStateName;
					if (statusStr != null && statusStr.StartsWith("Arrived"))
						stop.ArriveTime = DateTime.Now;
					if (statusStr != null && statusStr.StartsWith("Departed"))
						stop.DepartTime = DateTime.Now;
				}
				return Log("UpdateLocationStatus", string.Format("stop {0}, job state {1}, stop state {2}, status {3}, \"{4}\"",
					jobLocationId, parentStateName, locationStateName, statusStr, description), stop != null);
			}
		}

		public bool isUnassigned(int jobId)
		{
			lock (Data)
			{
				Job job = Data.FindJob(jobId);
				return Log("isUnassigned", "job " + jobId, job == null || job.TaskState == "Unassigned");
			}
		}

		public bool UpdateJob(Job job)
		{
			lock (Data)
			{
				int i = Data.Jobs.FindIndex(j => j.MivoZaJobId == job.MivoZaJobId);
				if (i >= 0)
				{
					Store.Clean(job);
					Data.Jobs[i] = job;
				}
				return Log("UpdateJob", Show(job), i >= 0);
			}
		}

		public int AddJob(Job job)
		{
			lock (Data)
			{
				Store.Clean(job);
				job.MivoZaJobId = Data.NextId();
				foreach (JobLocation stop in job.Locations)
					NewIds(stop);
				Data.Jobs.Add(job);
				return Log("AddJob", Show(job), job.MivoZaJobId);
			}
		}

		void NewIds(JobLocation stop)
		{
			stop.MivoZaJobID = Data.NextId();
			foreach (JobItem item in stop.Items)
				item.MivozaItemId = Data.NextId();
			foreach (POD pod in stop.Pods)
				pod.MivoZaPodID = Data.NextId();
		}

		public bool RejectJob(int jobId, string reasonCodeGUID)
		{
			lock (Data)
			{
				Job job = Data.FindJob(jobId);
				if (job != null)
				{
					job.Status = "Rejected";
					job.TaskState = "Aborted";
				}
				return Log("RejectJob", string.Format("job {0}, reason {1} ({2})", jobId, reasonCodeGUID, Data.CodeValue(reasonCodeGUID)), job != null);
			}
		}

		public bool UnableToCompleteLocation(int jobId, int jobLocationId, string reasonCodeGUID)
		{
			return UnableToComplete("UnableToCompleteLocation", jobId, jobLocationId, reasonCodeGUID, null);
		}

		public bool UnableToCompleteLocationWithReason(int jobId, int jobLocationId, string reasonCodeGUID, string reason)
		{
			return UnableToComplete("UnableToCompleteLocationWithReason", jobId, jobLocationId, reasonCodeGUID, reason);
		}

		/// <summary>The stop is marked unable and its job is taken off the driver, as the phone deletes it.</summary>
		bool UnableToComplete(string method, int jobId, int jobLocationId, string reasonCodeGUID, string reason)
		{
			lock (Data)
			{
				Job job;
				JobLocation stop = Data.FindStop(jobLocationId, out job);
				if (stop != null)
				{
					stop.status = stop.MyTaskType.Name == "Pickup" ? "Unable to Pickup" : "Unable to Deliver";
					stop.ReasonCodeGUID = reasonCodeGUID;
					if (reason != null)
						stop.Comment = reason;
					job.TaskState = "Aborted";
				}
				return Log(method, string.Format("job {0}, stop {1}, reason {2} ({3}), \"{4}\"", jobId, jobLocationId, reasonCodeGUID, Data.CodeValue(reasonCodeGUID), reason), stop != null);
			}
		}

		public bool AcknowledgeJobDispatch(int id, Assignee assignee)
		{
			lock (Data)
				return Log("AcknowledgeJobDispatch", "job " + id, Data.FindJob(id) != null);
		}

		public bool AcknowledgeJobUnallocation(int id, Assignee assignee)
		{
			lock (Data)
			{
				Job job = Data.FindJob(id);
				if (job != null)
					job.TaskState = "Unassigned";
				return Log("AcknowledgeJobUnallocation", "job " + id + ", " + (assignee == null ? null : assignee.AssigneeName), job != null);
			}
		}

		/// <summary>The phone passes the stop's own id first (TaskQueueUpdateJobLocation); the stop sent names itself.</summary>
		public bool UpdateJobLocation(int jobId, JobLocation jobLocation)
		{
			lock (Data)
			{
				Job job;
				JobLocation stop = Data.FindStop(jobLocation.MivoZaJobID, out job);
				if (stop != null)
				{
					Store.Clean(jobLocation);
					job.Locations[job.Locations.IndexOf(stop)] = jobLocation;
				}
				return Log("UpdateJobLocation", string.Format("{0}, stop {1} {2}", jobId, jobLocation.MivoZaJobID, jobLocation.status), stop != null);
			}
		}

		public bool AddJobLocation(int jobId, JobLocation jobLocation)
		{
			lock (Data)
			{
				Job job = Data.FindJob(jobId);
				if (job != null)
				{
					Store.Clean(jobLocation);
					NewIds(jobLocation);
					job.Locations.Add(jobLocation);
				}
				return Log("AddJobLocation", "job " + jobId + ", " + jobLocation.name, job != null);
			}
		}

		public bool RemoveJobLocation(int jobId, JobLocation jobLocation)
		{
			lock (Data)
			{
				Job job;
				JobLocation stop = Data.FindStop(jobLocation.MivoZaJobID, out job);
				return Log("RemoveJobLocation", "job " + jobId + ", stop " + jobLocation.MivoZaJobID, stop != null && job.Locations.Remove(stop));
			}
		}

		bool ReplaceItem(JobItem item)
		{
			JobLocation stop;
			JobItem old = Data.FindItem(item.MivozaItemId, out stop);
			if (old == null)
				return false;
			Store.Clean(item);
			stop.Items[stop.Items.IndexOf(old)] = item;
			return true;
		}

		static string Show(JobItem i)
		{
			return string.Format("item {0} {1} {2}/{3}", i.MivozaItemId, i.Description, i.ActualQuantity, i.PlannedQuantity);
		}

		public bool UpdateItem(int jobId, JobItem item)
		{
			lock (Data)
				return Log("UpdateItem", jobId + ", " + Show(item), ReplaceItem(item));
		}

		/// <summary>The phone passes the stop's id here (TaskQueueUpdateItems); each item names itself.</summary>
		public bool UpdateItems(int jobId, JobItem[] items)
		{
			lock (Data)
			{
				bool all = true;
				foreach (JobItem item in items)
					all &= ReplaceItem(item);
				return Log("UpdateItems", jobId + ", [" + string.Join("; ", items.Select(Show)) + "]", all);
			}
		}

		/// <summary>A new item goes to the stop with that id, else to the first stop of the job with it.</summary>
		JobLocation StopOf(int id)
		{
			Job job;
			JobLocation stop = Data.FindStop(id, out job);
			job = Data.FindJob(id);
			return stop ?? (job == null ? null : job.Locations.FirstOrDefault());
		}

		int Add(int jobId, JobItem item)
		{
			JobLocation stop = StopOf(jobId);
			if (stop == null)
				return 0;
			Store.Clean(item);
			item.MivozaItemId = Data.NextId();
			stop.Items.Add(item);
			return item.MivozaItemId;
		}

		public int AddItem(int jobId, JobItem item)
		{
			lock (Data)
			{
				int id = Add(jobId, item);
				return Log("AddItem", jobId + ", " + item.Description, id);
			}
		}

		public JobItem[] AddItems(int jobId, JobItem[] items)
		{
			lock (Data)
			{
				foreach (JobItem item in items)
					Add(jobId, item);
				return Log("AddItems", jobId + ", " + items.Length + " items", items, string.Join(", ", items.Select(i => i.MivozaItemId)));
			}
		}

		public bool RemoveItem(int jobId, JobItem item)
		{
			lock (Data)
			{
				JobLocation stop;
				JobItem old = Data.FindItem(item.MivozaItemId, out stop);
				return Log("RemoveItem", jobId + ", item " + item.MivozaItemId, old != null && stop.Items.Remove(old));
			}
		}

		static string Show(POD p)
		{
			return string.Format("{0} POD \"{1}\" {2}, {3} chars", p.PodType == null ? null : p.PodType.Name, p.PodName, p.ImageType, p.Base64Image == null ? 0 : p.Base64Image.Length);
		}

		int Add(int jobId, POD pod)
		{
			JobLocation stop = StopOf(jobId);
			if (stop == null)
				return 0;
			Store.Clean(pod);
			pod.MivoZaPodID = Data.NextId();
			stop.Pods.Add(pod);
			return pod.MivoZaPodID;
		}

		/// <summary>The phone passes the stop's id here (TaskQueueAddPod).</summary>
		public int AddPOD(int jobId, POD pod)
		{
			lock (Data)
			{
				int id = Add(jobId, pod);
				return Log("AddPOD", jobId + ", " + Show(pod), id);
			}
		}

		public POD[] AddPODs(int jobId, POD[] pods)
		{
			lock (Data)
			{
				foreach (POD pod in pods)
					Add(jobId, pod);
				return Log("AddPODs", jobId + ", [" + string.Join("; ", pods.Select(Show)) + "]", pods, string.Join(", ", pods.Select(p => p.MivoZaPodID)));
			}
		}

		public bool UpdatePOD(int jobId, POD pod)
		{
			lock (Data)
			{
				JobLocation stop;
				POD old = Data.FindPod(pod.MivoZaPodID, out stop);
				if (old != null)
				{
					Store.Clean(pod);
					stop.Pods[stop.Pods.IndexOf(old)] = pod;
				}
				return Log("UpdatePOD", jobId + ", " + Show(pod), old != null);
			}
		}

		public bool RemovePOD(int jobId, POD pod)
		{
			lock (Data)
			{
				JobLocation stop;
				POD old = Data.FindPod(pod.MivoZaPodID, out stop);
				return Log("RemovePOD", jobId + ", POD " + pod.MivoZaPodID, old != null && stop.Pods.Remove(old));
			}
		}
	}
}
