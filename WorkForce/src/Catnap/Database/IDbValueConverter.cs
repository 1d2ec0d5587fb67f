/*
 * Converts values both ways between database form and .NET types.
 */
using Catnap.Database.Types;
using System;

namespace Catnap.Database
{
    public interface IDbValueConverter { 
        object ConvertFromDb(object value, Type toType);
        object ConvertToDb(object value);
	}
}
