/*
 * Queued task on the SYSTEM queue that fetches one message by GUID for the current driver, saves
 * it through MessageManager.SaveMessage and optionally calls back, with up to five attempts.
 */
using System;
using Mivoza.Runtime.QueueManagement;
using au.com.pelreza.mobile.messagemanagement;
using System.Collections.Generic;
using WorkForce.Services;
using WorkForce.BusinessLayer.Managers;
using Mivoza.Runtime.Logging;
using Mivoza.Runtime.Network;

namespace WorkForce.BusinessLayer
{
    public class TaskQueueGetMessage : ServerUpdateQueue
    {
        private Action done;

        public TaskQueueGetMessage(string messageGUID, Action done)
            : base(messageGUID)
        {
            this.done = done;
            QueueName = ServerUpdateQueue.SYSTEM;
            MaxSendAttempts = 5;
            RemoveAfterRetries = true;
        }

        /// <summary>
        /// The form RecoverTasks and Enqueue's read-back call with the stored arguments; done stays
        /// null and is checked before use.
        /// </summary>
        public TaskQueueGetMessage(string messageGUID)
            : this(messageGUID, null)
        {
        }

        protected override bool Task()
        {
            bool success = false;
            if (NetworkUtility.Instance.IsOnline())
            {
                try
                {
                    NetworkUtility.Instance.AddNetworkConnection();
                    HessianMessageWrapper hmw = new HessianMessageWrapper();
                    // The driver GUID is read from AuthenticationManager.current when the task
                    // runs, not when it is queued.
                    Message message = hmw.GetMessage(Args[0] as string, AuthenticationManager.current.DriverGUID);
                    Log.LogInfo("Executing TaskQueueGetMessage using Queue Name " + QueueName);
                    // A null message is not saved, yet success is still set to true below.
                    if (message != null)
                    {
                        MessageManager.SaveMessage(message);
                        Log.LogInfo("TaskQueueGetMessage successful - Message saved to DB");
                    }
                    // success is set before done runs, so an exception from done is caught and the
                    // task still returns true and is not retried.
                    success = true;
                    if (done != null)
                        done();
                }
                catch (Exception e)
                {
                    Log.LogErrorStr("Error for TaskQueueAcknowledgeMessage", e);
                }
                finally
                {
                    NetworkUtility.Instance.RemoveNetworkConnection();
                }
            }
            return success;
        }
    }
}
