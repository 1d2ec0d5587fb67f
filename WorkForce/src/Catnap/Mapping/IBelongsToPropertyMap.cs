/*
 * Belongs-to mapping that Done completes with an entity map.
 */
namespace Catnap.Mapping {

	public interface IBelongsToPropertyMap : IBelongsToPropertyMapDescriptor {
		void Done(IEntityMap map);
	}
}
