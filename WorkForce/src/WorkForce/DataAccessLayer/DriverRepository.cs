/*
 * Loads, saves and deletes Driver records through Catnap, with each static method running in its
 * own unit of work. Drivers can be found in bulk, by id, or through the nested DriverCriteria by
 * username or driverGUID. For the criteria lookups the first match wins and no match gives null.
 * Saving writes the driver's device and vehicle ahead of the driver itself.
 */
using System.Collections.Generic;
using System.Data.SqlClient;

using Catnap;
using Catnap.Citeria.Conditions;
using au.com.pelreza.mobile.drivermanagement;
using au.com.pelreza.mobile.attributemanagement;
using au.com.pelreza.mobile.messagemanagement;
using au.com.pelreza.mobile.codetablemanagement;

namespace WorkForce.DataAccessLayer
{
    public class DriverRepository
    {
        #region Construction

        public DriverRepository() { }

        #endregion
        
        #region Methods

        /// <summary>
        /// Query for general and specific purpose Driver parameters.
        /// </summary>
        /// <returns>Driver.</returns>
        public static IList<Driver> Find()
        {
            IList<Driver> driverList = null;
            using (IUnitOfWork uow = UnitOfWork.Start())
            {
               driverList = uow.Session.List<Driver>();  
            }
            return driverList;
        }

        public static Driver GetDriver(int driverId)
        {
            Driver driverFound = null;
            using (IUnitOfWork uow = UnitOfWork.Start())
            {
                driverFound = uow.Session.Get<Driver>(driverId);
            }

            return driverFound;
        }

        /// <summary>
        /// Filters on the username property and ignores any matches after the first.
        /// </summary>
        public static Driver GetDriverByName(string name)
        {

            List<Driver> driversFound = null;
            using (IUnitOfWork uow = UnitOfWork.Start())
            {
                DriverCriteria criteria = new DriverCriteria()
                   .ByName(name);
                driversFound = uow.Session.List<Driver>(criteria);
            }


            if (driversFound.Count > 0)
            {
                return driversFound[0];
            }

            return null;
        }

        /// <summary>
        /// Follows the same pattern as GetDriverByName but is keyed on driverGUID. The list is read
        /// after the unit of work closes, and a zero count returns null.
        /// </summary>
        public static Driver GetDriverByGuid(string guid)
        {
            List<Driver> driversFound = null;
            using (IUnitOfWork uow = UnitOfWork.Start())
            {
                DriverCriteria criteria = new DriverCriteria()
                   .ByGuid(guid);
                driversFound = uow.Session.List<Driver>(criteria);
            }


            if (driversFound.Count > 0)
            {
                return driversFound[0];
            }

            return null;
        }

        public static void Save(Driver driver)
        {
            using (IUnitOfWork uow = UnitOfWork.Start())
            {
                // Device and vehicle are saved before the driver that refers to them, the same
                // order AssigneeRepository.Save uses.
                uow.Session.SaveOrUpdate(driver.MyDevice);
                uow.Session.SaveOrUpdate(driver.MyVehicle);
                uow.Session.SaveOrUpdate(driver);
            }
        }

        public static void Delete(int driverId)
        {
            using (IUnitOfWork uow = UnitOfWork.Start())
            {
                // Deletes by id alone, so callers need no loaded Driver. The device and vehicle
                // written by Save are not touched here.
                uow.Session.Delete<Driver>(driverId);
            }
        }

        #endregion

        private class DriverCriteria : Criteria<Driver>
        {
            public DriverCriteria()
            {
            }

            public DriverCriteria ByName(string name)
            {
                Equal("username", name);
                return this;
            }

            public DriverCriteria ByGuid(string guid)
            {
                Equal("driverGUID", guid);
                return this;
            }
            
        }
    }
}
