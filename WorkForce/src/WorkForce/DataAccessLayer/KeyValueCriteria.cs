/*
 * Query criteria that select KeyValue rows whose Key equals the given text.
 */
using Catnap.Citeria.Conditions;

namespace WorkForce.DataAccessLayer {
	public class KeyValueCriteria : Criteria<KeyValue> {

		public KeyValueCriteria()  {}
		
		public KeyValueCriteria ByKey(string key) {	        
			Equal("Key", key);
	        return this;
		}
	}
}
