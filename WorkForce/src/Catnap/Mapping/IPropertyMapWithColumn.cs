namespace Catnap.Mapping {

	/// <summary>
	/// Like IIdPropertyMap, this is contravariant in TEntity. GetValue boxes its result, so reading
	/// a value-type property allocates on every call.
	/// </summary>
	public interface IPropertyMapWithColumn<in TEntity> : IPropertyMap<TEntity>, IPropertyMapDescriptor where TEntity : class, new() {
        /// <summary>
        /// Gets the database column name given to this PropertyMap
        /// </summary>
		string ColumnName { get; }

        /// <summary>
        /// The value of this property for the given entity, boxed as an object
        /// </summary>
        /// <param name="instance">The entity to interogate</param>
		object GetValue(TEntity instance);

        /// <summary>
        /// Whether or not this PropertyMap's property is to be inserted into the RDMBS. <br/>
        /// If you have a rule based SQL engine on your database where the Id is to be generated
        /// in the database with an algorithm, the Id PropertyMap(s) should return false for Insert.
        /// </summary>
		bool Insert { get; }
	}
}
