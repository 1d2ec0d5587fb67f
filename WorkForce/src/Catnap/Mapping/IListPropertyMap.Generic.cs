/*
 * Typed list property map whose Cascade takes a session and the parent entity.
 */
namespace Catnap.Mapping {

	public interface IListPropertyMap<in TEntity> : IListPropertyMap, IPropertyMap<TEntity>, IListPropertyMapDescriptor, IPropertyMapDescriptor where TEntity : class, new() {
		void Cascade(ISession session, TEntity parent);
	}
}
