/*
 * Coordinates a driver's jobs between the local store and a server update queue. Reads and writes
 * go through JobRepository, JobLocationRepository, JobAttributeRepository and PODRepository, and
 * changes meant for the server are wrapped in TaskQueue objects and then enqueued or invoked. The
 * status, location and add methods save locally before enqueuing, so the stored copy already holds
 * the change when the queued task is built. The driver job readers depend on
 * AuthenticationManager.current and return empty results rather than throwing when it is missing
 * or a lookup fails. Dispatch acknowledgement moves dispatched locations to their received states,
 * and StartCleanupThread runs a loop that periodically deletes the jobs returned by
 * GetCompletedJobs and GetRejectedJobs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using au.com.pelreza.mobile.attributemanagement;
using au.com.pelreza.mobile.drivermanagement;
using au.com.pelreza.mobile.taskmanagement;
using WorkForce.DataAccessLayer;
using Mivoza.Runtime.Logging;
using Mivoza.Runtime.QueueManagement;
using Mivoza.Runtime.ServerStateManagement;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace WorkForce.BusinessLayer.Managers
{
    public static class JobManager
    {
        /// <summary>
        /// DELIVERY_JOB_NAME and PICKUP_JOB_NAME are compared by exact string equality with task
        /// type names. They are public and not readonly, so reassigning one changes what
        /// GetPickupLocations and GetDeliveryLocations match from then on.
        /// </summary>
        public static String DELIVERY_JOB_NAME = "Delivery";

        public static String PICKUP_JOB_NAME = "Pickup";

        public static String PICKUP_AND_DELIVERY_JOB_NAME = "Job";

        #region Public Methods        
        /// <summary>
        /// Uses the job's current Status text as the description sent with the update.
        /// </summary>
        public static void UpdateJobStatus(Job job)
        {
            UpdateJobStatus(job, job.Status);
        }

        public static void UpdateJobStatus(Job job, String description)
        {
            // Saving first means the stored row already holds the same Status and TaskState that
            // are copied into the queued task.
            JobRepository.Save(job);
            new TaskQueueUpdateJobStatus(job.MivoZaJobId, job.TaskState, job.Status, description).Enqueue();
        }

        /// <summary>
        /// Same save-then-enqueue order as UpdateJobStatus, with queueNo handed to the queued task
        /// unchanged.
        /// </summary>
        public static void UpdateJobStatusWithQueue(Int32 queueNo, Job job, String description)
        {

            JobRepository.Save(job);
            new TaskQueueUpdateJobStatusWithQueue(queueNo, job.MivoZaJobId, job.TaskState, job.Status, description).Enqueue();
        }

        /// <summary>
        /// Nothing is read or changed locally; only the job's MivoZaJobId and the done callback go
        /// to the queued task.
        /// </summary>
        public static void isUnAssigned(Job job, Action done)
        {
            new TaskQueueJobUnAssignedStatus(job.MivoZaJobId, done).Enqueue();
        }

        public static void UpdateJobLocationStatus(Job job, JobLocation jobLocation, String parentTaskState, String description)
        {
            // The location is saved before enqueuing, and parentTaskState comes from the caller
            // rather than from job.TaskState.
            JobLocationRepository.Save(jobLocation);
            new TaskQueueUpdateLocationStatus(job.MivoZaJobId, jobLocation.MivoZaJobID, parentTaskState, jobLocation.status, jobLocation.status, description).Enqueue();
        }

        /// <summary>
        /// Keys are 0, 1, 2, ... in the order the repository returns the jobs, so a key is the
        /// job's priority position. Every failure path (no login, no DriverGUID, no Assignee, or an
        /// exception) yields an empty dictionary instead of throwing.
        /// </summary>
        public static IDictionary<int, Job> GetDriverJobsByPriority()
        {
            Dictionary<int, Job> jobs = new Dictionary<int, Job>();

            if (AuthenticationManager.current == null)
            {
                Log.LogInfo("Failed to Get Driver Jobs as not logged in.");
                return jobs;
            }

            try
            {
                // Get Driver Name from Assignee
                // Check whether there is a current log in and throw exception if not
                String driverGUID = AuthenticationManager.current.DriverGUID;
                if (driverGUID == null)
                {
                    Log.LogError("Failed to Get Driver Jobs from the database as Driver GUID not set");
                    return jobs;
                }
                // Select Jobs
                Assignee assignee = AssigneeManager.GetAssigneeByDriverGuid(driverGUID);
                if (assignee == null)
                {
                    Log.LogError("Failed to Get Driver Jobs from the database as there is NO Assignee for driver GUID " + driverGUID);
                    return jobs;
                }
                Driver driver = assignee.MyDriver;
                int i = 0;
                // Jobs are looked up by the assignee's name, which is resolved from the
                // DriverGUID.
                List<Job> driverJobs = JobRepository.GetDriverJobsByPriority(assignee.AssigneeName);
                // Populate our list of jobs
                foreach (Job job in driverJobs)
                {
                    // Because i only increases, every key is new and Add cannot fail on a
                    // duplicate key.
                    jobs.Add(i++, job);
                }
            }
            catch (Exception e)
            {
                Log.LogErrorStr("Failed to Get Driver Jobs from the database", e);
                // Replacing the dictionary discards jobs added before the exception, so callers
                // never get a partial list.
                jobs = new Dictionary<int, Job>();
            }

            return jobs;
        }

        /// <summary>
        /// Unlike GetDriverJobsByPriority, this looks jobs up by the login Username and needs no
        /// Assignee. Started jobs take the lowest keys: with 2 started and 3 not started, keys 0
        /// and 1 are started jobs and keys 2 to 4 are not-started jobs.
        /// </summary>
        public static IDictionary<int, Job> GetDriverJobs()
        {
            Dictionary<int, Job> jobs = new Dictionary<int, Job>();

            if (AuthenticationManager.current == null)
            {
                Log.LogInfo("Failed to Get Driver Jobs as not logged in.");
                return jobs;
            }

            try
            {
                var startedJobList = JobRepository.GetStartedDriverJobs(AuthenticationManager.current.Username);
                var notStartedJobList = JobRepository.GetNotStartedDriverJobs(AuthenticationManager.current.Username);
                int i = 0;

                // Either list may be null; a null list is skipped rather than treated as an error.
                if (startedJobList != null)
                {
                    foreach (Job job in startedJobList)
                    {
                        jobs.Add(i++, job);
                    }
                }

                if (notStartedJobList != null)
                {
                    foreach (Job job in notStartedJobList)
                    {
                        jobs.Add(i++, job);
                    }
                }
            }
            catch (Exception e)
            {
                Log.LogErrorStr("Failed to Get Driver Jobs from the database", e);
                jobs = new Dictionary<int, Job>();
            }

            return jobs;
        }

        /// <summary>
        /// Groups stops from every job into entries per location. A stop joins an existing group
        /// only when the comparer matches and the arrive time is equal. The first stop in a group
        /// becomes its representative location.
        /// </summary>
        public static IEnumerable<LocationWithJobs> GetLocationsWithJobs()
        {
            // The comparer decides which locations share a key; arrive time and due date are
            // checked separately below.
            Dictionary<JobLocation, LocationWithJobs> locations = new Dictionary<JobLocation, LocationWithJobs>(new LocationComparer());
            List<LocationWithJobs> groups = new List<LocationWithJobs>();

            if (AuthenticationManager.current == null)
            {
                Log.LogInfo("Failed to Get Locations With Jobs as not logged in.");
                // The dictionary is still empty here, so its Values is an empty result.
                return locations.Values;
            }

            try
            {
                // Get Driver Name from Assignee
                // Check whether there is a current log in and throw exception if not
                String driverGUID = AuthenticationManager.current.DriverGUID;
                if (driverGUID == null)
                {
                    Log.LogError("Failed to Get Locations With Jobs from the database as Driver GUID not set");
                    return locations.Values;
                }
                // Select Jobs
                Assignee assignee = AssigneeManager.GetAssigneeByDriverGuid(driverGUID);
                if (assignee == null)
                {
                    Log.LogError("Failed to Get Locations With Jobs from the database as there is NO Assignee for driver GUID " + driverGUID);
                    return locations.Values;
                }
                Driver driver = assignee.MyDriver;
                int i = 0;
                // Same lookup as GetDriverJobsByPriority, so stops are visited job by job in
                // priority order, and within a job in Locations order.
                List<Job> driverJobs = JobRepository.GetDriverJobsByPriority(assignee.AssigneeName);
                // Populate our list of jobs
                foreach (Job job in driverJobs)
                {
                    foreach (JobLocation location in job.Locations)
                    {
                        // Only the latest group for a location is found by key. A new group for a
                        // matching key takes its place there, and every group is kept in the result.
                        if (locations.ContainsKey(location) && locations[location].Location.ArriveTime == location.ArriveTime)
                        {
                            // Don't group locations if due date Different
                            if (!locations[location].YetToAction || locations[location].Location.DueDate.Date == location.DueDate.Date)
                            {
                                // Reached when the stored group has the same arrive time and
                                // either YetToAction is false or both due dates fall on the same
                                // calendar day. Date drops the time of day, so due dates of 09:00
                                // and 17:00 on one day still match.
                                locations[location].Add(location, job);
                                continue;
                            }
                        }
                        // Any stop that failed a check starts its own group. For example, two
                        // stops with equal key and arrive time but due dates on different days
                        // give two groups while the first is YetToAction.
                        LocationWithJobs locationWithJobs = new LocationWithJobs(location);
                        locationWithJobs.Add(location, job);
                        locations[location] = locationWithJobs;
                        // groups keeps creation order, which is the order returned.
                        groups.Add(locationWithJobs);
                    }

                }
            }
            catch (Exception e)
            {
                Log.LogErrorStr("Failed to Get Locations with Jobs from the database", e);
                locations = new Dictionary<JobLocation, LocationWithJobs>();
                // Both collections are reset, so an exception returns an empty result rather than
                // the groups built so far.
                groups.Clear();
            }

            return groups;
        }

        /// <summary>
        /// A job counts as dispatched when either Status or TaskState equals the dispatched task
        /// state; such a job is fully acknowledged and its status is sent to the server. Any other
        /// job only has its dispatched locations moved to received locally, with no job save and no
        /// server update.
        /// </summary>
        public static void AcknowledgeJobDispatch(List<Job> jobs)
        {
            foreach (Job job in jobs)
            {
                if (job.Status == JobStateManagement.GetJobTaskState(StatusConstant.DISPATCHED) ||
                    job.TaskState == JobStateManagement.GetJobTaskState(StatusConstant.DISPATCHED))
                {
                    // Update all child task status to - Job Received or Pickup Received
                    AcknowledgeJobDispatch(job.MivoZaJobId);
                }
                else
                {
                    // Update all child task status to
                    // Job Received or Pickup Received
                    UpdateChildTaskStatus(job);
                }
            }
        }

        public static void RejectJob(Job job, String reasonCodeGUID)
        {
            Log.LogInfo("Job " + job.Identifier + " rejected");
            // The rejection is enqueued before the local job is deleted, and the queued task gets
            // only the id and reason code.
            new TaskQueueRejectJob(job.MivoZaJobId, reasonCodeGUID).Enqueue();
            DeleteJob(job);
        }

        public static void UnableToCompleteLocation(int mivoZaJobId, int mivoZaJobLocationId, string reasonCodeGUID)
        {
            Log.LogInfo("Mivoza Job Id " + mivoZaJobId + " UnableToCompleteLocation");
            new TaskQueueUnableToCompleteLocation(mivoZaJobId, mivoZaJobLocationId, reasonCodeGUID).Enqueue();
            // The whole local job is deleted, not just the location, after it is re-read by Mivoza
            // id.
            Job job = JobRepository.GetJobByMivozaID(mivoZaJobId);
            DeleteJob(job);
        }

        public static void UnableToCompleteLocationWithReason(int mivoZaJobId, int mivoZaJobLocationId, string reasonCodeGUID, string reason)
        {
            Log.LogInfo("Mivoza Job Id " + mivoZaJobId + " UnableToCompleteLocationWithReason");
            // Same steps as UnableToCompleteLocation, with the free-text reason also passed to the
            // queued task.
            new TaskQueueUnableToCompleteLocationWithReason(mivoZaJobId, mivoZaJobLocationId, reasonCodeGUID, reason).Enqueue();
            Job job = JobRepository.GetJobByMivozaID(mivoZaJobId);
            DeleteJob(job);
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Updates  the task status of all child task to Job Received or Pickup Received for all jobs
        /// </summary>
        /// <param name="jobToProcess"></param>
        private static void UpdateChildTaskStatus(Job jobToProcess)
        {
            // Re-reads the job from the repository, so the stored locations are used rather than
            // those on jobToProcess; the job must exist locally.
            Job job = GetJobByMivozaID(jobToProcess.MivoZaJobId);

            // Pickup
            JobLocation[] pickupLocations = GetPickupLocations(job);

            for (int j = 0; j < pickupLocations.Length; j++)
            {
                // Only Update Status of tasks in Routed state to Job Received or Pickup Received
                if (pickupLocations[j] != null && pickupLocations[j].status == JobStateManagement.GetJobTaskState(StatusConstant.DISPATCHED))
                {
                    // Both kinds are tested against the dispatched job task state, but pickups get
                    // GetPickupStatus and deliveries GetDeliveryStatus received values. Locations
                    // in any other state are left unchanged and are not saved.
                    pickupLocations[j].status = JobStateManagement.GetPickupStatus(StatusConstant.RECEIVED);
                    JobLocationRepository.Save(pickupLocations[j]);
                }
            }

            // Delivery                    
            JobLocation[] deliveryLocations = GetDeliveryLocations(job);

            // Only Update Status of tasks in Routed state to Job Received or Pickup Received
            for (int j = 0; j < deliveryLocations.Length; j++)
            {
                if (deliveryLocations[j] != null && deliveryLocations[j].status == JobStateManagement.GetJobTaskState(StatusConstant.DISPATCHED))
                {
                    deliveryLocations[j].status = JobStateManagement.GetDeliveryStatus(StatusConstant.RECEIVED);
                    JobLocationRepository.Save(deliveryLocations[j]);
                }
            }            
        }

        /// <summary>
        /// Update with Regular Expression
        /// </summary>
        /// <param name="attributeValue"></param>
        /// <returns></returns>
        public static bool Update(JobAttributeValue attributeValue)
        {
            // Enforces the regex and sends the saved value to the server.
            return Update(attributeValue, true, false);
        }

        /// <summary>
        /// Update Attribute Value
        /// </summary>
        /// <param name="attributeValue">New Attribute value</param>
        /// <param name="updateServer">Update Server</param>
        /// <param name="ignoreRegex">Should we ignore the Regular Expression check on the Attribute Value</param>
        /// <returns></returns>
        public static bool Update(JobAttributeValue attributeValue, bool updateServer, bool ignoreRegex)
        {
            // Check whether input matches regular expression
            if (!ignoreRegex && attributeValue.MyAttributeDefinition.InputRegex != null && attributeValue.MyAttributeDefinition.InputRegex.Length > 0)            
            {
                
                // A null value is tested as an empty string, so a pattern that accepts empty text
                // passes here, but the length check below still returns false.
                Match match = Regex.Match(attributeValue.Value ?? string.Empty, attributeValue.MyAttributeDefinition.InputRegex, RegexOptions.IgnoreCase);
                if (!match.Success)
                {                    
                    return false;
                }
            }                        
            // Null or empty values are never stored, even when the regex step was skipped.
            if (attributeValue.Value != null && attributeValue.Value.Length > 0)
            {
                JobAttributeRepository.Save(attributeValue);
                if (updateServer)
                {
                    // The owning job is looked up after saving, so AttributeManager receives both
                    // the job and the value.
                    Job job = JobRepository.GetJobForJobAttributeId(attributeValue.JobAttributeValueId);
                    AttributeManager.UpdateJobAttributeValue(job, attributeValue);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns without doing anything when no local job has this Mivoza id. Otherwise it sets
        /// the job to the unassigned status and received task state, then moves each dispatched
        /// pickup and delivery location to its received value.
        /// </summary>
        public static void AcknowledgeJobDispatch(int MivozaID)
        {
            Job job = GetJobByMivozaID(MivozaID);
            if (job == null)
            {
                return;
            }
            // Set Local Task Status Started
            job.Status = JobStateManagement.GetJobStatus(StatusConstant.UNASSIGNED);
            job.TaskState = JobStateManagement.GetJobTaskState(StatusConstant.RECEIVED);
            
            JobLocation[] pickupLocations = GetPickupLocations(job);
            for (int j = 0; j < pickupLocations.Length; j++)
            {
                if (pickupLocations[j] != null)
                {
                    if (pickupLocations[j].status == JobStateManagement.GetJobTaskState(StatusConstant.DISPATCHED))
                    {
                        pickupLocations[j].status = JobStateManagement.GetPickupStatus(StatusConstant.RECEIVED);
                        JobLocationRepository.Save(pickupLocations[j]);
                    }
                    else
                    {
                        // Any non-null location not in the dispatched state sets the job Status
                        // back to dispatched. For example, with two dispatched pickups and one
                        // delivery already received, both pickups become received but the job ends
                        // with dispatched status.
                        job.Status = JobStateManagement.GetJobStatus(StatusConstant.DISPATCHED);
                    }
                }
            }
            JobLocation[] deliveryLocations = GetDeliveryLocations(job);
            
            for (int j = 0; j < deliveryLocations.Length; j++)
            {
                if (deliveryLocations[j] != null)
                {
                    if (deliveryLocations[j].status == JobStateManagement.GetJobTaskState(StatusConstant.DISPATCHED))
                    {
                        deliveryLocations[j].status = JobStateManagement.GetDeliveryStatus(StatusConstant.RECEIVED);
                        JobLocationRepository.Save(deliveryLocations[j]);
                    }
                    else
                    {
                        job.Status = JobStateManagement.GetJobStatus(StatusConstant.DISPATCHED);
                    }
                }
            }

            // The job-level changes are saved and sent to the server only here, after all
            // locations are processed.
            UpdateJobStatus(job, "Job " + job.Identifier + " Job Received");
        }

        public static void AcknowledgeJobUnAllocate(int MivozaId, String JobIdentifier, Assignee assignee)
        {
            // The acknowledgement is enqueued whether or not a local job exists, and the local job
            // is found by Identifier, not by MivozaId.
            new TaskQueueAcknowledgeUnAllocate(MivozaId, assignee).Enqueue();
            Job job = GetJobByIdentifier(JobIdentifier);
            if (job != null)
            {
                DeleteJob(job);
            }
        }

        /// <summary>
        /// Looks up by the repository's own id, unlike GetJobByMivozaID.
        /// </summary>
        public static Job GetJob(int id)
        {
            return JobRepository.GetJob(id);
        }
                                                    
        public static void SaveJob(Job job)
        {            
            JobRepository.Save(job);                        
        }

        public static void SaveServerJobs(List<Job> jobs)
        {            
            JobRepository.Save(jobs);            
        }

        public static void DeleteJob(Job job)
        {            
            JobRepository.Delete(job);
        }

        public static Job GetJobByMivozaID(int MivozaID)
        {
            return JobRepository.GetJobByMivozaID(MivozaID);
        }

        public static void UpdateItemOnServer(int MivoZaJobId, JobItem item)
        {
            // Nothing is saved locally; the item only goes to the queue.
            new TaskQueueUpdateItem(MivoZaJobId, item).Enqueue();
        }

        public static void SavePOD(POD pod)
        {
            PODRepository.Save(pod);
        }

        public static void SavePODS(POD[] pods)
        {
            // Each POD is saved separately, so an exception stops the loop and leaves the earlier
            // PODs saved.
            foreach (POD pod in pods)
            {
                SavePOD(pod);
            }
        }

        public static void GetJobFromServer(int MivozaID, Action done)
        {
            new TaskQueueGetJob(MivozaID, done).Enqueue();
        }

        /// <summary>
        /// Calls Invoke on the task instead of Enqueue, passing done and failed to it unchanged.
        /// </summary>
        public static void GetDriverJobsFromServer(String driverGUID, Action done, Action failed)
        {
            // Client wants no Queueing
            new TaskQueueGetDriverJobs(driverGUID, done, failed).Invoke();
        }

        /// <summary>
        /// Keeps Locations order and matches the task type name exactly and case-sensitively. A
        /// location whose type name is neither PICKUP_JOB_NAME nor DELIVERY_JOB_NAME appears in
        /// neither array, and every location must have MyTaskType set.
        /// </summary>
        public static JobLocation[] GetPickupLocations(Job job)
        {
            List<JobLocation> pickups = new List<JobLocation>();
            foreach (JobLocation location in job.Locations)
            {
                if (location.MyTaskType.Name == PICKUP_JOB_NAME)
                {
                    pickups.Add(location);
                }
            }
            return pickups.ToArray();
        }

        public static JobLocation[] GetDeliveryLocations(Job job)
        {
            List<JobLocation> deliveries = new List<JobLocation>();
            foreach (JobLocation location in job.Locations)
            {
                if (location.MyTaskType.Name == DELIVERY_JOB_NAME)
                {
                    deliveries.Add(location);
                }
            }
            return deliveries.ToArray();
        }
        
        private static Job GetJobByIdentifier(String JobIdentifier)
        {
            return JobRepository.GetJobByIdentifier(JobIdentifier);
        }

        /// <summary>
        /// Runs two passes, completed jobs first and then rejected jobs, deleting one job at a
        /// time. A failed delete is logged and the loop moves on to the next job. RemoveProcessor
        /// runs only after the repository delete succeeds and uses the MivoZaJobId text as its key.
        /// </summary>
        private static void CleanupJobs()
        {
            // Check database for completed jobs
            Log.LogInfo("CleanupJobs :: Checking for jobs to delete");
            List<Job> jobsToDelete = JobRepository.GetCompletedJobs();
            // A null list and an empty list are both reported as nothing to delete.
            if (jobsToDelete != null && jobsToDelete.Count > 0)
            {
                Log.LogInfo("CleanupJobs :: There are " + jobsToDelete.Count + " completed or aborted jobs to delete");
                foreach (Job job in jobsToDelete)
                {
                    Log.LogInfo("CleanupJobs :: Deleting Job " + job.Identifier + " (Mivoza Job Id: " + job.MivoZaJobIdStr + ")");
                    try
                    {
                        JobRepository.Delete(job);
                        ServerUpdateQueue.RemoveProcessor(job.MivoZaJobId.ToString());
                    }
                    catch (Exception e)
                    {
                        Log.LogErrorStr("CleanupJobs :: Failed to delete job " + job.Identifier + " (Mivoza Job Id: " + job.MivoZaJobIdStr + ")", e);
                    }
                }
            }
            else
            {
                Log.LogInfo("CleanupJobs :: No completed jobs to delete");
            }

            // Check database for rejected jobs
            List<Job> rejectedJobsToDelete = JobRepository.GetRejectedJobs();
            if (rejectedJobsToDelete != null && rejectedJobsToDelete.Count > 0)
            {
                Log.LogInfo("CleanupJobs :: There are " + rejectedJobsToDelete.Count + "rejected jobs to delete");
                foreach (Job job in rejectedJobsToDelete)
                {
                    Log.LogInfo("CleanupJobs :: Deleting Job " + job.Identifier + " (Mivoza Job Id: " + job.MivoZaJobIdStr + ")");
                    try
                    {
                        JobRepository.Delete(job);
                        ServerUpdateQueue.RemoveProcessor(job.MivoZaJobId.ToString());
                    }
                    catch (Exception e)
                    {
                        Log.LogErrorStr("CleanupJobs :: Failed to delete job " + job.Identifier + " (Mivoza Job Id: " + job.MivoZaJobIdStr + ")", e);
                    }
                }
            }
            else
            {
                Log.LogInfo("CleanupJobs :: No rejected jobs to delete");
            }
        }

        /// <summary>
        /// Queues one work item that never returns, so it holds a thread-pool thread for the life
        /// of the process. The first cleanup runs at once, followed by one every 1,800,000 ms, and
        /// each call starts another such loop.
        /// </summary>
        public static void StartCleanupThread()
        {
            ThreadPool.QueueUserWorkItem(
                delegate
                {
                    while (true)
                    {
                        try
                        {
                            CleanupJobs();
                        }
                        catch (Exception ex)
                        {
                            // Logging instead of rethrowing keeps the loop alive after a failed
                            // pass.
                            Log.LogErrorStr("Error in job cleanup thread", ex);
                        }
                        // Sleep for 30 mins
                        Thread.Sleep(1800000);
                    }
                }
            );
        }
        #endregion

        #region Source Methods

        /// <summary>
        /// Keeps, in order, only jobs whose TaskState is not completed, rejected or aborted. For a
        /// job already stored locally under its MivoZaJobId, the local copy is added when
        /// AddExisting is true and nothing is added otherwise. Server jobs [A completed, B stored,
        /// C new] give [C] with AddExisting false and [B's local copy, C] with true.
        /// </summary>
        public static List<Job> FilterJobsFromServer(List<Job> jobs, bool AddExisting)
        {
            List<Job> filteredJobs = new List<Job>();

            // Reused across iterations; it holds only the current job's lookup result.
            Job localJob = null;
            foreach (Job newJob in jobs)
            {
                if (newJob.TaskState == JobStateManagement.GetJobTaskState(StatusConstant.COMPLETED) ||
                    newJob.TaskState == JobStateManagement.GetJobTaskState(StatusConstant.REJECTED) ||
                    newJob.TaskState == JobStateManagement.GetJobTaskState(StatusConstant.ABORTED))
                {
                    continue;
                }

                if ((localJob = JobRepository.GetJobByMivozaID(newJob.MivoZaJobId)) != null)
                {
                    if (AddExisting)
                        filteredJobs.Add(localJob);

                    continue;
                }

                filteredJobs.Add(newJob);
            }
            return filteredJobs;
        }

        public static TaskType GetJobTaskType()
        {
            return JobRepository.GetJobTaskType();
        }

        /// <summary>
        /// Saved locally before the add is enqueued, as with the status updates.
        /// </summary>
        public static void AddJob(Job job)
        {
            JobRepository.Save(job);
            new TaskQueueAddJob(job).Enqueue();
        }
        #endregion        
    }
}
