/*
 * Fluent mapping for one entity type: Id, Property, List and BelongsTo each take an expression
 * selecting a property of T and return a builder for that kind of map; Map adds a prebuilt
 * property map and Table names the table, both returning IEntityMappable<T> so calls chain.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq.Expressions;
using Catnap.Mapping.Impl;

namespace Catnap.Mapping {
	public interface IEntityMappable<T> : IEntityMap, IEntityMapDescriptor where T : class, new() {  
		IEntityMappable<T> Map(IPropertyMap<T> propertyMap);
		IIdPropertyMappable<T,TProperty,IdPropertyMap<T,TProperty>> Id<TProperty>(Expression<System.Func<T, TProperty>> property);  		
		IPropertyWithColumnMappable<T,TProperty,ValuePropertyMap<T,TProperty>> Property<TProperty>(Expression<System.Func<T, TProperty>> property);  		
		IListPropertyMappable<T,TListMember> List<TListMember>(Expression<System.Func<T, IEnumerable<TListMember>>> property) where TListMember : class, new();  		
		IPropertyWithColumnMappable<T,TProperty,BelongsToPropertyMap<T,TProperty>> BelongsTo<TProperty>(Expression<System.Func<T, TProperty>> property) where TProperty : class, new();  				
		IEntityMappable<T> Table(string tableName);  
	}
}
