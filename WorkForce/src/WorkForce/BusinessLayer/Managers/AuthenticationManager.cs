/*
 * Logs a driver on and off, using the remote security service first and the locally stored
 * credential records when the device is offline or the server cannot be reached. Every logon and
 * logoff path leaves its resulting Authentication in the shared static current property, which
 * other managers read, for example MessageManager for the DriverGUID. A successful server call is
 * merged into the local store by UpdateAuthenticationToken, so a later offline logon can check the
 * password against that stored record. Each remote call is bracketed by AddNetworkConnection and
 * RemoveNetworkConnection, with the removal in a finally block so the pairing holds when the call
 * throws.
 */
using System;
using System.Collections.Generic;
using au.com.pelreza.mobile.drivermanagement;
using au.com.pelreza.mobile.vehiclemanagement;
using au.com.pelreza.mobile.messagemanagement;
using au.com.pelreza.mobile.geolocationmanagement;
using au.com.pelreza.mobile.codetablemanagement;
using System.Security.Cryptography.X509Certificates;
using System.Net;
using Catnap;
using Mivoza.Runtime.QueueManagement;
using Mivoza.Runtime.Network;
using Mivoza.Runtime.Logging;
using WorkForce.Services;
using WorkForce.DataAccessLayer;
using WorkForce.BusinessLayer;
using au.com.pelreza.mobile.securitymanagement;


namespace WorkForce.BusinessLayer.Managers
{
    public static class AuthenticationManager
    {
        /// <summary>
        /// The Authentication from the most recent Logon, LogonLocally or Logoff, and null until
        /// one of them has run. Logoff reads it as the token to send, so logoff expects an earlier
        /// logon.
        /// </summary>
        public static Authentication current { set; get; }

        // Online Login and Authentication
        public static au.com.pelreza.mobile.securitymanagement.Authentication Logon(string driverName, string password, string vehicleName)
        {
                string deviceId = Configuration.Settings.DeviceID;
                string deviceIP = Configuration.Settings.DeviceIP;

                au.com.pelreza.mobile.securitymanagement.Authentication token = new au.com.pelreza.mobile.securitymanagement.Authentication();
                token.Username = driverName;
                token.Password = password;
                token.VehicleName = vehicleName;

                // Two checks pick the path: when the device is online and the server is available,
                // the server is used; if either check fails, AuthenticateLocally runs with the
                // same credentials.
                if (NetworkUtility.Instance.IsOnline())
                {
                    if (NetworkUtility.Instance.IsServerAvailable())
                    {
                        NetworkUtility.Instance.AddNetworkConnection();

                        au.com.pelreza.mobile.securitymanagement.Authentication auth = null;
                        HessianSecurityWrapper securityService = new HessianSecurityWrapper();
                        // Sets this call's timeout to 60000 instead of the wrapper's default.
                        securityService.Timeout = 60000;

                        try
                        {
                            auth = securityService.LoginAndRegister(deviceId, deviceIP, token);
                            // Runs only when LoginAndRegister returned without throwing, and
                            // writes the server's result into the local record with the same
                            // username.
                            UpdateAuthenticationToken(auth);
                        }
                        catch (Exception e)
                        {
                            // Any failure in the call or in the local update becomes an
                            // unauthenticated token that carries the supplied credentials and the
                            // exception message, so Logon itself does not throw for server errors.
                            auth = new au.com.pelreza.mobile.securitymanagement.Authentication();
                            auth.Username = driverName;
                            auth.Password = password;
                            auth.VehicleName = vehicleName;
                            auth.IsAuthenticated = false;
                            auth.Error = "Failed to Logon - server error. " + e.Message;
                        }
                        finally
                        {
                            NetworkUtility.Instance.RemoveNetworkConnection();
                        }


                        // Authentication error has occurred.
                        if (auth == null)
                        {
                            auth = new Authentication();
                            auth.Username = driverName;
                            auth.Password = password;
                            auth.VehicleName = vehicleName;

                            auth.Error = "Failed to Logon - server error.";
                            auth.IsAuthenticated = false;
                        }
                        // Every path stores its result in current before returning, failures
                        // included, so current always reflects the last attempt.
                        current = auth;
                        return auth;
                    }
                    else
                    {
                        token = AuthenticateLocally(driverName, password, vehicleName);
                        current = token;
                        return token;
                    }
                }
                else
                {
                    token = AuthenticateLocally(driverName, password, vehicleName);
                    current = token;
                    return token;
                }
        }

        // Offline Login and Authentication
        public static au.com.pelreza.mobile.securitymanagement.Authentication LogonLocally(string driverName, string password, string vehicleName)
        {
            Authentication token = AuthenticateLocally(driverName, password, vehicleName);

            // Adds the error text that AuthenticateLocally leaves unset on failure.
            if (token.IsAuthenticated == false)
            {
                token.Error = "Failed to Logon locally - check username and password.";
            }
            current = token;
            return token;
        }


        /// <summary>
        /// Only checks and never saves: it returns true when the first stored record with this
        /// username has a password equal to the given one by ordinal string comparison. No record,
        /// or a different password, gives false.
        /// </summary>
        public static bool AuthenticateLocally(string driverName, string password)
        {
            using (var uow = UnitOfWork.Start())
            {
                AuthenticationCriteria criteria = new AuthenticationCriteria().ByUsername(driverName);
                List<Authentication> authTokenList = uow.Session.List<Authentication>(criteria);

                if (authTokenList.Count > 0)
                {
                    Authentication token = authTokenList[0];
                    if (token.Password == password)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Works like the bool overload, but on success it marks the stored record authenticated,
        /// saves it, and returns that stored record with whatever DriverGUID and vehicle it last
        /// held. On failure it returns a new, unsaved token with the supplied values and
        /// IsAuthenticated false.
        /// </summary>
        public static Authentication AuthenticateLocally(string driverName, string password, string vehicleName)
        {
            using (var uow = UnitOfWork.Start())
            {
                AuthenticationCriteria criteria = new AuthenticationCriteria().ByUsername(driverName);
                List<Authentication> authTokenList = uow.Session.List<Authentication>(criteria);

                if (authTokenList.Count > 0)
                {
                    Authentication token = authTokenList[0];
                    if (token.Password == password)
                    {
                        token.IsAuthenticated = true;
                        AuthenticationRepository.Save(token);
                        return token;
                    }
                }
            }
            return new Authentication() { IsAuthenticated = false, Username = driverName, VehicleName = vehicleName, Password = password };
        }

        public static Authentication Logoff()
        {
            au.com.pelreza.mobile.securitymanagement.Authentication auth;
            // token and current start as the same object, so on the offline branches every change
            // made to token also applies to current.
            au.com.pelreza.mobile.securitymanagement.Authentication token = current;

            string deviceId = Configuration.Settings.DeviceID;
            string deviceIP = Configuration.Settings.DeviceIP;

            if (NetworkUtility.Instance.IsOnline())
            {
                if (NetworkUtility.Instance.IsServerAvailable())
                {
                    NetworkUtility.Instance.AddNetworkConnection();

                    HessianSecurityWrapper securityService = new HessianSecurityWrapper();
                    try
                    {
                        // If this throws, the user is marked logged off in memory only and
                        // returned at once. The finally block still releases the connection, but
                        // nothing is saved.
                        auth = securityService.LogoffAndDeRegister(deviceId, deviceIP, token);
                    }
                    catch (Exception)
                    {
                        current.isAuthenticated = false;
                        return current;
                    }
                    finally
                    {
                        NetworkUtility.Instance.RemoveNetworkConnection();
                    }

                    // A non-null reply replaces current. A null reply keeps the existing token and
                    // marks it logged off. In both cases the result is then saved locally.
                    if (auth != null)
                    {
                        current = auth;
                    }
                    else
                    {
                        current.isAuthenticated = false;
                    }

                    AuthenticationRepository.Save(current);
                    return current;
                }
                else
                {
                    // Logoff still completes locally when the server cannot be reached: the token
                    // is marked unauthenticated with an error and saved, so the stored record no
                    // longer counts as authenticated.
                    token.Error = "Cannot connect to Server";
                    token.IsAuthenticated = false;
                    current.isAuthenticated = false;
                    AuthenticationRepository.Save(token);
                    return token;
                }
            }
            else
            {
                token.Error = "Cannot connect to Server";
                token.IsAuthenticated = false;
                current.isAuthenticated = false;
                AuthenticationRepository.Save(token);
                return token;
            }
        }

        /// <summary>
        /// Adds a local admin record with fixed credentials unless a record with that username
        /// already exists, so repeated calls create at most one.
        /// </summary>
        public static void CreateAdminUser()
        {
            //Create local admin user
            Authentication adminUser = new Authentication();
            adminUser.Username = "admin";
            adminUser.Password = "admin123";
            adminUser.VehicleName = "vehicle";
            adminUser.IsActive = true;

            // The cast relies on FindByUsername returning the List produced by the session query.
            var user = (List<au.com.pelreza.mobile.securitymanagement.Authentication>)AuthenticationRepository.FindByUsername("admin");
            if (user != null && user.Count > 0)
            {
                Mivoza.Runtime.Logging.Log.LogInfo("An Admin User already exists - no need to create another one");
            }
            else
            {
                AuthenticationRepository.Save(adminUser);
                Mivoza.Runtime.Logging.Log.LogInfo("Admin User Created");
            }
        }

        /// <summary>
        /// Merges a server logon result into the local store. When a record with the same username
        /// exists, it is marked active and takes the server's authenticated flag, DriverGUID and
        /// vehicle. The password is copied only when the server accepted the logon, so a rejected
        /// attempt does not overwrite the last accepted password. With no such record, the server's
        /// token itself is saved as a new record.
        /// </summary>
        private static void UpdateAuthenticationToken(Authentication token)
        {
            using (var uow = UnitOfWork.Start())
            {
                AuthenticationCriteria criteria = new AuthenticationCriteria().ByUsername(token.Username);
                List<Authentication> authTokenList = uow.Session.List<Authentication>(criteria);

                if (authTokenList.Count > 0)
                {
                    Authentication myToken = authTokenList[0];
                    myToken.IsActive = true;
                    myToken.IsAuthenticated = token.IsAuthenticated;
                    myToken.DriverGUID = token.DriverGUID;
                    myToken.VehicleName = token.VehicleName;
                    if (token.IsAuthenticated)
                        myToken.Password = token.Password;
                    uow.Session.SaveOrUpdate(myToken);
                }
                else
                {
                    uow.Session.SaveOrUpdate(token);
                }
            }
        }
    }
}
