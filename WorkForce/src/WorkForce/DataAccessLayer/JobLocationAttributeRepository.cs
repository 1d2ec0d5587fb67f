/*
 * Saves and deletes attribute definitions and job-location attribute values with Catnap, one unit
 * of work per call unless the caller supplies one. The value methods reach the linked definition
 * through the definition overloads, which open their own units of work.
 */
using System.Data.SqlClient;

using Catnap;
using Catnap.Citeria.Conditions;
using au.com.pelreza.mobile.drivermanagement;
using au.com.pelreza.mobile.attributemanagement;
using au.com.pelreza.mobile.messagemanagement;
using au.com.pelreza.mobile.codetablemanagement;
using au.com.pelreza.mobile.taskmanagement;

namespace WorkForce.DataAccessLayer
{
    public class JobLocationAttributeRepository
    {
         #region Construction

        public JobLocationAttributeRepository() { }

        #endregion
        
        #region Methods

        // Save the item if it doesnt exist
        public static void Save(AttributeDefinition definition)
        {
            using (IUnitOfWork uow = UnitOfWork.Start())
            {
                uow.Session.SaveOrUpdate(definition);
            }
        }

        public static void Delete(AttributeDefinition definition)
        {
            using (IUnitOfWork uow = UnitOfWork.Start())
            {
                uow.Session.Delete<AttributeDefinition>(definition.AttributeDefinitionId);
            }
        }

        // Save/Updates the item if it doesnt exist
        public static void Save(JobLocationAttributeValue value)
        {
            using (IUnitOfWork uow = UnitOfWork.Start())
            {
                Save(value.MyAttributeDefinition);
                uow.Session.SaveOrUpdate(value);
            }
        }

        /// <summary>
        /// Writes the value on the caller's unit of work and leaves its lifetime to the caller, so
        /// several values can share one session. The definition is still saved through
        /// Save(AttributeDefinition), which starts its own unit of work.
        /// </summary>
        public static void Save(JobLocationAttributeValue value, IUnitOfWork uow)
        {
            Save(value.MyAttributeDefinition);
            uow.Session.SaveOrUpdate(value);
        }

        public static void Delete(JobLocationAttributeValue value)
        {
            using (IUnitOfWork uow = UnitOfWork.Start())
            {
                // The definition is deleted first, then the value by JobLocationAttributeValueId.
                Delete(value.MyAttributeDefinition);
                uow.Session.Delete<JobLocationAttributeValue>(value.JobLocationAttributeValueId);
            }
        }

        #endregion
    }
}
