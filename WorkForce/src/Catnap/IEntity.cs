using System;

namespace Catnap {

    /// <summary>
    /// marker interface denoting domain entities. Must have an Id (primary key)
    /// </summary>
	[Obsolete("No longer used in Catnap 2.0; all entity objects are plain .NET objects. Available for backwards-compatability with Catnap 1.0")] 
	public interface IEntity {
		int Id { get; }
		bool IsTransient { get; }

		/// <summary>
		/// Id has no setter, so the persistence layer assigns the key through this method.
		/// </summary>
		void SetId(int id);
	}
}
