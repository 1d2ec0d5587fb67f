/*
 * Holds the attribute data type names "Integer" and "Float".
 */
using WorkForce.BusinessLayer;
using Mivoza.Runtime.Logging;

namespace WorkForce.Core.MT
{
	public static class AttributeDataTypes
	{
		public static string INTEGER = "Integer";
		public static string FLOAT = "Float";
	}
}
