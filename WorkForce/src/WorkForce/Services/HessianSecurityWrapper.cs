/*
 * Implements the security-management service interface, passing device registration, login, logoff
 * and ping calls to HessianMethodCaller.DoHessianMethodCall. Each method packs its arguments in
 * parameter order, looks up the interface method by name through reflection, makes the call and
 * casts the result to bool or Authentication. The connection defaults are static fields that
 * SetSettings fills and the constructors read, so they must be set before any instance is created.
 */
using System;
using System.Reflection;

namespace WorkForce.Services
{
    public class HessianSecurityWrapper : HessianWrapper, au.com.pelreza.mobile.securitymanagement.svc.SecurityManagementService
    {
        #region Construction

        /// <summary>
        /// These stay null until SetSettings runs. Each wrapper class keeps its own set, so setting
        /// this one does not configure the others.
        /// </summary>
        private static string defaultServer;
        private static string defaultServiceName;
        private static string defaultUsername;
        private static string defaultPassword;

        public HessianSecurityWrapper() : 
                base(defaultServer, defaultServiceName, defaultUsername, defaultPassword) { ; }

        public HessianSecurityWrapper(int timeoutMilliseconds) :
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
        public bool RegisterDeviceIDForNotifications(string phoneToken, string deviceID)
        {   
    	    // The token goes before the device ID, following the interface signature.
    	    object[] parameters = new object[] 
            {
				phoneToken,
				deviceID
            };
            
    		MethodInfo MyMethodInfo = System.Type.GetType("au.com.pelreza.mobile.securitymanagement.svc.SecurityManagementService").GetMethod("RegisterDeviceIDForNotifications");
    	    object MyReturnValue = HessianMethodCaller.DoHessianMethodCall(parameters, MyMethodInfo);
            
            return (bool)MyReturnValue;
        }
        
        public au.com.pelreza.mobile.securitymanagement.Authentication LoginAndRegister(string deviceId, 
                            string deviceIPAddress, au.com.pelreza.mobile.securitymanagement.Authentication authenticationToken)
        {   
    	    // The Authentication passed in is sent as the third argument, after device ID and IP
    	    // address. The cast gives null if the call returns null.
    	    object[] parameters = new object[] 
            {
				deviceId,
				deviceIPAddress,
				authenticationToken
            };
            
    		MethodInfo MyMethodInfo = System.Type.GetType("au.com.pelreza.mobile.securitymanagement.svc.SecurityManagementService").GetMethod("LoginAndRegister");
    	    object MyReturnValue = HessianMethodCaller.DoHessianMethodCall(parameters, MyMethodInfo);
            
            return (au.com.pelreza.mobile.securitymanagement.Authentication)MyReturnValue;
        }
        
        
        /// <summary>
        /// Takes the same arguments and returns the same type as LoginAndRegister; only the remote
        /// method name looked up below differs.
        /// </summary>
        public au.com.pelreza.mobile.securitymanagement.Authentication LogoffAndDeRegister(string deviceId, 
                            string deviceIPAddress, au.com.pelreza.mobile.securitymanagement.Authentication authenticationToken)
        {   
    	    object[] parameters = new object[] 
            {
				deviceId,
				deviceIPAddress,
				authenticationToken
            };
            
    		MethodInfo MyMethodInfo = System.Type.GetType("au.com.pelreza.mobile.securitymanagement.svc.SecurityManagementService").GetMethod("LogoffAndDeRegister");
    	    object MyReturnValue = HessianMethodCaller.DoHessianMethodCall(parameters, MyMethodInfo);
            
            return (au.com.pelreza.mobile.securitymanagement.Authentication)MyReturnValue;
        }
        
        public bool DevicePing(string deviceId, string deviceIPAddress)
        {   
    	    object[] parameters = new object[] 
            {
				deviceId,
				deviceIPAddress
            };
            
    		// Reflection resolves the interface type on every call. If Type.GetType cannot find
    		// the name in the calling assembly or mscorlib, it returns null and GetMethod throws
    		// NullReferenceException.
    		MethodInfo MyMethodInfo = System.Type.GetType("au.com.pelreza.mobile.securitymanagement.svc.SecurityManagementService").GetMethod("DevicePing");
    	    object MyReturnValue = HessianMethodCaller.DoHessianMethodCall(parameters, MyMethodInfo);
            
            // Unboxing throws when the result is null or not a bool, so a null reply surfaces as
            // an exception rather than as false.
            return (bool)MyReturnValue;
        }
        
        #endregion

    }
}
