 
/*
 * Holds two shared read-only strings: a user name and an attribute name.
 */
namespace au.com.pelreza.mobile.taskmanagement
{
/**
 * Mobile Transporta domain specific constants
 */
	public class MobileTransportaConstants
	{
		public static readonly string PDA_USER_NAME = "PDA";
		public static readonly string DRIVER_PASSWORD_ATTRIBUTE_NAME = "Password";	
	}
}
