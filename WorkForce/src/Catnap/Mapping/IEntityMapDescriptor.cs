/*
 * Entity type and table name, as passed to id naming conventions.
 */
using System;

namespace Catnap.Mapping {

	public interface IEntityMapDescriptor {
		string TableName { get; }
		Type EntityType { get; }
	}
}
