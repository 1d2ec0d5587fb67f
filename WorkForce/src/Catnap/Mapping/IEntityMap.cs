/*
 * Typed entity map: its property maps, building an entity from a string-keyed record, and a
 * property's column name.
 */
using System.Collections.Generic;
using System.Linq.Expressions;

namespace Catnap.Mapping {
	public interface IEntityMap<T> : IEntityMap, IEntityMapDescriptor where T : class, new() {
        IEnumerable<IPropertyMap<T>> PropertyMaps { get; }

        T BuildFrom(IDictionary<string, object> record, ISession session);
        string GetColumnNameForProperty(Expression<System.Func<T,object>> property);
	}
}
