/*
 * Chainable setup whose setters return the configurator; Build ends the chain by producing an
 * ISessionFactory.
 */
using System;
using Catnap.Database;
using Catnap.Mapping;

namespace Catnap.Configuration {
	public interface IConfigurator { 
		IConfigurator Domain(Action<IDomainMappable> config);
		IConfigurator ConnectionString(string connectionString);
		IConfigurator DatabaseAdapter(IDbAdapter adapter);
		ISessionFactory Build();  
	}
}
