namespace Catnap.Mapping {

    /// <summary>
    /// Represents a property map for a Catnap "List", e.g. IEnumerable&lt;T&gt; in C#
    /// </summary>
	public interface IListPropertyMap : IListPropertyMapDescriptor {
		/// <summary>
		/// Called once the parent map and the item map are both known, to complete the list
		/// mapping.
		/// </summary>
		void Done(IDomainMap domainMap, IEntityMap parentMap, IEntityMap listItemMap);
	}
}
