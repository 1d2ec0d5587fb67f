/*
 * Builds ADO.NET commands from SQL with parameters, or from a command spec.
 */
using System.Data;
using System.Collections.Generic;
using Catnap.Database;

namespace Catnap {

	public interface IDbCommandFactory { 
		IDbCommand Create(IEnumerable<Parameter> parameters, string sql);  

		IDbCommand Create(IDbCommandSpec commandSpec);
	}
}
