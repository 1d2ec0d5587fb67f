/*
 * Client for the mobile attribute management service that implements its interface by forwarding
 * each call over Hessian. Every method packs its parameters into an object array in interface
 * order and finds the matching interface method by name through reflection. It passes both to
 * HessianMethodCaller.DoHessianMethodCall, then unboxes the reply as a bool. Connection settings
 * live in static fields that SetSettings fills and the constructors read.
 */
using System;
using System.Reflection;
using au.com.pelreza.mobile.attributemanagement.svc;


namespace WorkForce.Services
{
    public class HessianAttributeWrapper : HessianWrapper, MobileAttributeManagementService
    {
        /// <summary>
        /// Shared by every instance. SetSettings must run before construction, because each
        /// constructor hands the current values to the base and later changes do not reach existing
        /// instances.
        /// </summary>
        private static string defaultServer;
        private static string defaultServiceName;
        private static string defaultUsername;
        private static string defaultPassword;

        public HessianAttributeWrapper()
            : base(defaultServer, defaultServiceName, defaultUsername, defaultPassword)
        {
        }

        /// <summary>
        /// Same as the default constructor, but also passes a timeout in milliseconds to the base.
        /// </summary>
        public HessianAttributeWrapper(int timeoutMilliseconds)
            : base(defaultServer, defaultServiceName, defaultUsername, defaultPassword, timeoutMilliseconds)
        {
        }

        public static void SetSettings(String server, String serviceName, String username, String password)
        {
            defaultServer = server;
            defaultServiceName = serviceName;
            defaultUsername = username;
            defaultPassword = password;
        }


        public bool UpdateCustomerAttributeValues(string entityGUID, au.com.pelreza.mobile.attributemanagement.CustomerAttributeValue[] attributeValues)
        {
            object[] args = new object[] { entityGUID, attributeValues };
            // Type.GetType with a name that has no assembly part only finds types in the calling
            // assembly or the core library. GetMethod by name alone requires the method to have no
            // overloads.
            MethodInfo mi = System.Type.GetType("au.com.pelreza.mobile.attributemanagement.svc.MobileAttributeManagementService").GetMethod("UpdateCustomerAttributeValues");
            object ret = HessianMethodCaller.DoHessianMethodCall(args, mi);

            // Unboxing throws if the reply is null or is not a bool.
            return (bool)ret;
        }

        public bool UpdateCustomerAttributeValue(string entityGUID, au.com.pelreza.mobile.attributemanagement.CustomerAttributeValue attributeValue)
        {
            object[] args = new object[] { entityGUID, attributeValue };
            MethodInfo mi = System.Type.GetType("au.com.pelreza.mobile.attributemanagement.svc.MobileAttributeManagementService").GetMethod("UpdateCustomerAttributeValue");
            object ret = HessianMethodCaller.DoHessianMethodCall(args, mi);

            return (bool)ret;
        }

        public bool UpdateJobAttributeValues(int mivoZaJobId, au.com.pelreza.mobile.attributemanagement.JobAttributeValue[] attributeValues)
        {
            // Job, job location and job item calls send an int identifier, boxed into the array,
            // while customer calls send a GUID string.
            object[] args = new object[] { mivoZaJobId, attributeValues };
            MethodInfo mi = System.Type.GetType("au.com.pelreza.mobile.attributemanagement.svc.MobileAttributeManagementService").GetMethod("UpdateJobAttributeValues");
            object ret = HessianMethodCaller.DoHessianMethodCall(args, mi);

            return (bool)ret;
        }

        public bool UpdateJobAttributeValue(int mivoZaJobId, au.com.pelreza.mobile.attributemanagement.JobAttributeValue attributeValue)
        {
            object[] args = new object[] { mivoZaJobId, attributeValue };
            MethodInfo mi = System.Type.GetType("au.com.pelreza.mobile.attributemanagement.svc.MobileAttributeManagementService").GetMethod("UpdateJobAttributeValue");
            object ret = HessianMethodCaller.DoHessianMethodCall(args, mi);

            return (bool)ret;
        }

        public bool UpdateJobLocationAttributeValues(int mivoZaJobLocationId, au.com.pelreza.mobile.attributemanagement.JobLocationAttributeValue[] attributeValues)
        {
            object[] args = new object[] { mivoZaJobLocationId, attributeValues };
            // The array and single-value forms differ only in the method name looked up and the
            // argument type.
            MethodInfo mi = System.Type.GetType("au.com.pelreza.mobile.attributemanagement.svc.MobileAttributeManagementService").GetMethod("UpdateJobLocationAttributeValues");
            object ret = HessianMethodCaller.DoHessianMethodCall(args, mi);

            return (bool)ret;
        }

        public bool UpdateJobLocationAttributeValue(int mivoZaJobLocationId, au.com.pelreza.mobile.attributemanagement.JobLocationAttributeValue attributeValue)
        {
            object[] args = new object[] { mivoZaJobLocationId, attributeValue };
            MethodInfo mi = System.Type.GetType("au.com.pelreza.mobile.attributemanagement.svc.MobileAttributeManagementService").GetMethod("UpdateJobLocationAttributeValue");
            object ret = HessianMethodCaller.DoHessianMethodCall(args, mi);

            return (bool)ret;
        }

        public bool UpdateJobItemAttributeValues(int mivoZaJobitemId, au.com.pelreza.mobile.attributemanagement.JobItemAttributeValue[] attributeValues)
        {
            // The element order must match the parameter order of the interface method being
            // called.
            object[] args = new object[] { mivoZaJobitemId, attributeValues };
            MethodInfo mi = System.Type.GetType("au.com.pelreza.mobile.attributemanagement.svc.MobileAttributeManagementService").GetMethod("UpdateJobItemAttributeValues");
            object ret = HessianMethodCaller.DoHessianMethodCall(args, mi);

            return (bool)ret;
        }

        public bool UpdateJobItemAttributeValue(int mivoZaJobitemId, au.com.pelreza.mobile.attributemanagement.JobItemAttributeValue jobItemAttributeValue)
        {
            // Same pattern as above, with a single JobItemAttributeValue.
            object[] args = new object[] { mivoZaJobitemId, jobItemAttributeValue };
            MethodInfo mi = System.Type.GetType("au.com.pelreza.mobile.attributemanagement.svc.MobileAttributeManagementService").GetMethod("UpdateJobItemAttributeValue");
            object ret = HessianMethodCaller.DoHessianMethodCall(args, mi);

            return (bool)ret;
        }
    }

}
