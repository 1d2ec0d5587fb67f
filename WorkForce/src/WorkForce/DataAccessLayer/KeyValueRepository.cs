/*
 * Static access to KeyValue rows, where each call opens and disposes its own unit of work, so no
 * session spans calls.
 */
using System.Collections.Generic;

using Catnap;
using Catnap.Citeria.Conditions;

namespace WorkForce.DataAccessLayer {
	public class KeyValueRepository {
		
		public KeyValueRepository() {}
		
		public static KeyValue GetByKey(string key) {		
            using (IUnitOfWork unitOfWork = UnitOfWork.Start()) {
                KeyValueCriteria c = new KeyValueCriteria().ByKey(key);
                List<KeyValue> result = unitOfWork.Session.List<KeyValue>(c);
                
                // If several rows share a key, the first one listed is returned; no match returns
                // null.
                if(result.Count > 0)
                    return result[0];
                else
                    return null;                
            }
		}
		
		public static void Save(KeyValue keyValue) {
            using (IUnitOfWork unitOfWork = UnitOfWork.Start()) {
                unitOfWork.Session.SaveOrUpdate<KeyValue>(keyValue);
            }
		}
		
		/// <summary>
		/// Deletes by the numeric row id, not by key.
		/// </summary>
		public static void Delete(int keyValueId) {
            using (IUnitOfWork unitOfWork = UnitOfWork.Start()) {
                unitOfWork.Session.Delete<KeyValue>(keyValueId);
            }      
		}		
	}
}
