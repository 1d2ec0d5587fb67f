using System;
using System.Linq;

using Mivoza.Runtime.Logging;

namespace WorkForce.BusinessLayer.Managers
{
    /// <summary>
    /// Converts between the enum states, their int codes and the display text stored on jobs and
    /// stops. Each mapping is written out twice, once in the int overload and once in the enum
    /// overload. A new member or a changed label must go into both switches, and into the string
    /// parser where there is one.
    /// </summary>
    static public class JobStateManagement
    {
        /// <summary>
        /// Members are numbered from 0 in declaration order, so NEW is 0, ORIGINAL_UNASSIGNED is
        /// 12 and Empty_Task_State 16. Inserting or reordering a member renumbers every member
        /// after it and changes what an existing int code means.
        /// </summary>
        public enum TASK_STATE
        {
            /// <summary>
            /// New is the default value when a task is created.  It is then moved to Assigned once it has been linked to an assignee.
            /// </summary>
            NEW = 0,

            /// <summary>
            /// When a task is assigned to a user it is moved into the Assigned State.  It will then be Dispatching again once it is being sent to the device.
            /// </summary>
            ASSIGNED,

            /// <summary>
            /// The state is moved into the Dispatching state when it is being sent to the device.  It will then be moved to Dispatched if successful
            /// or Dispatch Failed if the device has deemed the Job unsuitable.
            /// </summary>
            DISPATCHING,

            /// <summary>
            /// A task is updated to the Dispatch Failed state when the device has sent the Job back because the Job is unsuitable.  
            /// It is then moved back into the New state to be reassigned.
            /// </summary>
            DISPATCH_FAILED,

            /// <summary>
            /// A task is moved into the Dispatched state when it has been sent to the device and the device has accepted the Job.
            /// </summary>
            DISPATCHED,

            /// <summary>
            /// A task is moved into the In Progress state when the Job has been accepted by the driver on the device and therefore is in progress.
            /// </summary>
            IN_PROGRESS,

            /// <summary>
            /// When a task's job has been rejected by the driver on the device the Job state will be updated on the server to Aborted.  
            /// It will then be moved to the unassigning state.
            /// </summary>
            ABORTED,

            /// <summary>
            /// When a task is aborted it will then be moved to the Unassigning state so that the syntesis Engine can actioned another allocation.
            /// If the Job cannot be updated without errors then the Job will revert back to the Aborted rather than the Unassigning Job state.
            /// </summary>
            UNASSIGNING,

            /// <summary>
            /// When a Job has been sucessfully unassigned the Job will be updated to the assigned state on the server.  
            /// This will cause the aborted job to be removed from the list on the device.
            /// </summary>
            UNASSIGNED,

            /// <summary>
            /// When a Job has been corretly completed the job will be updated to be in the Complete status and moved to the Completed state 
            /// which will set it as complete on the server.
            /// </summary>
            COMPLETED,

            /// <summary>
            /// This state is used by the server when a Job has been deleted.  Once this is received on the 
            /// device the Job will be deleted from local storage.
            /// </summary>
            DELETED,

            /// <summary>
            /// If after 10 tries the job could not be trasitioned into the Unassigned stated it will be moved into the Unassign Failed state and 
            /// remain there until manually interveded by the driver by an external call to the dispatcher.
            /// </summary>
            UNASSIGN_FAILED,

            /// <summary>
            /// Once a job has been unassigned the server will set it aside for manual re-allocation by the dispatcher.  
            /// The device will update the Job to this state in the local table which will then remove it from the job list.
            /// </summary>
            ORIGINAL_UNASSIGNED,

            JOB_ROUTE_TO_NEXT_CUSTOMER,
            Suspended,
            Stopped,

            /// <summary>
            /// A task that has no state yet; its label is the empty text.
            /// </summary>
            Empty_Task_State
        }

        /// <summary>
        /// Values are explicit and do not follow declaration order: RECEIVED 0, ACCEPTED 1, STARTED
        /// 2, COMPLETED 3, REJECTED 4, DRIVER_ACK_DISPATCH 5, DRIVER_ACK_UNALLOCATE 6, CONTINUED 7,
        /// then ABORTED 8 to UNABLE_TO_START 13.
        /// A new member without its own value takes the previous member's value plus one. Added
        /// after REJECTED it would get 5 and share that code with DRIVER_ACK_DISPATCH.
        /// </summary>
        public enum JOB_STATUS
        {
            /// <summary>
            /// Synthesis has created and allocated this Job to a driver. The device needs to download this Job.
            /// Mapping is 1.1.1.   1.1 Dispatched >> 1.1.1 Pending >> 1.1.1.1 In-Progress.
            /// Linked to TaskState NEW, ASSIGNED and DISPATCHED.
            /// </summary>
            RECEIVED = 0,

            /// <summary>
            /// The driver selected the "Accept" option on the device; however server has not completed the initial call yet.
            /// Mapping is 1.2.1.1  1.2. Acknowledged >> 1.2.1 Acknowledged-Pending >> 1.2.1.1 Acknowledged-In-Progress.
            /// Linked to TaskState IN_PROGRESS.
            /// </summary>
            ACCEPTED,
            
            /// <summary>
            /// The driver selected the "Reject" option on the device; however server has not completed the initial call yet.
            /// Mapping is 3.1.  3 Rejected >> 3.1 Rejected-Unallocated-Pending >> NO 3.1.1 Rejected-Unallocated-In-Progress Status, 
            /// Rejected-Unallocated-In-Progress is not used and should be ignored.
            /// TaskState ABORTED is used when the driver rejects a job to inform the server for reallocation.
            /// </summary>
            REJECTED = 4,
            
            /// <summary>
            /// The driver has started work on the Job.
            /// Mapping is 1.3.  1.3 Started >> N/A >> N/A
            /// Linked to TaskState IN_PROGRESS.
            /// </summary>
            STARTED = 2,

            /// <summary>
            /// The driver has Paused the Job and selected the "Continue" option on the device; 
            /// however server has not completed the initial call yet.  
            /// Mapping is 1.1.1  1.1 Dispatched >> N/A >> 1.1.1.1 In-Progress.
            /// Linked to TaskState IN_PROGRESS.
            /// </summary>
            CONTINUED = 7,

            /// <summary>
            /// The driver has completed the Job.  Mapping is 4.1.  Completed >> 4.1 Completed-Allocated >> N/A
            /// Linked to TaskState COMPLETED.
            /// </summary>
            COMPLETED = 3,

            /// <summary>
            /// Server acknowledge the dispatch or acceptance of the job and the job can now be removed from local device storage.
            /// Mapping is 1.2.1.1.1   1.2 Acknowledged >> 1.2.1 Acknowledged-Pending >> 1.2.1.1 Acknowledged-In-Progress-Finish.
            /// Linked to TaskState IN_PROGRESS.
            /// </summary>
            DRIVER_ACK_DISPATCH = 5,

            /// <summary>
            /// Server acknowledge the unallocation of the job and the job can now be set to the final RejectedUnallocatedFinished state
            /// or in the case of errors the Rejected_omitted state.
            /// Mapping is 2.2.1.1  2.2 Acknowledged_Unallocated >> 2.2.1.1 Acknowledged_Unallocated-Pending >> 2.2.1.1.1 Acknowledged_Unallocated-Finished.
            /// Linked to TaskState COMPLETED upon success, TaskState UNASSIGN_FAILED if 10 tries of unassigning.
            /// </summary>
            DRIVER_ACK_UNALLOCATE = 6,

            ABORTED = 8,
            FINISHED_WITH_ERRORS = 9,
            FINISHED_WITHOUT_ERRORS = 10,
            UNACTIONED = 11,
            UNABLE_TO_COMPLETE = 12,
            UNABLE_TO_START = 13
        }

        /// <summary>
        /// Numbered 0 to 5 in declaration order. PICKUP_UNACTIONED is also the result of parsing
        /// any unrecognised string.
        /// </summary>
        public enum PICKUP_STATUS
        {
            ARRIVED_PICKUP = 0,
            DEPARTED_PICKUP,
            UNABLE_TO_PICKUP,
            ARRIVED_BUT_UNABLE_TO_PICKUP,
            PICKUP_UNACTIONED,
            PICKUP_STARTED
        }

        /// <summary>
        /// Numbered 0 to 5 in declaration order. DELIVERY_UNACTIONED is also the result of parsing
        /// any unrecognised string.
        /// </summary>
        public enum DELIVERY_STATUS
        {
            ARRIVED_DELIVERY = 0,
            DEPARTED_DELIVERY,
            UNABLE_TO_DELIVER,
            ARRIVED_BUT_UNABLE_TO_DELIVER,
            DELIVERY_UNACTIONED,
            DELIVERY_STARTED
        }

        /// <summary>
        /// Any int outside 0 to 16 returns "Unknown" rather than throwing. The labels must stay
        /// identical to the enum overload below.
        /// </summary>
        public static string GetJobTaskState(int taskState)
        {
            string stateString = "Unknown";

            switch (taskState)
            {
                case (int)TASK_STATE.NEW:
                    stateString = "New";
                    break;

                case (int)TASK_STATE.ASSIGNED:
                    stateString = "Assigned";
                    break;

                case (int)TASK_STATE.DISPATCHING:
                    stateString = "Dispatching";
                    break;

                case (int)TASK_STATE.DISPATCH_FAILED:
                    stateString = "Dispatch Failed";
                    break;

                case (int)TASK_STATE.DISPATCHED:
                    stateString = "Dispatched";
                    break;

                case (int)TASK_STATE.IN_PROGRESS:
                    stateString = "In Progress";
                    break;

                case (int)TASK_STATE.ABORTED:
                    stateString = "Aborted";
                    break;

                case (int)TASK_STATE.UNASSIGNING:
                    stateString = "Unassigning";
                    break;

                case (int)TASK_STATE.UNASSIGNED:
                    stateString = "Unassigned";
                    break;

                case (int)TASK_STATE.COMPLETED:
                    stateString = "Completed";
                    break;

                case (int)TASK_STATE.DELETED:
                    stateString = "Deleted";
                    break;

                case (int)TASK_STATE.UNASSIGN_FAILED:
                    stateString = "Unassign Failed";
                    break;

                case (int)TASK_STATE.ORIGINAL_UNASSIGNED:
                    stateString = "Original Unassigned";
                    break;

                case (int)TASK_STATE.JOB_ROUTE_TO_NEXT_CUSTOMER:
                    stateString = "Job Route to Next Customer";
                    break;

                case (int)TASK_STATE.Suspended:
                    stateString = "Suspended";
                    break;

                case (int)TASK_STATE.Stopped:
                    stateString = "Stopped";
                    break;

                case (int)TASK_STATE.Empty_Task_State:
                    stateString = string.Empty;
                    break;
            }

            return stateString;
        }

        /// <summary>
        /// Same labels as the int overload. An enum value cast from an undefined int also falls
        /// through to "Unknown".
        /// </summary>
        public static string GetJobTaskState(TASK_STATE taskState)
        {
            string stateString = "Unknown";

            switch (taskState)
            {
                case TASK_STATE.NEW:
                    stateString = "New";
                    break;

                case TASK_STATE.ASSIGNED:
                    stateString = "Assigned";
                    break;

                case TASK_STATE.DISPATCHING:
                    stateString = "Dispatching";
                    break;

                case TASK_STATE.DISPATCH_FAILED:
                    stateString = "Dispatch Failed";
                    break;

                case TASK_STATE.DISPATCHED:
                    stateString = "Dispatched";
                    break;

                case TASK_STATE.IN_PROGRESS:
                    stateString = "In Progress";
                    break;

                case TASK_STATE.ABORTED:
                    stateString = "Aborted";
                    break;

                case TASK_STATE.UNASSIGNING:
                    stateString = "Unassigning";
                    break;

                case TASK_STATE.UNASSIGNED:
                    stateString = "Unassigned";
                    break;

                case TASK_STATE.COMPLETED:
                    stateString = "Completed";
                    break;

                case TASK_STATE.DELETED:
                    stateString = "Deleted";
                    break;

                case TASK_STATE.UNASSIGN_FAILED:
                    stateString = "Unassign Failed";
                    break;

                case TASK_STATE.ORIGINAL_UNASSIGNED:
                    stateString = "Original Unassigned";
                    break;

                case TASK_STATE.JOB_ROUTE_TO_NEXT_CUSTOMER:
                    stateString = "Job Route to Next Customer";
                    break;

                case TASK_STATE.Suspended:
                    stateString = "Suspended";
                    break;

                case TASK_STATE.Stopped:
                    stateString = "Stopped";
                    break;

                case TASK_STATE.Empty_Task_State:
                    stateString = string.Empty;
                    break;
            }

            return stateString;
        }

        /// <summary>
        /// Parses the job's status text into a JOB_STATUS code. Matching is exact and
        /// case-sensitive. A null status or any other text returns -1, which is not a JOB_STATUS
        /// value and which GetJobStatus(int) shows as "Unknown". A null job throws on the first
        /// line.
        /// </summary>
        public static int GetJobStatus(au.com.pelreza.mobile.taskmanagement.Job job)
        {
            string status = job.Status;

            // "Assigned" is folded into RECEIVED, so the mapping does not round-trip. A job read
            // as "Assigned" comes back out as "Received".
            if ((status == "Received") || (status == "Assigned"))
                return (int)JOB_STATUS.RECEIVED;

            else if (status == "Accepted")
                return (int)JOB_STATUS.ACCEPTED;

            else if (status == "Started")
                return (int)JOB_STATUS.STARTED;

            else if (status == "Continued")
                return (int)JOB_STATUS.CONTINUED;

            else if (status == "Completed")
                return (int)JOB_STATUS.COMPLETED;

            else if (status == "Rejected")
                return (int)JOB_STATUS.REJECTED;

            else if (status == "Driver Ack Dispatch")
                return (int)JOB_STATUS.DRIVER_ACK_DISPATCH;

            else if (status == "Driver Ack Unallocate")
                return (int)JOB_STATUS.DRIVER_ACK_UNALLOCATE;

            else if (status == "Aborted")
                return (int)JOB_STATUS.ABORTED;

            else if (status == "Finished With Errors")
                return (int)JOB_STATUS.FINISHED_WITH_ERRORS;

            else if (status == "Finished Without Errors")
                return (int)JOB_STATUS.FINISHED_WITHOUT_ERRORS;

            else if (status == "Unactioned")
                return (int)JOB_STATUS.UNACTIONED;

            else if (status == "Unable to Complete")
                return (int)JOB_STATUS.UNABLE_TO_COMPLETE;

            else if (status == "Unable to Start")
                return (int)JOB_STATUS.UNABLE_TO_START;

            // -1 must be checked for before the result is cast to JOB_STATUS.
            return -1;
        }

        /// <summary>
        /// Inverse of GetJobStatus(Job) for the fourteen defined codes. -1 and any other int give
        /// "Unknown".
        /// </summary>
        public static string GetJobStatus(int status)
        {
            string statusString = "Unknown";

            switch (status)
            {
                case (int)JOB_STATUS.RECEIVED:
                    statusString = "Received";
                    break;

                case (int)JOB_STATUS.ACCEPTED:
                    statusString = "Accepted";
                    break;

                case (int)JOB_STATUS.STARTED:
                    statusString = "Started";
                    break;

                case (int)JOB_STATUS.CONTINUED:
                    statusString = "Continued";
                    break;

                case (int)JOB_STATUS.COMPLETED:
                    statusString = "Completed";
                    break;

                case (int)JOB_STATUS.REJECTED:
                    statusString = "Rejected";
                    break;

                case (int)JOB_STATUS.DRIVER_ACK_DISPATCH:
                    statusString = "Driver Ack Dispatch";
                    break;

                case (int)JOB_STATUS.DRIVER_ACK_UNALLOCATE:
                    statusString = "Driver Ack Unallocate";
                    break;

                case (int)JOB_STATUS.ABORTED:
                    statusString = "Aborted";
                    break;

                case (int)JOB_STATUS.FINISHED_WITH_ERRORS:
                    statusString = "Finished With Errors";
                    break;

                case (int)JOB_STATUS.FINISHED_WITHOUT_ERRORS:
                    statusString = "Finished Without Errors";
                    break;

                case (int)JOB_STATUS.UNACTIONED:
                    statusString = "Unactioned";
                    break;

                case (int)JOB_STATUS.UNABLE_TO_COMPLETE:
                    statusString = "Unable to Complete";
                    break;

                case (int)JOB_STATUS.UNABLE_TO_START:
                    statusString = "Unable to Start";
                    break;
            }

            return statusString;
        }

        /// <summary>
        /// Keep these labels identical to the int overload so both produce the same text for the
        /// same state.
        /// </summary>
        public static string GetJobStatus(JOB_STATUS status)
        {
            string statusString = "Unknown";

            switch (status)
            {
                case JOB_STATUS.RECEIVED:
                    statusString = "Received";
                    break;

                case JOB_STATUS.ACCEPTED:
                    statusString = "Accepted";
                    break;

                case JOB_STATUS.STARTED:
                    statusString = "Started";
                    break;

                case JOB_STATUS.CONTINUED:
                    statusString = "Continued";
                    break;

                case JOB_STATUS.COMPLETED:
                    statusString = "Completed";
                    break;

                case JOB_STATUS.REJECTED:
                    statusString = "Rejected";
                    break;

                case JOB_STATUS.DRIVER_ACK_DISPATCH:
                    statusString = "Driver Ack Dispatch";
                    break;

                case JOB_STATUS.DRIVER_ACK_UNALLOCATE:
                    statusString = "Driver Ack Unallocate";
                    break;

                case JOB_STATUS.ABORTED:
                    statusString = "Aborted";
                    break;

                case JOB_STATUS.FINISHED_WITH_ERRORS:
                    statusString = "Finished With Errors";
                    break;

                case JOB_STATUS.FINISHED_WITHOUT_ERRORS:
                    statusString = "Finished Without Errors";
                    break;

                case JOB_STATUS.UNACTIONED:
                    statusString = "Unactioned";
                    break;

                case JOB_STATUS.UNABLE_TO_COMPLETE:
                    statusString = "Unable to Complete";
                    break;

                case JOB_STATUS.UNABLE_TO_START:
                    statusString = "Unable to Start";
                    break;
            }

            return statusString;
        }

        /// <summary>
        /// Any int outside 0 to 5 gives "Unknown", which GetPickupStatus(string) reads back as
        /// PICKUP_UNACTIONED.
        /// </summary>
        public static string GetPickupStatus(int status)
        {
            string statusString = "Unknown";

            switch (status)
            {
                case (int)PICKUP_STATUS.ARRIVED_PICKUP:
                    statusString = "Arrived Pickup";
                    break;

                case (int)PICKUP_STATUS.DEPARTED_PICKUP:
                    statusString = "Departed Pickup";
                    break;

                case (int)PICKUP_STATUS.UNABLE_TO_PICKUP:
                    statusString = "Unable to Pickup";
                    break;

                case (int)PICKUP_STATUS.ARRIVED_BUT_UNABLE_TO_PICKUP:
                    statusString = "Arrived But Unable to Pickup";
                    break;

                case (int)PICKUP_STATUS.PICKUP_UNACTIONED:
                    statusString = "Pickup Unactioned";
                    break;

                case (int)PICKUP_STATUS.PICKUP_STARTED:
                    statusString = "Pickup Started";
                    break;
            }

            return statusString;
        }

        public static string GetPickupStatus(PICKUP_STATUS status)
        {
            string statusString = "Unknown";

            switch (status)
            {
                case PICKUP_STATUS.ARRIVED_PICKUP:
                    statusString = "Arrived Pickup";
                    break;

                case PICKUP_STATUS.DEPARTED_PICKUP:
                    statusString = "Departed Pickup";
                    break;

                case PICKUP_STATUS.UNABLE_TO_PICKUP:
                    statusString = "Unable to Pickup";
                    break;

                case PICKUP_STATUS.ARRIVED_BUT_UNABLE_TO_PICKUP:
                    statusString = "Arrived But Unable to Pickup";
                    break;

                case PICKUP_STATUS.PICKUP_UNACTIONED:
                    statusString = "Pickup Unactioned";
                    break;

                case PICKUP_STATUS.PICKUP_STARTED:
                    statusString = "Pickup Started";
                    break;
            }

            return statusString;
        }

        /// <summary>
        /// Exact, case-sensitive match on the labels above. Every other input becomes
        /// PICKUP_UNACTIONED, including null, "Unknown" and misspelt text. An unrecognised value
        /// therefore cannot be told apart from a stop that was never actioned. "Pickup Unactioned"
        /// itself also reaches the final branch.
        /// </summary>
        public static PICKUP_STATUS GetPickupStatus(string status)
        {
            if (status == "Arrived Pickup")
                return PICKUP_STATUS.ARRIVED_PICKUP;

            else if (status == "Departed Pickup")
                return PICKUP_STATUS.DEPARTED_PICKUP;

            else if (status == "Unable to Pickup")
                return PICKUP_STATUS.UNABLE_TO_PICKUP;

            else if (status == "Arrived But Unable to Pickup")
                return PICKUP_STATUS.ARRIVED_BUT_UNABLE_TO_PICKUP;

            else if (status == "Pickup Started")
                return PICKUP_STATUS.PICKUP_STARTED;

            else
                return PICKUP_STATUS.PICKUP_UNACTIONED;
        }

        /// <summary>
        /// Any int outside 0 to 5 gives "Unknown", which GetDeliveryStatus(string) reads back as
        /// DELIVERY_UNACTIONED.
        /// </summary>
        public static string GetDeliveryStatus(int status)
        {
            string statusString = "Unknown";

            switch (status)
            {
                case (int)DELIVERY_STATUS.ARRIVED_DELIVERY:
                    statusString = "Arrived Delivery";
                    break;

                case (int)DELIVERY_STATUS.DEPARTED_DELIVERY:
                    statusString = "Departed Delivery";
                    break;

                case (int)DELIVERY_STATUS.UNABLE_TO_DELIVER:
                    statusString = "Unable to Deliver";
                    break;

                case (int)DELIVERY_STATUS.ARRIVED_BUT_UNABLE_TO_DELIVER:
                    statusString = "Arrived But Unable to Deliver";
                    break;

                case (int)DELIVERY_STATUS.DELIVERY_UNACTIONED:
                    statusString = "Delivery Unactioned";
                    break;

                case (int)DELIVERY_STATUS.DELIVERY_STARTED:
                    statusString = "Delivery Started";
                    break;
            }

            return statusString;
        }

        public static string GetDeliveryStatus(DELIVERY_STATUS status)
        {
            string statusString = "Unknown";

            switch (status)
            {
                case DELIVERY_STATUS.ARRIVED_DELIVERY:
                    statusString = "Arrived Delivery";
                    break;

                case DELIVERY_STATUS.DEPARTED_DELIVERY:
                    statusString = "Departed Delivery";
                    break;

                case DELIVERY_STATUS.UNABLE_TO_DELIVER:
                    statusString = "Unable to Deliver";
                    break;

                case DELIVERY_STATUS.ARRIVED_BUT_UNABLE_TO_DELIVER:
                    statusString = "Arrived But Unable to Deliver";
                    break;

                case DELIVERY_STATUS.DELIVERY_UNACTIONED:
                    statusString = "Delivery Unactioned";
                    break;

                case DELIVERY_STATUS.DELIVERY_STARTED:
                    statusString = "Delivery Started";
                    break;
            }

            return statusString;
        }

        /// <summary>
        /// Exact, case-sensitive match on the labels above. Every other input becomes
        /// DELIVERY_UNACTIONED, including null, "Unknown" and misspelt text. "Delivery Unactioned"
        /// itself also reaches the final branch.
        /// </summary>
        public static DELIVERY_STATUS GetDeliveryStatus(string status)
        {
            if (status == "Arrived Delivery")
                return DELIVERY_STATUS.ARRIVED_DELIVERY;

            else if (status == "Departed Delivery")
                return DELIVERY_STATUS.DEPARTED_DELIVERY;

            else if (status == "Unable to Deliver")
                return DELIVERY_STATUS.UNABLE_TO_DELIVER;

            else if (status == "Arrived But Unable to Deliver")
                return DELIVERY_STATUS.ARRIVED_BUT_UNABLE_TO_DELIVER;

            else if (status == "Delivery Started")
                return DELIVERY_STATUS.DELIVERY_STARTED;

            else
                return DELIVERY_STATUS.DELIVERY_UNACTIONED;
        }

        /// <summary>
        /// Returns the first location whose task type name equals JobManager.PICKUP_JOB_NAME, or
        /// null when there is none. Any later pickup location on the same job is ignored.
        /// job.Locations and each location's MyTaskType must be non-null, or the loop throws.
        /// </summary>
        public static au.com.pelreza.mobile.taskmanagement.JobLocation GetPickupLocation(au.com.pelreza.mobile.taskmanagement.Job job)
        {
            foreach (au.com.pelreza.mobile.taskmanagement.JobLocation loc in job.Locations)
            {
                if (loc.MyTaskType.Name == Managers.JobManager.PICKUP_JOB_NAME)
                    return loc;
            }

            return null;
        }

        /// <summary>
        /// Returns the first location whose task type name equals JobManager.DELIVERY_JOB_NAME, or
        /// null when there is none. The same non-null rules apply as for the pickup lookup.
        /// </summary>
        public static au.com.pelreza.mobile.taskmanagement.JobLocation GetDeliveryLocation(au.com.pelreza.mobile.taskmanagement.Job job)
        {
            foreach (au.com.pelreza.mobile.taskmanagement.JobLocation loc in job.Locations)
            {
                if (loc.MyTaskType.Name == Managers.JobManager.DELIVERY_JOB_NAME)
                    return loc;
            }

            return null;
        }

    }
}
