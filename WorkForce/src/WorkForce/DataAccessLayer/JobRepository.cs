using System;
using System.Collections.Generic;
using System.Linq;
using au.com.pelreza.mobile.taskmanagement;
using Catnap.Citeria.Conditions;
using Catnap;
using au.com.pelreza.mobile.attributemanagement;
using au.com.pelreza.mobile.drivermanagement;
using au.com.pelreza.mobile.vehiclemanagement;
using au.com.pelreza.mobile.devicemanagement;

namespace WorkForce.DataAccessLayer
{
	/// <summary>
	/// Static data access for jobs. Each public method opens its own unit of work through
	/// UnitOfWork.Start, except where a caller passes one in.
	/// </summary>
	public class JobRepository
	{
		public JobRepository ()
		{
		}

		/// <summary>
		/// Driver jobs
		/// May also include other tasktypes
		/// </summary>
		/// <returns>The driver jobs.</returns>
		/// <param name="DriverName">Driver name.</param>
		public static IDictionary<int,Job> GetDriverJobs(string DriverName)
		{
			// Keys are the zero-based position after sorting by PriorityOrder, not job ids. For
			// three jobs with PriorityOrder 5, 2, 9 the keys are 0 to the 2 job, 1 to the 5 job
			// and 2 to the 9 job.
			Dictionary<int, Job> jobs = new Dictionary<int, Job>();

			Assignee dr = AssigneeRepository.GetAssignee (DriverName);

			// An unknown driver name gives an empty dictionary rather than null.
			if (dr!=null)
			{
				int AssigneeId = dr.AssigneeId;

				using (IUnitOfWork context = UnitOfWork.Start ())
				{	
					JobCriteria crit = new JobCriteria();
					crit.ForAssignee (AssigneeId).Display ();

					// Which jobs come back depends on the ForAssignee and Display criteria, so
					// this list may differ from the status filters used by the SQL methods below.
					List<Job> jobList = context.Session.List<Job> (crit);
					jobList = jobList.OrderBy (x => x.PriorityOrder).ToList ();	
					int i = 0;
					foreach (Job job in jobList)
					{
						jobs.Add((i++), job);
					}
				}
			}

			return jobs;
		}

		public static List<Job> GetDriverJobsByPriority(string DriverName)
		{
			List<Job> jobs = new List<Job> ();

			Assignee dr = AssigneeRepository.GetAssignee (DriverName);

			if (dr != null) {
				using (UnitOfWork.Start ()) {

					// The driver is matched by AssigneeName here, but by Drivers.Username in the
					// two methods below. Completed, Rejected and Aborted jobs are left out.
					DbCommandSpec dbcommand = new DbCommandSpec ()
						.SetCommandText
					("select j.* from Jobs j inner join Assignees a on a.AssigneeId = j.MyAssigneeId where a.AssigneeName = @assigneeName and j.Status != 'Completed'  and j.Status != 'Rejected' and j.TaskState != 'Aborted' order by j.PriorityOrder")
						.AddParameter(assigneeName => DriverName);

					jobs = UnitOfWork.Current.Session.List<Job>(dbcommand);
				}
			}

			return jobs;

		}
		public static List<Job> GetStartedDriverJobs(string DriverName)
		{

			List<Job> jobs = new List<Job> ();
		
			using (UnitOfWork.Start()) 
			{
				
				// Only jobs whose Status is exactly 'Started' are returned. A driver with no
				// Assignee or Drivers row gets an empty list.
				DbCommandSpec dbcommand = new DbCommandSpec().SetCommandText("select j.* from Jobs j inner join Assignees a on a.AssigneeId = j.MyAssigneeId inner join Drivers d on a.MyDriverId=d.DriverId where d.Username = @username and j.Status = 'Started' order by j.PriorityOrder")
					.AddParameter(username => DriverName);
				
				jobs =UnitOfWork.Current.Session.List<Job>(dbcommand);

			}
				
			return jobs ;
		}
		public static List<Job> GetNotStartedDriverJobs(string DriverName)
		{

			List<Job> jobs = new List<Job> ();

			using (UnitOfWork.Start()) 
			{
					
				// Every job that is not Started, Completed, Rejected or Aborted is returned.
				// Together with GetStartedDriverJobs this covers the same set as
				// GetDriverJobsByPriority, but matched on Username.
				DbCommandSpec dbcommand = new DbCommandSpec().SetCommandText("select j.* from Jobs j  inner join Assignees a on a.AssigneeId = j.MyAssigneeId inner join Drivers d on a.MyDriverId=d.DriverId where d.Username = @username and j.Status != 'Started' and j.Status != 'Completed' and j.Status!= 'Rejected' and j.TaskState != 'Aborted' order by j.PriorityOrder")
					.AddParameter(username => DriverName);

				jobs =UnitOfWork.Current.Session.List<Job>(dbcommand);

			}


			return jobs;
		}

		public static Job GetJob(int id)
		{
			Job job = null;

			using (IUnitOfWork context = UnitOfWork.Start ())
			{
				job =context.Session.Get<Job> (id);
			}

			return job;
		}

		/// <summary>
		/// Gets the job by servers job id.
		/// </summary>
		/// <returns>The job by mivoza I.</returns>
		/// <param name="MivozaID">Mivoza I.</param>
		public static Job GetJobByMivozaID(int MivozaID)
		{
			using (IUnitOfWork context = UnitOfWork.Start ())
			{
				JobCriteria crit = new JobCriteria ();
				crit.JobByMivozaID (MivozaID);
				List<Job> jobs = context.Session.List<Job>(crit);
				// If more than one job has the same server id, the first row returned is used.
				if (jobs.Count > 0) {
					return jobs [0];
				}
				return null;
			}
		}
		/// <summary>
		/// Gets the job by identifier.
		/// </summary>
		/// <returns>The job by identifier.</returns>
		/// <param name="jobIdentifier">Job identifier.</param>
		public static Job GetJobByIdentifier(string jobIdentifier)
		{
			using (IUnitOfWork context = UnitOfWork.Start ())
			{
				JobCriteria crit = new JobCriteria ();
				crit.JobByIdentifier (jobIdentifier);
				List<Job> jobs = context.Session.List<Job>(crit);
				// If more than one job has the same identifier, the first row returned is used.
				if (jobs.Count > 0) {
					return jobs [0];
				}
				return null;
			}
		}

		public static List<Job> GetCompletedJobs()
		{
			List<Job> jobs = null;
			using (IUnitOfWork context = UnitOfWork.Start ())
			{
				JobCriteria crit = new JobCriteria ();
				crit.Complete ();

				jobs = context.Session.List<Job>(crit);
				// The sort happens in memory after the criteria query. Jobs that share a server id
				// keep no defined order.
				jobs = jobs.OrderBy (x => x.MivoZaJobId).ToList ();
			}

			return jobs;
		}
		public static List<Job> GetRejectedJobs()
		{
			List<Job> jobs = null;
			using (IUnitOfWork context = UnitOfWork.Start ())
			{
				JobCriteria crit = new JobCriteria ();
				crit.RejectedOrAborted ();

				jobs = context.Session.List<Job>(crit);
				jobs = jobs.OrderBy (x => x.MivoZaJobId).ToList ();
			}

			return jobs;
		}

		/// <summary>
		/// Gets the Job Tasktype by explicitly searching for name.
		/// There are no constants. Name may change if same criteria used for different tasktype.
		/// The current one gives priority to the latest tasktype.
		/// </summary>
		/// <returns>The job task type.</returns>
		public static TaskType GetJobTaskType()
		{
			using (IUnitOfWork context = UnitOfWork.Start ())
			{
				TaskTypeCriteria crit = new TaskTypeCriteria();
				crit.TaskTypeByName ("Job");
				List<TaskType> tasktypes = context.Session.List<TaskType>(crit);
				// Several task types can share the name "Job". The last row returned is taken as
				// the latest one.
				if ((tasktypes!=null)&&(tasktypes.Count>0)){
					return tasktypes[tasktypes.Count-1];
				}

			}

			return null;
		}

		/// <summary>
		/// Saves the server job identifier on to a completed job.
		/// </summary>
		/// <param name="job">Job.</param>
		public static void SaveMivozaJobId(Job job)
		{
			// Only the server id column is written. Other unsaved changes on the job are not
			// persisted by this call.
			using (UnitOfWork.Start ()) {
				DbCommandSpec cmd = new DbCommandSpec ()
					.SetCommandText ("UPDATE Jobs SET MivoZaJobId=@mivozaJobId where JobId = @jobId")
					.AddParameter(mivozaJobId => job.MivoZaJobId)
					.AddParameter(jobId => job.JobId);
				
				UnitOfWork.Current.Session.ExecuteNonQuery (cmd);
			}
		}
		/// <summary>
		/// Saves the job together with its related entities.
		/// </summary>
		/// <param name="job">Job.</param>
		public static void Save(Job job)
		{

			using (IUnitOfWork context = UnitOfWork.Start())
			{	
				// Attribute definitions are saved before the values that point at them, and
				// related entities before the job itself. This way the job's references exist when
				// the job is written. Moving the job save earlier would break that order.
				if (job.MyCustomer != null) {
					//the attributedefinition are not synched up fully in the customer propery
					foreach (CustomerAttributeValue attr in job.MyCustomer.AttributeValues) {
						context.Session.SaveOrUpdate<AttributeDefinition>(attr.MyAttributeDefinition);
					}
					context.Session.SaveOrUpdate<Customer>(job.MyCustomer);
				}
				context.Session.SaveOrUpdate<TaskType>(job.MyTaskType);

				// The device, vehicle and driver are saved only when both the assignee and its
				// driver are set. The assignee itself is saved even when it is null.
				if (job.MyAssignee != null && job.MyAssignee.MyDriver != null) {
					context.Session.SaveOrUpdate<Device>(job.MyAssignee.MyDriver.MyDevice);
					context.Session.SaveOrUpdate<Vehicle>(job.MyAssignee.MyDriver.MyVehicle);
					context.Session.SaveOrUpdate<Driver>(job.MyAssignee.MyDriver);
				}
				context.Session.SaveOrUpdate<Assignee>(job.MyAssignee);

				foreach (JobLocation location in job.Locations)
				{
					//the attributedefinition are not synched up fully in the customer propery
					foreach (JobLocationAttributeValue attr in location.AttributeValues) {
						context.Session.SaveOrUpdate<AttributeDefinition>(attr.MyAttributeDefinition);
					}
					foreach (JobItem item in location.Items)
					{
						// The shared context is passed so the item type is saved in this same unit
						// of work. With saveIfExists false, a stored type is written again only
						// when it brings new attribute definitions.
						JobItemRepository.Save(item.MyItemType,context, false);

						//the attributedefinition are not synched up fully in the customer propery
						foreach (JobItemAttributeValue attr in item.AttributeValues) {
							context.Session.SaveOrUpdate<AttributeDefinition>(attr.MyAttributeDefinition);
						}
					}

					foreach (POD pod in location.Pods) {	
						context.Session.SaveOrUpdate<PodType>(pod.PodType);
						//the attributedefinition are not synched up fully in the customer propery
						foreach (PODAttributeValue attr in pod.AttributeValues) {
							context.Session.SaveOrUpdate<AttributeDefinition>(attr.MyAttributeDefinition);
						}
					}
					context.Session.SaveOrUpdate<TaskType>(location.MyTaskType);
				}
					
				//the attributedefinition are not synched up fully in the customer propery
				foreach (JobAttributeValue attr in job.AttributeValues) {
					context.Session.SaveOrUpdate<AttributeDefinition>(attr.MyAttributeDefinition);
				}

				context.Session.SaveOrUpdate<Job>(job);
			}
		}

		/// <summary>
		/// Save the specified jobs.
		/// </summary>
		/// <param name="jobs">Jobs.</param>
		public static void Save(List<Job> jobs)
		{
			foreach (Job job in jobs) {
				try {
					// A job is matched to a stored one by server id. New jobs are saved in full.
					// For an existing job only a change of assignee is written back, and other
					// server changes are ignored.
					Job existingJob = GetJobByMivozaID (job.MivoZaJobId);
					if (existingJob == null) {
						Save (job);
					} else {
						//Check for Driver changes
						if (existingJob.MyAssignee.AssigneeName != job.MyAssignee.AssigneeName) {
							// The job takes the server's assignee: the stored one is shared with other jobs.
							existingJob.MyAssignee = job.MyAssignee;
							//going for safety for now. lazy populate of one object without keeping track will it update the next loop iteration.
							Save (existingJob);
						}
					}
				} catch (Exception exc) {
					Console.WriteLine ("Failed to Save Job from server " + exc.Message);
					Mivoza.Runtime.Logging.Log.LogError (exc);
				}
			}
		}
				
		/// <summary>
		/// Gets the job for job attribute id.
		/// </summary>
		/// <returns>The job for job attribute id.</returns>
		/// <param name="jobAttributeId">Job attribute identifier.</param>
		public static Job GetJobForJobAttributeId(int jobAttributeId)
		{
			Job job = null;
			using (IUnitOfWork context = UnitOfWork.Start ())
			{
				DbCommandSpec dbcommand = new DbCommandSpec()
					.SetCommandText ("select jav.Job_Id from JobAttributeValues jav  where jav.JobAttributeValueId = @jobValueAttributeIdParam")
					.AddParameter(jobValueAttributeIdParam => jobAttributeId);				
				// If no attribute value row matches, the scalar is null. Convert.ToInt32 then
				// gives 0, and Get is called with id 0.
				object result = context.Session.ExecuteScalar (dbcommand);
				int jobId = Convert.ToInt32 (result);
				job = context.Session.Get<Job>(jobId);

			}

			return job;
		}

		/// <summary>
		/// Deletes the specified job.
		/// </summary>
		/// <param name="job">Job.</param>
		public static void Delete(Job job)
		{
			using (IUnitOfWork context = UnitOfWork.Start ())
			{
				// Only the job goes, its locations, items, values and PODs with it (cascaded): the
				// customer, assignee, definitions and types it points at are shared with other jobs.
				context.Session.Delete<Job>(job.JobId);
			}
		}

		private class TaskTypeCriteria : Criteria<TaskType>
		{
			public TaskTypeCriteria TaskTypeByName (string name)
			{
				// This matches the "name" column for equality only.
				Equal ("name", name);
				return this;
			}
		}
	}
}
