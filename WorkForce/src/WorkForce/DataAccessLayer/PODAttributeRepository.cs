/*
 * Persists attribute definitions and POD attribute values. Each method opens its own Catnap unit
 * of work, except the overload that adds the value to a caller-supplied unit of work.
 */
using au.com.pelreza.mobile.attributemanagement;
using au.com.pelreza.mobile.taskmanagement;

using Catnap;
using Catnap.Citeria.Conditions;
using Catnap.Database;

using Mivoza.Runtime.Logging;

namespace WorkForce.DataAccessLayer
{
	public class PodAttributeRepository
	{
		public PodAttributeRepository ()
		{
		}

		public static void Save (AttributeDefinition definition)
		{
			using(var session = UnitOfWork.Start())
			{
				session.Session.SaveOrUpdate<AttributeDefinition>(definition);
			}
		}

		public static void Delete(AttributeDefinition definition)
		{
			using(var session = UnitOfWork.Start())
			{
				session.Session.Delete<AttributeDefinition>(definition.AttributeDefinitionId);
			}
		}

		public static void Save(PODAttributeValue value)
		{
			using (var session = UnitOfWork.Start ())
			{
				session.Session.SaveOrUpdate <AttributeDefinition> (value.MyAttributeDefinition);
				session.Session.SaveOrUpdate <PODAttributeValue> (value);
			}
		}

		/// <summary>
		/// The definition goes through the static Save, which opens its own unit of work. Only the
		/// value is written into the caller's uow.
		/// </summary>
		public static void Save (PODAttributeValue value, IUnitOfWork uow)
		{
			PodAttributeRepository.Save (value.MyAttributeDefinition);
			uow.Session.SaveOrUpdate <PODAttributeValue> (value);
		}

		public static void Delete(PODAttributeValue value)
		{
			using (var session = UnitOfWork.Start ())
			{
				// The definition row is deleted along with the value.
				session.Session.Delete <AttributeDefinition> (value.MyAttributeDefinition.AttributeDefinitionId);
				session.Session.Delete <PODAttributeValue> (value.PodAttributeValueId);
			}
		}
	}
}
