/*
 * Reads and writes POD records with Catnap units of work. Save and Delete cascade to each
 * attribute's definition and to the POD type. Save writes the definitions, then the POD type, then
 * the POD. Delete removes the definitions first and the POD last.
 */
using System.Collections.Generic;

using au.com.pelreza.mobile.taskmanagement;

using Catnap;
using Catnap.Citeria.Conditions;

using Mivoza.Runtime.Logging;

namespace WorkForce.DataAccessLayer
{
	public class PODRepository
	{
		public PODRepository ()
		{
		}

		public static IList<POD> Find ()
		{
			IList<POD> pods = null;

			using (var session = UnitOfWork.Start ())
			{
				// The list is read inside the session and returned after the session is disposed.
				pods = session.Session.List <POD> ();
			}

			return pods;
		}

		public static POD GetPOD(int PODId)
		{
			POD pod = null;
			using (var session = UnitOfWork.Start ())
			{
				pod = session.Session.Get <POD> (PODId);
			}
			return pod;	
		}

		public static POD GetPODByPodName(string name)
		{
			List<POD> pods=null;
			using (var session = UnitOfWork.Start ())
			{
				// Filters on the mapped PodName property. Only the first match is returned.
				var criteria = new PODCriteria ().ByPodName (name);
				pods = session.Session.List <POD> (criteria);
			}

			// When nothing matches the name, null is returned rather than an exception thrown.
			if(pods.Count>0)
			{
				return pods[0];
			}

			return null;
		}
			
		public static void Save (POD pod)
		{
			using (var session = UnitOfWork.Start ())
			{
				// Every attribute's definition is saved first, then the PodType, then the POD
				// itself, so the rows the POD refers to are written before it.
				foreach (au.com.pelreza.mobile.attributemanagement.PODAttributeValue value in pod.AttributeValues)
				{
					session.Session.SaveOrUpdate <au.com.pelreza.mobile.attributemanagement.AttributeDefinition> (value.MyAttributeDefinition);
				}
				session.Session.SaveOrUpdate <PodType> (pod.PodType);
				session.Session.SaveOrUpdate <POD> (pod);
			}
		}

		public static void Delete (POD pod)
		{
			using (var session = UnitOfWork.Start ())
			{
				//delete associated pod attributes
				foreach (au.com.pelreza.mobile.attributemanagement.PODAttributeValue value in pod.AttributeValues)
				{
					// Each attribute's definition row goes with the POD, deleted by id like PodType
					// and POD.
					session.Session.Delete <au.com.pelreza.mobile.attributemanagement.AttributeDefinition> (value.MyAttributeDefinition.AttributeDefinitionId);
				}

				// The POD type is deleted by id along with the POD.
				session.Session.Delete <PodType> (pod.PodType.PodTypeId);
				session.Session.Delete <POD> (pod.PodId);
			}
		}

		private class PODCriteria : Criteria<POD>
		{
			public PODCriteria ()
			{
			}

			public PODCriteria ByPodName(string name)
			{
				Equal ("PodName", name);
				return this;
			}
		}
	}
}
