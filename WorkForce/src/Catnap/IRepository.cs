/*
 * Per-entity-type data access: get or delete by id, save an instance, and find all, by a LINQ
 * predicate, or by criteria.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Catnap.Citeria.Conditions;

namespace Catnap {
	[Obsolete("No longer used in Catnap 2.0; use repository functionality in ISession instead. Available for backwards-compatability with Catnap 1.0")] 
	public interface IRepository<T> where T : class, new() {
		T Get(object id);  
		void Save(T entity);  
		void Delete(object id);  
		IList<T> Find();
		IList<T> Find(Expression<Func<T, bool>> predicate);
		IList<T> Find(ICriteria<T> criteria); 
	}
}
