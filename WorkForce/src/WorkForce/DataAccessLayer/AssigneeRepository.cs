/*
 * Reads, saves and deletes Assignee records through Catnap, with each static method opening its
 * own unit of work for the length of the call. Lookups return the first matching row, or null when
 * nothing matches. Saving an assignee first writes its driver's device, vehicle and driver, and
 * only then the assignee. AssigneeCriteria supplies the name filter used by GetAssignee.
 */
using System.Collections.Generic;
using System.Data.SqlClient;

using Catnap;
using Catnap.Citeria.Conditions;
using Catnap.Migration;
using au.com.pelreza.mobile.drivermanagement;
using au.com.pelreza.mobile.attributemanagement;
using au.com.pelreza.mobile.messagemanagement;
using au.com.pelreza.mobile.codetablemanagement;

namespace WorkForce.DataAccessLayer
{
    public class AssigneeRepository
    {
      

        #region Construction

        public AssigneeRepository() { }

        #endregion
        
        #region Methods

        /// <summary>
        /// Returns the first assignee whose assigneeName equals the argument and ignores any
        /// further matches; with a count of 0 it returns null.
        /// </summary>
        public static Assignee GetAssignee(string AssigneeName)
        {

            using (IUnitOfWork uow = UnitOfWork.Start())
            {
                AssigneeCriteria criteria = new AssigneeCriteria()
                   .AssigneeByName(AssigneeName);
                var Assignees = uow.Session.List<Assignee>(criteria);


                if (Assignees.Count > 0)
                {
                    return Assignees[0];
                }

                return null;
            }
        }

        public static Assignee GetAssigneeByDriverGuid(string driverGUID)
        {
            List<Assignee> AssigneesFound = new List<Assignee>();
            using (UnitOfWork.Start())
            {
                // The raw SQL joins Assignees to Drivers on the driver id so the lookup can be
                // keyed on the driver's GUID. The lambda's parameter is named guid to match @guid
                // in the command text.
                DbCommandSpec spec = new DbCommandSpec()
                    .SetCommandText("select a.* from Assignees a inner join Drivers d on d.DriverId = a.MyDriverId where d.DriverGUID = @guid")
                    .AddParameter(guid => driverGUID);

                AssigneesFound = UnitOfWork.Current.Session.List<Assignee>(spec);
            }

            if (AssigneesFound.Count > 0)
            {
                return AssigneesFound[0];
            }

            return null;
        }

        public static void Save(Assignee assignee)
        {
            using (IUnitOfWork uow = UnitOfWork.Start())
            {
                // A null MyDriver skips this block, so the assignee is saved on its own. Otherwise
                // the order is device, vehicle, driver, then assignee.
                Driver dr = assignee.MyDriver;
                if (dr != null)
                {
                    uow.Session.SaveOrUpdate(dr.MyDevice);
                    uow.Session.SaveOrUpdate(dr.MyVehicle);
                    uow.Session.SaveOrUpdate(dr);
                }
                uow.Session.SaveOrUpdate(assignee);
            }
        }

        public static void Delete(Assignee assignee)
        {
            using (IUnitOfWork uow = UnitOfWork.Start())
            {
                // Only AssigneeId is passed, so the row is deleted by id whatever the object's
                // other fields hold.
                uow.Session.Delete<Assignee>(assignee.AssigneeId);
            }
        }

        #endregion


    }

    public class AssigneeCriteria : Criteria<Assignee>
        {
            public AssigneeCriteria()
            {
            }

            public AssigneeCriteria AssigneeByName(string AssigneeName)
            {
                Equal("assigneeName", AssigneeName);
                return this;
            }
        }
}
