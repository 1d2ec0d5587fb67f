/*
 * Describes a belongs-to property; belongs-to column naming conventions receive this.
 */
using System;

namespace Catnap.Mapping {

	public interface IBelongsToPropertyMapDescriptor {
		Type EntityType { get; }
		Type PropertyType { get; }
		string PropertyName { get; }
	}
}
