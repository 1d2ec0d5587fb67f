/*
 * Saves and deletes attribute definitions and attribute values, each public call in its own Catnap
 * unit of work. The value methods also act on the value's linked definition by calling the
 * definition overloads. Those overloads start a further unit of work while the outer one is still
 * open.
 */
using System.Data.SqlClient;

using Catnap;
using Catnap.Citeria.Conditions;
using au.com.pelreza.mobile.drivermanagement;
using au.com.pelreza.mobile.attributemanagement;
using au.com.pelreza.mobile.messagemanagement;
using au.com.pelreza.mobile.codetablemanagement;

namespace WorkForce.DataAccessLayer
{
    public class AttributeRepository
    {
        #region Construction

        public AttributeRepository() { }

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
        public static void Save(AttributeValue value)
        {
            using (IUnitOfWork uow = UnitOfWork.Start())
            {
                // Goes through Save(AttributeDefinition), so the definition is written before the
                // value that refers to it.
                Save(value.MyAttributeDefinition);
                uow.Session.SaveOrUpdate(value);
            }
        }

        public static void Delete(AttributeValue value)
        {
            using (IUnitOfWork uow = UnitOfWork.Start())
            {
                // The linked definition is deleted by its id first, then the value by
                // AttributeValueId.
                Delete(value.MyAttributeDefinition);
                uow.Session.Delete<AttributeValue>(value.AttributeValueId);
            }
        }

        #endregion

    }
}
