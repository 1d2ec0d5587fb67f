/*
 * Hands out sessions; IConfigurator.Build is what produces this factory.
 */
namespace Catnap {
	public interface ISessionFactory {
		ISession Create();  	
	}
}
