/*
 * Saves and deletes attribute definitions and customer attribute values, each public call in its
 * own Catnap unit of work. Saving a value writes its definition first in the same session.
 * Deleting a value calls Delete(AttributeDefinition), which opens a second unit of work while this
 * one is still open.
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
    public class CustomerAttributeRepository
    {
        #region Construction

        public CustomerAttributeRepository() { }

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
        public static void Save(CustomerAttributeValue value)
        {
            using (IUnitOfWork uow = UnitOfWork.Start())
            {
                // The definition is saved directly on this session rather than through
                // Save(AttributeDefinition), so no nested unit of work starts on the save path.
                uow.Session.SaveOrUpdate(value.MyAttributeDefinition);
                uow.Session.SaveOrUpdate(value);
            }
        }

        public static void Delete(CustomerAttributeValue value)
        {
            using (IUnitOfWork uow = UnitOfWork.Start())
            {
                Delete(value.MyAttributeDefinition);
                // The value row is removed by CustomerAttributeValueId after its definition has
                // been deleted.
                uow.Session.Delete<CustomerAttributeValue>(value.CustomerAttributeValueId);
            }
        }
        #endregion
    }
}
