/*
 * Implements the message-management service interface and passes each of its four calls to
 * HessianMethodCaller.DoHessianMethodCall. Every method follows one path: pack the arguments in
 * parameter order, look up the matching MethodInfo on the interface by type and method name, make
 * the call, then cast the untyped result. Connection defaults are static and shared by all
 * instances of this class. They must be set through SetSettings before construction, because the
 * constructors read them.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace WorkForce.Services
{
    public class HessianMessageWrapper : HessianWrapper, au.com.pelreza.mobile.messagemanagement.svc.MessageManagementService
    {
        #region Construction

        /// <summary>
        /// These are null until SetSettings assigns them. A later SetSettings call affects only
        /// instances constructed after it, since each constructor hands the current strings to the
        /// base.
        /// </summary>
        private static string defaultServer;
        private static string defaultServiceName;
        private static string defaultUsername;
        private static string defaultPassword;

        public HessianMessageWrapper() : 
                base(defaultServer, defaultServiceName, defaultUsername, defaultPassword) { ; }

        public HessianMessageWrapper(int timeoutMilliseconds) :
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

        public System.Collections.Generic.List<au.com.pelreza.mobile.messagemanagement.Message> GetDriverMessages(string driverGUID)
        {
    	    object[] parameters = new object[] 
            {
				driverGUID
            };
            
    		MethodInfo MyMethodInfo = 
                        System.Type.GetType("au.com.pelreza.mobile.messagemanagement.svc.MessageManagementService").GetMethod("GetDriverMessages");
    	    object MyReturnValue = HessianMethodCaller.DoHessianMethodCall(parameters, MyMethodInfo);
            
            // The cast requires the result to be a List<Message>. A null result gives null, and
            // any other collection type throws InvalidCastException.
            return (System.Collections.Generic.List<au.com.pelreza.mobile.messagemanagement.Message>) MyReturnValue;
        }
        
        public System.Collections.Generic.List<au.com.pelreza.mobile.messagemanagement.Message> GetMessages(string[] guids, string driverGUID)
        {
    	    // The guids array goes in as a single element, not spread out, so the remote method
    	    // receives it whole as its first argument.
    	    object[] parameters = new object[] 
            {
				guids,
				driverGUID
            };
            
    		MethodInfo MyMethodInfo = 
                        System.Type.GetType("au.com.pelreza.mobile.messagemanagement.svc.MessageManagementService").GetMethod("GetMessages");
    	    object MyReturnValue = HessianMethodCaller.DoHessianMethodCall(parameters, MyMethodInfo);
            
            return (System.Collections.Generic.List<au.com.pelreza.mobile.messagemanagement.Message>) MyReturnValue;
        }

        public au.com.pelreza.mobile.messagemanagement.Message GetMessage(string guid, string driverGUID)
        {   
    	    object[] parameters = new object[] 
            {
				guid,
				driverGUID
            };
            
    		MethodInfo MyMethodInfo = 
                            System.Type.GetType("au.com.pelreza.mobile.messagemanagement.svc.MessageManagementService").GetMethod("GetMessage");
    	    object MyReturnValue = HessianMethodCaller.DoHessianMethodCall(parameters, MyMethodInfo);
            
            return (au.com.pelreza.mobile.messagemanagement.Message)MyReturnValue;
        }
        
        public bool AcknowledgeDriverMessage(string deviceId, string messageGUID)
        {
    	    object[] parameters = new object[] 
            {
				deviceId,
				messageGUID
            };
            
    		// The method name string must match the interface member exactly, otherwise GetMethod
    		// returns null.
    		MethodInfo MyMethodInfo = 
                        System.Type.GetType("au.com.pelreza.mobile.messagemanagement.svc.MessageManagementService").GetMethod("AcknowledgeDriverMessage");
    	    object MyReturnValue = HessianMethodCaller.DoHessianMethodCall(parameters, MyMethodInfo);
            
            // Unboxing to bool throws if the call returns null or a value that is not a bool.
            return (bool)MyReturnValue;
        }
        #endregion


    }
}
