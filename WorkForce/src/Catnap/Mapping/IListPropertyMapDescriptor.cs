/*
 * Item and parent types of a list property, given to list naming conventions.
 */
using System;

namespace Catnap.Mapping {

	public interface IListPropertyMapDescriptor {
		Type ItemType { get; }
		Type ParentType { get; }
	}
}
