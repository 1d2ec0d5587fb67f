/*
 * Exposes the task-management service interface as ordinary method calls by forwarding each one
 * through HessianMethodCaller.DoHessianMethodCall. Connection settings live in four static fields
 * that SetSettings fills and both constructors pass to the HessianWrapper base, so SetSettings has
 * to run before an instance is built for that instance to see them. Every interface method follows
 * one pattern: pack its parameters into an object array in declaration order, look up its own
 * MethodInfo on MobileTaskManagementService by name, make the call, and cast the untyped result
 * back to the declared return type.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using au.com.pelreza.mobile.taskmanagement;
using au.com.pelreza.mobile.drivermanagement;
using au.com.pelreza.mobile.taskmanagement.svc;

namespace WorkForce.Services
{
    public class HessianTaskWrapper : HessianWrapper, MobileTaskManagementService
    {
        /// <summary>
        /// Default server name.
        /// </summary>
        private static string defaultServer;

        /// <summary>
        /// Default service name.
        /// </summary>
        private static string defaultServiceName;

        /// <summary>
        /// Static, so one value is shared by every instance; like the other three settings it stays
        /// null until SetSettings runs.
        /// </summary>
        private static string defaultUsername;

        /// <summary>
        /// Read only when a constructor runs. A later SetSettings call does not reach instances
        /// already built, because the base received the value as a constructor argument.
        /// </summary>
        private static string defaultPassword;

        /// <summary>
        /// No arg constructor which will use the default server for the service.
        /// </summary>
        public HessianTaskWrapper() : base(defaultServer, defaultServiceName, defaultUsername, defaultPassword)
        {
            
        }

        /// <summary>
        /// Ctor to pass in a timeout more suitable for job update which can contain lots of data
        /// </summary>
        /// <param name="timeoutMilliseconds"></param>
        public HessianTaskWrapper(int timeoutMilliseconds)
            : base(defaultServer, defaultServiceName, defaultUsername, defaultPassword, timeoutMilliseconds)
        {

        }

        /// <summary>
        /// Overwrites all four shared defaults, which affect only instances constructed afterwards.
        /// Nothing here checks the values, so null or empty strings reach the base constructor on
        /// the next construction.
        /// </summary>
        public static void SetSettings(string server, string serviceName, string username, string password)
        {
            defaultServer = server;
            defaultServiceName = serviceName;
            defaultUsername = username;
            defaultPassword = password;
        }

        #region MobileTaskManagementService Members

        /// <summary>
        /// The interface method is found by its exact name string. If the name stops matching,
        /// GetMethod returns null. If the interface gains an overload with this name, GetMethod
        /// throws AmbiguousMatchException. The same holds for every method below.
        /// </summary>
        public List<Job> GetAssigneeJobs(string driverGUID)
        {
            // Elements are kept in the parameter order of the interface method, since the args
            // array and the MethodInfo are passed together.
            object[] args = { driverGUID };
            MethodInfo methodInfo = typeof(MobileTaskManagementService).GetMethod("GetAssigneeJobs");

            object result = HessianMethodCaller.DoHessianMethodCall(args, methodInfo);

            // A reference cast rather than a conversion: it throws InvalidCastException unless the
            // call returned a List<Job>, and a null result comes back as null.
            return (List<Job>)result;
        }

        public List<ItemType> GetItemTypes(string driverGUID)
        {
            object[] args = { driverGUID };
            MethodInfo methodInfo = typeof(MobileTaskManagementService).GetMethod("GetItemTypes");

            object result = HessianMethodCaller.DoHessianMethodCall(args, methodInfo);

            return (List<ItemType>)result;
        }

        public Job GetJob(int id)
        {
            object[] args = { id };
            MethodInfo methodInfo = typeof(MobileTaskManagementService).GetMethod("GetJob");

            object result = HessianMethodCaller.DoHessianMethodCall(args, methodInfo);

            return (Job)result;
        }

        #endregion

     

        #region MobileTaskManagementService Members


         public bool UpdateJobStatus(int jobId, string state, string statusStr, string description)
        {
            object[] args = { jobId, state, statusStr, description };
            MethodInfo methodInfo = typeof(MobileTaskManagementService).GetMethod("UpdateJobStatus");

            object result = HessianMethodCaller.DoHessianMethodCall(args, methodInfo);

            // Unboxing to bool throws NullReferenceException on a null result and
            // InvalidCastException on any boxed type other than bool. The same applies to every
            // (bool) return below.
            return (bool)result;
        }

        public bool UpdateLocationStatus(int jobId, string parentStateStr, string locationStateName, string statusStr, string description)
        {
            object[] args = { jobId, parentStateStr, locationStateName, statusStr, description };
            MethodInfo methodInfo = typeof(MobileTaskManagementService).GetMethod("UpdateLocationStatus");

            object result = HessianMethodCaller.DoHessianMethodCall(args, methodInfo);

            return (bool)result;
        }

        /// <summary>
        /// The whole Job object is one argument, together with the locations, items and PODs its
        /// lists reference.
        /// </summary>
        public bool UpdateJob(Job job)
        {
            object[] args = { job };
            MethodInfo methodInfo = typeof(MobileTaskManagementService).GetMethod("UpdateJob");

            object result = HessianMethodCaller.DoHessianMethodCall(args, methodInfo);

            return (bool)result;
        }

        public int AddJob(Job job)
        {
            object[] args = { job };
            MethodInfo methodInfo = typeof(MobileTaskManagementService).GetMethod("AddJob");

            object result = HessianMethodCaller.DoHessianMethodCall(args, methodInfo);

            // Unlike AddItem and AddPOD, this unboxes directly, so the result has to be exactly a
            // boxed int. A boxed long such as 7L would throw here, while Convert.ToInt32 would
            // turn it into 7.
            return (int)result;
        }


		   public bool RejectJob(int MivozaJobId, string reasonCodeGUID)
        {
            object[] args = { MivozaJobId, reasonCodeGUID };
            MethodInfo methodInfo = typeof(MobileTaskManagementService).GetMethod("RejectJob");

            object result = HessianMethodCaller.DoHessianMethodCall(args, methodInfo);

            return (bool)result;
        }
		
        public bool UnableToCompleteLocation( int jobId, int jobLocationId,  string reasonCodeGUID)
        {
            object[] args = { jobId, jobLocationId, reasonCodeGUID };
            MethodInfo methodInfo = typeof(MobileTaskManagementService).GetMethod("UnableToCompleteLocation");

            object result = HessianMethodCaller.DoHessianMethodCall(args, methodInfo);

            return (bool)result;
        }

        /// <summary>
        /// Same call shape as UnableToCompleteLocation with a reason string appended as the fourth
        /// argument. The two map to separate interface methods looked up by distinct names.
        /// </summary>
        public bool UnableToCompleteLocationWithReason( int jobId, int jobLocationId,  string reasonCodeGUID, string reason)
        {
            object[] args = { jobId, jobLocationId, reasonCodeGUID, reason };
            MethodInfo methodInfo = typeof(MobileTaskManagementService).GetMethod("UnableToCompleteLocationWithReason");

            object result = HessianMethodCaller.DoHessianMethodCall(args, methodInfo);

            return (bool)result;
        }

        /// <summary>
        /// The lower-case name matches the interface member. The string passed to GetMethod must
        /// keep that exact casing, because the lookup is case-sensitive.
        /// </summary>
        public bool isUnassigned(int jobId)
        {
            object[] args = { jobId };
            MethodInfo methodInfo = typeof(MobileTaskManagementService).GetMethod("isUnassigned");

            object result = HessianMethodCaller.DoHessianMethodCall(args, methodInfo);

            return (bool)result;
        }

        #endregion

        #region MobileTaskManagementService Members

        /// <summary>
        /// The Assignee object goes into args together with the id. Nothing here checks either for
        /// null.
        /// </summary>
        public bool AcknowledgeJobDispatch(int id, Assignee assignee)
        {
            object[] args = { id, assignee };
            MethodInfo methodInfo = typeof(MobileTaskManagementService).GetMethod("AcknowledgeJobDispatch");

            object result = HessianMethodCaller.DoHessianMethodCall(args, methodInfo);

            return (bool)result;
        }

        public bool AcknowledgeJobUnallocation(int id, Assignee assignee)
        {
            object[] args = { id, assignee };
            MethodInfo methodInfo = typeof(MobileTaskManagementService).GetMethod("AcknowledgeJobUnallocation");

            object result = HessianMethodCaller.DoHessianMethodCall(args, methodInfo);

            return (bool)result;
        }

        #endregion

        #region MobileTaskManagementService Members


        /// <summary>
        /// AddJobLocation and RemoveJobLocation below take the same (jobId, JobLocation) pair; only
        /// the looked-up method name differs.
        /// </summary>
        public bool UpdateJobLocation(int jobId, JobLocation jobLocation)
        {
            object[] args = { jobId, jobLocation };
            MethodInfo methodInfo = typeof(MobileTaskManagementService).GetMethod("UpdateJobLocation");

            object result = HessianMethodCaller.DoHessianMethodCall(args, methodInfo);

            return (bool)result;
        }

        public bool AddJobLocation(int jobId, JobLocation jobLocation)
        {
            object[] args = { jobId, jobLocation };
            MethodInfo methodInfo = typeof(MobileTaskManagementService).GetMethod("AddJobLocation");

            object result = HessianMethodCaller.DoHessianMethodCall(args, methodInfo);

            return (bool)result;
        }

        public bool RemoveJobLocation(int jobId, JobLocation jobLocation)
        {
            object[] args = { jobId, jobLocation };
            MethodInfo methodInfo = typeof(MobileTaskManagementService).GetMethod("RemoveJobLocation");

            object result = HessianMethodCaller.DoHessianMethodCall(args, methodInfo);

            return (bool)result;
        }

        public bool UpdateItem(int jobId, JobItem item)
        {
            object[] args = { jobId, item };
            MethodInfo methodInfo = typeof(MobileTaskManagementService).GetMethod("UpdateItem");

            object result = HessianMethodCaller.DoHessianMethodCall(args, methodInfo);

            return (bool)result;
        }

        /// <summary>
        /// The whole array travels as a single element of args, so args has two entries, not one
        /// per item.
        /// </summary>
        public bool UpdateItems(int jobId, JobItem[] items)
        {
            object[] args = { jobId, items };
            MethodInfo methodInfo = typeof(MobileTaskManagementService).GetMethod("UpdateItems");

            object result = HessianMethodCaller.DoHessianMethodCall(args, methodInfo);

            return (bool)result;
        }

        public int AddItem(int jobId, JobItem item)
        {
            object[] args = { jobId, item };
            MethodInfo methodInfo = typeof(MobileTaskManagementService).GetMethod("AddItem");

            object result = HessianMethodCaller.DoHessianMethodCall(args, methodInfo);

            // Convert.ToInt32 accepts any convertible numeric result: a boxed long 12L becomes 12.
            // A null result gives 0, and a value outside the int range throws OverflowException.
            return Convert.ToInt32(result);
        }

        /// <summary>
        /// The cast does not copy the returned array, and a null result stays null.
        /// </summary>
        public JobItem[] AddItems(int jobId, JobItem[] items)
        {
            object[] args = { jobId, items };
            MethodInfo methodInfo = typeof(MobileTaskManagementService).GetMethod("AddItems");

            object result = HessianMethodCaller.DoHessianMethodCall(args, methodInfo);

            return (JobItem[])result;
        }

        public bool RemoveItem(int jobId, JobItem item)
        {
            object[] args = { jobId, item };
            MethodInfo methodInfo = typeof(MobileTaskManagementService).GetMethod("RemoveItem");

            object result = HessianMethodCaller.DoHessianMethodCall(args, methodInfo);

            return (bool)result;
        }

        public int AddPOD(int jobId, POD pod)
        {
            object[] args = { jobId, pod };
            MethodInfo methodInfo = typeof(MobileTaskManagementService).GetMethod("AddPOD");

            object result = HessianMethodCaller.DoHessianMethodCall(args, methodInfo);
            
            return Convert.ToInt32(result);

        }

        /// <summary>
        /// Array casts check the runtime array type, not its elements. An object[] result holding
        /// POD instances would therefore throw here, just as a non-JobItem[] array would in
        /// AddItems.
        /// </summary>
        public POD[] AddPODs(int jobId, POD[] pods)
        {
            object[] args = { jobId, pods };
            MethodInfo methodInfo = typeof(MobileTaskManagementService).GetMethod("AddPODs");

            object result = HessianMethodCaller.DoHessianMethodCall(args, methodInfo);

            return (POD[])result;
        }

        public bool UpdatePOD(int jobId, POD pod)
        {
            object[] args = { jobId, pod };
            MethodInfo methodInfo = typeof(MobileTaskManagementService).GetMethod("UpdatePOD");

            object result = HessianMethodCaller.DoHessianMethodCall(args, methodInfo);

            return (bool)result;
        }

        public bool RemovePOD(int jobId, POD pod)
        {
            object[] args = { jobId, pod };
            MethodInfo methodInfo = typeof(MobileTaskManagementService).GetMethod("RemovePOD");

            object result = HessianMethodCaller.DoHessianMethodCall(args, methodInfo);

            return (bool)result;
        }

       
        #endregion
    }
}
