/*
 * Holds queue tasks that fetch jobs from the server over Hessian and reconcile them with the local
 * database. Each Task() returns false at once when offline. When online, it brackets the work
 * between AddNetworkConnection and RemoveNetworkConnection, logs any exception and reports success
 * through its return value and the optional callbacks.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using au.com.pelreza.mobile.taskmanagement;
using Mivoza.Runtime.QueueManagement;
using Mivoza.Runtime.Network;
using Mivoza.Runtime.Logging;

using Mivoza.Runtime.StatefulService;

using WorkForce.DataAccessLayer;
using WorkForce.Services;
using WorkForce.BusinessLayer.Managers;
using au.com.pelreza.mobile.attributemanagement;

namespace WorkForce.BusinessLayer
{
	/// <summary>
	/// Fetches one job by id and adds it locally, removes it locally, or leaves it alone, depending
	/// on its server state.
	/// </summary>
	public class TaskQueueGetJob : ServerUpdateQueue
	{
		private Action done;

		public TaskQueueGetJob (int jobId, Action done)
			: base (jobId)
		{
			this.done = done;
			this.MaxSendAttempts = 5;
			this.QueueName = ServerUpdateQueue.SYSTEM;
			this.RemoveAfterRetries = true;
		}

		protected override bool Task ()
		{
			bool result = false;
			if (NetworkUtility.Instance.IsOnline ())
			{
				try
				{
					NetworkUtility.Instance.AddNetworkConnection ();
					
					Log.LogInfo ("Executing TaskQueueGetJob using queue " + this.QueueName);
					Job serverJob = new HessianTaskWrapper ().GetJob ((int)Args [0]);
					Log.LogInfo ("Executing TaskQueueGetJob - Job " + serverJob.Identifier + " returned from Server");

					// There are three outcomes. If the server job is cancelled, the local copy is
					// deleted when one exists. If no local copy exists, the job is saved. If a
					// local copy exists and the job is not cancelled, the local copy is left
					// unchanged.
					Job localJob = JobManager.GetJobByMivozaID (serverJob.MivoZaJobId);
					// See if the job has been cancelled on the server
					if (serverJob.TaskState == JobStateManagement.GetJobTaskState (JobStateId.Cancelled))
					{
						// See if has been fetched before, then we have to remove it from the local DB
						if (localJob != null)
						{
							JobManager.DeleteJob (localJob);
						}
					}
					// Save jobs fetched for the first time
					else if (localJob == null)
					{
						JobManager.SaveJob (serverJob);
					}

					// result is set before done() runs. If done is null or throws, the exception
					// is logged and the method still returns true.
					result = true;
					Log.LogInfo ("Executing TaskQueueGetJob - Job Saved to DB");
					
					done ();
				}
				catch (Exception ex)
				{
					Log.LogErrorStr ("Error for TaskQueueGetJob", ex);
				}
				finally
				{
					// finally always releases the connection counted by AddNetworkConnection, even
					// when the fetch throws.
					NetworkUtility.Instance.RemoveNetworkConnection ();
				}
			}
			return result;
		}

	}

	/// <summary>
	/// Fetches every job assigned to the GUID held in Args[0], then filters, saves and acknowledges
	/// them.
	/// </summary>
	public class TaskQueueGetDriverJobs : ServerUpdateQueue
	{
		private Action done;
		private Action failed;
		/// <summary>
		/// Makes sure failed fires at most once for this instance, even if Task() runs again and
		/// fails again.
		/// </summary>
		private bool notifiedFailure;

		public TaskQueueGetDriverJobs (string driverGUID, Action done, Action failed)
			: base (driverGUID)
		{
			this.done = done;
			this.failed = failed;
			this.MaxSendAttempts = 5;
			this.RemoveAfterRetries = true;
			this.QueueName = ServerUpdateQueue.SYSTEM;
		}

		public TaskQueueGetDriverJobs (string driverGUID)
			: base (driverGUID)
		{
			this.done = null;
			this.failed = null;
			this.MaxSendAttempts = 5;
			this.RemoveAfterRetries = true;
			this.QueueName = ServerUpdateQueue.SYSTEM;
		}

		protected override bool Task ()
		{
			bool result = false;
			if (NetworkUtility.Instance.IsOnline ())
			{
				try
				{
					NetworkUtility.Instance.AddNetworkConnection ();

					Log.LogInfo ("Executing TaskQueueGetDriverJobs using Server Invoke Queue");
					// The HTTP timeout is raised for this call only, because the request returns
					// the whole job list.
					int extendedHttpTimeout = 1200000;
					HessianTaskWrapper webrequester = new HessianTaskWrapper(extendedHttpTimeout);
					List<Job> jobList = webrequester.GetAssigneeJobs (Args [0] as string);
					Log.LogInfo ("TaskQueueGetDriverJobs:: Jobs returned from server");

					// Acknowledgement comes after the save, so jobs are only acknowledged once
					// they are stored. A null or empty list skips all three steps but still counts
					// as success and calls done.
					if (jobList != null && jobList.Count > 0)
					{
						jobList = JobManager.FilterJobsFromServer (jobList, false);
						JobManager.SaveServerJobs (jobList);
						JobManager.AcknowledgeJobDispatch (jobList);
					}
					Log.LogInfo ("TaskQueueGetDriverJobs:: Jobs saved to DB");

					
					result = true;
					if (done != null)
					{
						done ();
					}
				}
				catch (Exception ex)
				{
					Log.LogErrorStr ("Error for TaskQueueGetDriverJobs", ex);
					if (failed != null && !notifiedFailure)
					{
						notifiedFailure = true;
						failed ();
					}
				}
				finally
				{
					NetworkUtility.Instance.RemoveNetworkConnection ();
				}
			}
			return result;
		}
	}
}
