/*
 * Registers the phone token and device ID for notifications through a queued task, replacing any
 * registration that is still waiting in that task's queue.
 */
using Mivoza.Runtime.Logging;
using au.com.pelreza.mobile.codetablemanagement;
using WorkForce.DataAccessLayer;
using Catnap;
using Mivoza.Runtime.QueueManagement;
using WorkForce.BusinessLayer;
using Mivoza.Runtime.Network;
using WorkForce.Configuration;


namespace WorkForce.BusinessLayer.Managers
{
    public static class WFNotificationManager
    {
        public static void RegisterForNotifications(string phoneToken, string deviceID)
        {
            TaskQueueRegisterDeviceIDForNotifications tq = new TaskQueueRegisterDeviceIDForNotifications(phoneToken, deviceID);
            
            // Remove any previous tasks so there is only one left in the queue.
            ServerUpdateQueue.RemoveProcessor(tq.QueueName); 
            
            // The task is enqueued after the removal, so the new task is not cleared along with
            // the old ones.
            tq.Enqueue();
        }
    }
}
