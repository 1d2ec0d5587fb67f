/*
 * Persists attribute definitions and job-level attribute values using Catnap units of work. Most
 * methods open their own unit of work. The overload that takes an IUnitOfWork writes into the
 * caller's session instead. Saving or deleting a value always handles its definition in the same
 * unit of work.
 */
using System.Collections.Generic;
using System.Linq;

using au.com.pelreza.mobile.attributemanagement;

using Catnap;
using Catnap.Citeria.Conditions;
using Catnap.Database;

using Mivoza.Runtime.Logging;

namespace WorkForce.DataAccessLayer
{
	public class JobAttributeRepository
	{
		public JobAttributeRepository ()
		{
		}

		/// <summary>
		/// Builds a criteria that matches definitions whose DataTypeGuid property equals the given
		/// string. It returns itself so calls can be chained.
		/// </summary>
		public class AttributeDefinitionCriteria : Criteria <AttributeDefinition>
		{
			public AttributeDefinitionCriteria ()
			{
			}

			public AttributeDefinitionCriteria AttributeDefinitionByDataTypeGuid (string dataTypeGuid)
			{
				Equal ("DataTypeGuid", dataTypeGuid);
				return this;
			}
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

		public static void Save(JobAttributeValue value)
		{
			using (var session = UnitOfWork.Start ())
			{
				// The definition is saved before the value that refers to it, so the definition
				// row exists or is updated first.
				session.Session.SaveOrUpdate <AttributeDefinition> (value.MyAttributeDefinition);
				session.Session.SaveOrUpdate <JobAttributeValue> (value);
			}
		}

		public static void Save(JobAttributeValue value, IUnitOfWork uow)
		{
			// No unit of work is opened here; both writes join the caller's unit of work.
			uow.Session.SaveOrUpdate <AttributeDefinition> (value.MyAttributeDefinition);
			uow.Session.SaveOrUpdate <JobAttributeValue> (value);
		}

		public static void Delete(JobAttributeValue value)
		{
			using (var session = UnitOfWork.Start ())
			{
				// The definition is deleted together with the value, by id.
				session.Session.Delete <AttributeDefinition> (value.MyAttributeDefinition.AttributeDefinitionId);
				session.Session.Delete <JobAttributeValue> (value.JobAttributeValueId);
			}
		}

		public static AttributeDefinition GetByDataTypeGuid(string guid)
		{
			AttributeDefinition attributeDefinition = null;

			using (UnitOfWork.Start ())
			{
				// Because of the inner join, only definitions used by at least one job attribute
				// value are returned. A definition shared by several values appears once per
				// value. The lambda parameter is named to match @dataTypeGuid.
				var cmd = new DbCommandSpec ()
					.SetCommandText ("select d.* from AttributeDefinitions d inner join JobAttributeValues a " +
						"on a.MyAttributeDefinitionId = d.AttributeDefinitionId " +
						"where d.DataTypeGuid = @dataTypeGuid")
					.AddParameter (dataTypeGuid => guid);

				var definitions = UnitOfWork.Current.Session.List<AttributeDefinition> (cmd);
				if (definitions.Count > 0)
				{
					// Takes the first row, or leaves null when nothing matches.
					attributeDefinition = definitions [0];
				}
			}
			return attributeDefinition;
		}
	}
}
