/*
 * Finished domain mapping: looks up the entity map for a type, either generically or by Type, and
 * exposes the id, belongs-to column and list parent-id column conventions.
 */
using System;
using Catnap.Mapping.Conventions;
using Catnap.Mapping.Conventions.Impl;
using AppConvention = Catnap.Mapping.Conventions;

namespace Catnap.Mapping {

	public interface IDomainMap {  
        IEntityMap<T> GetMapFor<T>() where T : class, new();
        IEntityMap GetMapFor(Type type);

        IdMappingConvention IdMappingConvention { get; }
        AppConvention.BelongsToColumnNameConvention BelongsToColumnNameMappingConvention { get; }
        AppConvention.ListParentIdColumnNameConvention ListParentIdColumnNameMappingConvention { get; }
	}
}
