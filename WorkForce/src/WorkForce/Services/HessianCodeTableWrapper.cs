/*
 * Implements the code-table service interface by passing each call to
 * HessianMethodCaller.DoHessianMethodCall and casting the returned object to the interface's
 * return type. Connection settings live in static fields that SetSettings fills and every
 * constructor reads. SetSettings therefore has to run before an instance is created for those
 * values to reach the HessianWrapper base.
 */
using System;
using System.Reflection;

using au.com.pelreza.mobile.codetablemanagement;

namespace WorkForce.Services
{
    public class HessianCodeTableWrapper : HessianWrapper, au.com.pelreza.mobile.codetablemanagement.svc.MobileCodeTableManagementService
    {
        #region Construction

        /// <summary>
        /// These stay null until SetSettings runs. They are shared by all instances of this class
        /// but not by the other wrappers, which keep their own copies.
        /// </summary>
        private static string defaultServer;
        private static string defaultServiceName;
        private static string defaultUsername;
        private static string defaultPassword;

        public HessianCodeTableWrapper() : 
                base(defaultServer, defaultServiceName, defaultUsername, defaultPassword) { ; }

        public HessianCodeTableWrapper(int timeoutMilliseconds) :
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
        
        public au.com.pelreza.mobile.codetablemanagement.CodeTables[] GetCodeTables()
        {   
    	    // The array is empty because GetCodeTables takes no arguments.
    	    object[] parameters = new object[] 
            {

            };
            
    		// Type.GetType with a name that has no assembly part searches only the calling
    		// assembly and mscorlib. GetMethod by name throws AmbiguousMatchException if the
    		// interface ever has an overload of that name.
    		MethodInfo MyMethodInfo = 
                        System.Type.GetType("au.com.pelreza.mobile.codetablemanagement.svc.MobileCodeTableManagementService").GetMethod("GetCodeTables");
    	    object MyReturnValue = HessianMethodCaller.DoHessianMethodCall(parameters, MyMethodInfo);
            
            return (au.com.pelreza.mobile.codetablemanagement.CodeTables[])MyReturnValue;
        }
        
        public au.com.pelreza.mobile.codetablemanagement.CodeTables GetCodeTableByName(string codeTableName)
        {
            // Arguments must follow the same order as the interface method's parameters.
            object[] parameters = new object[] 
            {
				codeTableName
            };
            
    		MethodInfo MyMethodInfo = 
                    System.Type.GetType("au.com.pelreza.mobile.codetablemanagement.svc.MobileCodeTableManagementService").GetMethod("GetCodeTableByName");
    	    object MyReturnValue = HessianMethodCaller.DoHessianMethodCall(parameters, MyMethodInfo);
            
            return (au.com.pelreza.mobile.codetablemanagement.CodeTables) MyReturnValue;
        }
        #endregion


    }
}
