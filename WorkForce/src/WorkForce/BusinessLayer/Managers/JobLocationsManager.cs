/*
 * Reads and writes job locations through JobLocationRepository and enqueues server updates for
 * location status, items, PODs and the location itself. The lookup helpers scan a location's PODs,
 * or its task type's POD types, for the entries named "Signature" or "Photo".
 */
using System.Collections.Generic;
using System.Linq;

using au.com.pelreza.mobile.attributemanagement;
using au.com.pelreza.mobile.taskmanagement;

using WorkForce.BusinessLayer;
using WorkForce.DataAccessLayer;

using Mivoza.Runtime.Logging;
using Mivoza.Runtime.Network;

namespace WorkForce.BusinessLayer.Managers
{
	public class JobLocationsManager
	{
		static JobLocationsManager ()
		{
		}

		public JobLocationsManager ()
		{
		}

		/// <summary>
		/// The location is saved locally before the server update is enqueued. The queued task is
		/// given both Mivoza ids, both task states, the location's current status and the
		/// description.
		/// </summary>
		public static void UpdateJobLocationStatus (Job job, JobLocation jobLocation, string parentTaskState, string locationTaskState, string description)
		{
			JobLocationRepository.Save (jobLocation);
			new TaskQueueUpdateLocationStatus (job.MivoZaJobId, jobLocation.MivoZaJobID,  parentTaskState, locationTaskState, jobLocation.status, description).Enqueue ();
		}

		public static void UpdateJobLocationItemsToServer (Job job, JobLocation jobLocation)
		{
			// ToArray copies the current Items list into an array when the task is built, so later
			// additions to the list are not part of this update.
			new TaskQueueUpdateItems (job.MivoZaJobId, jobLocation.MivoZaJobID, jobLocation.Items.ToArray()).Enqueue ();
		}

		public static JobLocation GetJobLocation(int id)
		{
			return JobLocationRepository.GetJobLocation(id);
		}

		public static void SaveJobLocation(JobLocation jobLocation)
		{
			JobLocationRepository.Save (jobLocation);
		}

		public static void DeleteJobLocation(JobLocation jobLocation)
		{
			JobLocationRepository.Delete (jobLocation);
		}

		public static JobLocation GetJobLocationByMivozaID(int MivozaID)
		{
			return JobLocationRepository.GetJobLocationByMivozaID (MivozaID);
		}

		public static void SendPODToServer (int jobMivozaId, int jobLocationMivozaId, POD pod)
		{
			new TaskQueueAddPod (jobMivozaId, jobLocationMivozaId, pod).Enqueue ();
		}

		public static void SendJobLocationToServer (JobLocation jobLocation)
		{
			new TaskQueueUpdateJobLocation (jobLocation).Enqueue ();
		}

		/// <summary>
		/// Returns the first POD whose PodType name is exactly "Signature" (case-sensitive), or
		/// null if there is none. PODs without a PodType are skipped.
		/// </summary>
		public static POD GetSignaturePod (JobLocation location)
		{
			List<POD> pods = location.Pods;
			foreach (POD pod in pods)
			{
				if (pod.PodType != null && pod.PodType.Name == "Signature")
				{
					return pod;
				}
			}

			return null;
		}

		/// <summary>
		/// Searches the location's task type rather than its PODs, so it finds the expected
		/// signature POD type even before any signature POD exists.
		/// </summary>
		public static PodType GetSignaturePODType (JobLocation location)
		{
			List<PodType> podTypes = location.MyTaskType.PodTypes;
			foreach (PodType podType in podTypes)
			{
				if (podType.Name == "Signature")
				{
					return podType;
				}
			}

			return null;
		}

		public static POD GetPhotoPod (JobLocation location)
		{
			List<POD> pods = location.Pods;
			foreach (POD pod in pods)
			{
				if (pod.PodType != null && pod.PodType.Name == "Photo")
				{
					return pod;
				}
			}

			return null;
		}

		public static PodType GetPhotoPODType (JobLocation location)
		{
			List<PodType> podTypes = location.MyTaskType.PodTypes;
			foreach (PodType podType in podTypes)
			{
				if (podType.Name == "Photo")
				{
					return podType;
				}
			}

			return null;
		}
	}
}
