/*
 * Persists attribute definitions and job item attribute values. Each method opens its own Catnap
 * unit of work, and each write or delete of a value also writes or deletes its definition.
 * GetByDataTypeGuid looks up definitions only through their link to item attribute values.
 */
using System.Collections.Generic;
using System.Linq;

using au.com.pelreza.mobile.attributemanagement;
using au.com.pelreza.mobile.taskmanagement;

using Catnap;
using Catnap.Citeria.Conditions;
using Catnap.Database;

using Mivoza.Runtime.Logging;

namespace WorkForce.DataAccessLayer
{
	public class JobItemAttributeRepository
	{
		public JobItemAttributeRepository ()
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

		public static void Save(JobItemAttributeValue value)
		{
			using (var session = UnitOfWork.Start ())
			{
				// Saving the definition first keeps the value's definition row present and up to
				// date.
				session.Session.SaveOrUpdate <AttributeDefinition> (value.MyAttributeDefinition);
				session.Session.SaveOrUpdate <JobItemAttributeValue> (value);
			}
		}

		public static void Delete(JobItemAttributeValue value)
		{
			using (var session = UnitOfWork.Start ())
			{
				// Both rows are removed by id in one unit of work: first the definition, then the
				// value.
				session.Session.Delete <AttributeDefinition> (value.MyAttributeDefinition.AttributeDefinitionId);
				session.Session.Delete <JobItemAttributeValue> (value.JobItemAttributeValueId);
			}
		}

		public static AttributeDefinition GetByDataTypeGuid(string guid)
		{
			AttributeDefinition attributeDefinition = null;

			using (UnitOfWork.Start ())
			{
				// The inner join limits results to definitions referenced by job item attribute
				// values. A shared definition can come back once per value, and only the first row
				// is used.
				var cmd = new DbCommandSpec ()
					.SetCommandText ("select d.* from AttributeDefinitions d inner join JobItemAttributeValues a " +
						"on a.MyAttributeDefinitionId = d.AttributeDefinitionId " +
						"where d.DataTypeGuid = @dataTypeGuid")
					.AddParameter (dataTypeGuid => guid);

				var definitions = UnitOfWork.Current.Session.List<AttributeDefinition> (cmd);
				if (definitions.Count > 0)
				{
					attributeDefinition = definitions [0];
				}
			}
			return attributeDefinition;
		}
	}
}
