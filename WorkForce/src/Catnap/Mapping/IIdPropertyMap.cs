namespace Catnap.Mapping {

	/// <summary>
	/// The in modifier lets a map written for a base entity type serve entities derived from it.
	/// </summary>
	public interface IIdPropertyMap<in TEntity> : IPropertyMapWithColumn<TEntity>, IPropertyMapDescriptor where TEntity : class, new() {
        /// <summary>
        /// Generates the ID for a domain entity. Often used in creation of new domain entities
        /// </summary>
        /// <param name="entity">The domain entity</param>
        /// <returns>The Id value</returns>
	    object Generate(TEntity entity);
	}
}
