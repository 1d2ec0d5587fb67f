/*
 * Implements the geolocation service interface by sending position reports through
 * HessianMethodCaller.DoHessianMethodCall. Static connection defaults, filled by SetSettings and
 * read by both constructors, feed the HessianWrapper base, so they must be set before an instance
 * is built.
 */
using System;
using System.Reflection;

using au.com.pelreza.mobile.geolocationmanagement;

namespace WorkForce.Services
{
    public class HessianGeoLocationWrapper : HessianWrapper, au.com.pelreza.mobile.geolocationmanagement.svc.GeolocationManagementService
    {
        #region Construction

        private static string defaultServer;
        private static string defaultServiceName;
        private static string defaultUsername;
        private static string defaultPassword;

        public HessianGeoLocationWrapper() : 
                base(defaultServer, defaultServiceName, defaultUsername, defaultPassword) { ; }

        /// <summary>
        /// Passes timeoutMilliseconds to the base along with the same four static defaults.
        /// </summary>
        public HessianGeoLocationWrapper(int timeoutMilliseconds) :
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
        public bool ReportGeoPositions(string driverGUID, string deviceIPAddress, au.com.pelreza.mobile.geolocationmanagement.MobileWebPositionCollection webPositions)
        {   
    	    // The three arguments follow the interface's parameter order: driver GUID, device IP
    	    // address, then the position collection.
    	    object[] parameters = new object[] 
            {
				driverGUID,
				deviceIPAddress,
				webPositions
            };
            
    		MethodInfo MyMethodInfo = 
                      System.Type.GetType("au.com.pelreza.mobile.geolocationmanagement.svc.GeolocationManagementService").GetMethod("ReportGeoPositions");
    	    object MyReturnValue = HessianMethodCaller.DoHessianMethodCall(parameters, MyMethodInfo);
            
            // Unboxing to bool throws NullReferenceException if the call returns null, and
            // InvalidCastException if it returns anything other than a boxed bool.
            return (bool)MyReturnValue;
        }
        #endregion

    }
}
