/*
 * Implements the driver-management service interface by sending GetDriver over Hessian. The
 * username is packed into an argument array, the interface's MethodInfo is looked up by name, and
 * the call result is cast to Driver. Server, service name, username and password come from static
 * defaults that SetSettings fills and each constructor reads.
 */
using System;
using System.Reflection;

using au.com.pelreza.mobile.drivermanagement;

namespace WorkForce.Services
{
    public class HessianDriverWrapper : HessianWrapper, au.com.pelreza.mobile.drivermanagement.svc.MobileDriverManagementService
    {
         #region Construction

        private static string defaultServer;
        private static string defaultServiceName;
        private static string defaultUsername;
        private static string defaultPassword;

        public HessianDriverWrapper() : 
                base(defaultServer, defaultServiceName, defaultUsername, defaultPassword) { ; }

        /// <summary>
        /// Uses the same four defaults and adds a timeout in milliseconds, passed to the base
        /// constructor.
        /// </summary>
        public HessianDriverWrapper(int timeoutMilliseconds) :
                    base(defaultServer, defaultServiceName, defaultUsername, defaultPassword, timeoutMilliseconds) { ; }
        
        // Sets the given parameters as the defaults for any subsequent instances
        public static void SetSettings(string server, string serviceName, string username, string password)
        {
            defaultServer = server;
            defaultServiceName = serviceName;
            defaultUsername = username;
            defaultPassword = password;
        }
        #endregion

        #region Interface Methods
        
        public au.com.pelreza.mobile.drivermanagement.Driver GetDriver(string username)
        {   
    	    object[] parameters = new object[] 
            {
				username
            };
            
    		MethodInfo MyMethodInfo = 
                        System.Type.GetType("au.com.pelreza.mobile.drivermanagement.svc.MobileDriverManagementService").GetMethod("GetDriver");
    	    object MyReturnValue = HessianMethodCaller.DoHessianMethodCall(parameters, MyMethodInfo);
            
            // A null result casts to a null Driver, while a result of any other type throws
            // InvalidCastException.
            return (au.com.pelreza.mobile.drivermanagement.Driver)MyReturnValue;
        }
        
        #endregion

    }
}
