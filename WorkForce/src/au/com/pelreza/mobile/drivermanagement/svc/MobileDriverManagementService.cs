/*
 * Looks up a Driver by username.
 */
namespace au.com.pelreza.mobile.drivermanagement.svc
{
	public interface MobileDriverManagementService  
	{
		Driver GetDriver(string username);
	}
}
