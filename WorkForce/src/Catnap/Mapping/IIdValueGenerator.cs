namespace Catnap.Mapping {

	/// <summary>
	/// Unlike IIdPropertyMap.Generate, this method gets no entity, so the id it returns cannot
	/// depend on one.
	/// </summary>
	public interface IIdValueGenerator {
        /// <summary>
        /// Generates an Id value when called
        /// </summary>
        /// <returns>The id value</returns>
		object Generate();
	}
}
