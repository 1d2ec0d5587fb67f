/*
 * Chainable id-convention settings: a column name computed per entity descriptor, an access
 * strategy factory, and an id generator.
 */
using System;
using Domain = Catnap.Mapping;

namespace Catnap.Mapping.Conventions {

	public interface IIdMappingConventionMappable {  
		IIdMappingConventionMappable Column(Func<Domain.IEntityMapDescriptor, string> columnNameSpec);  
		IIdMappingConventionMappable Access(IAccessStrategyFactory access);  
		IIdMappingConventionMappable Generator(IIdValueGenerator generator);  
	}
}
