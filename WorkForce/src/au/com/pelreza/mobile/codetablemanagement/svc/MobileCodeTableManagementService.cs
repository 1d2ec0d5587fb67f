/*
 * Retrieves code tables as an array, or a single one by name.
 */
namespace au.com.pelreza.mobile.codetablemanagement.svc
{
	public interface MobileCodeTableManagementService  
	{
		CodeTables[] GetCodeTables();
		
		CodeTables GetCodeTableByName(string codeTableName);
	}
}
