using System;
using System.Collections.Generic;
using System.Linq;
using Catnap;
using Catnap.Citeria.Conditions;
using au.com.pelreza.mobile.taskmanagement;

namespace WorkForce.DataAccessLayer
{
    public class JobLocationRepository
    {
        public JobLocationRepository() 
        {

        }

        public static IList<JobLocation> GetJobLocations()
        {
            IList<JobLocation> locations = null;

            using (IUnitOfWork uow = UnitOfWork.Start())
            {
                locations = uow.Session.List<JobLocation>();
            }

            return locations;
        }

        public static JobLocation GetJobLocation(int jobLocationId)
        {
            JobLocation location = null;

            using (IUnitOfWork uow = UnitOfWork.Start())
            {
                location = uow.Session.Get<JobLocation>(jobLocationId);
            }

            return location;
        }

        /// <summary>
        /// Each item's type goes through the Mivoza-id upsert with saveIfExists false. A stored
        /// type is rewritten only when it brings new attribute definitions. The task type is
        /// written before the location that refers to it. Returns the same instance that was passed
        /// in.
        /// </summary>
        public static JobLocation Save(JobLocation location)
        {
            using (IUnitOfWork uow = UnitOfWork.Start())
            {
                foreach (JobItem item in location.Items)
                {
                    JobItemRepository.Save(item.MyItemType, uow, false);
                }
                uow.Session.SaveOrUpdate(location.MyTaskType);
                uow.Session.SaveOrUpdate(location);
            }

            return location;
        }

        public static void Delete(JobLocation location)
        {
            using (IUnitOfWork uow = UnitOfWork.Start())
            {
               foreach (JobItem item in location.Items)
               {
                   uow.Session.Delete<ItemType>(item.MyItemType.ItemTypeId);
               }
               uow.Session.Delete<JobLocation>(location.JobLocationId);
            }
        }

        /// <summary>
        /// Returns the first location with this Mivoza id, or null. Returning inside the using
        /// block still disposes the unit of work.
        /// </summary>
        public static JobLocation GetJobLocationByMivozaID(int mivozaID)
        {
            using (IUnitOfWork uow = UnitOfWork.Start())
            {
                JobLocationCriteria crit = new JobLocationCriteria().JobLocationByMivozaID(mivozaID);
                List<JobLocation> locations = uow.Session.List<JobLocation>(crit);

                if (locations.Count > 0)
                {
                    return locations[0];
                }
            }

            return null;
        }


        /// <summary>
        /// Resolves the owning job through JobLocations.Job_Id. A missing location gives 0 from
        /// Convert.ToInt32(null), and the job is then looked up with id 0.
        /// </summary>
        public static Job GetJobFromJobLocationId(int jobLocationId)
        {
            Job returnJob = null;
            using (IUnitOfWork uow = UnitOfWork.Start())
            {
                DbCommandSpec command = new DbCommandSpec()
                                            .SetCommandText("select jl.Job_Id from JobLocations jl "
                                                            + " where jl.JobLocationId = @jobLocationIdParam")
                                            .AddParameter(jobLocationIdParam => jobLocationId );
                object returnValue = uow.Session.ExecuteScalar(command);
                int jobId = Convert.ToInt32(returnValue);
                returnJob = uow.Session.Get<Job>(jobId);
            }
            return returnJob;
        }
    }
}
