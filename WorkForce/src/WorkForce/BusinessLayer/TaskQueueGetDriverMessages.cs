/*
 * Queued task on the SYSTEM queue that downloads a driver's messages, saves them through
 * MessageManager.SaveServerMessages and optionally calls back, with up to five attempts before
 * removal.
 */
using System;
using Mivoza.Runtime.QueueManagement;
using System.Collections.Generic;
using au.com.pelreza.mobile.messagemanagement;
using WorkForce.Services;
using WorkForce.BusinessLayer.Managers;
using Mivoza.Runtime.Logging;
using Mivoza.Runtime.Network;

namespace WorkForce.BusinessLayer
{
    public class TaskQueueGetDriverMessages : ServerUpdateQueue
    {
        private Action done;

        public TaskQueueGetDriverMessages(string driverGUID, Action done)
            : base(driverGUID)
        {
            this.done = done;
            QueueName = ServerUpdateQueue.SYSTEM;
            MaxSendAttempts = 5;
            RemoveAfterRetries = true;
        }

        /// <summary>
        /// Same settings as the first constructor, but done stays null, so no callback runs.
        /// </summary>
        public TaskQueueGetDriverMessages(string driverGUID)
            : base(driverGUID)
        {
            QueueName = ServerUpdateQueue.SYSTEM;
            MaxSendAttempts = 5;
            RemoveAfterRetries = true;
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
                    Log.LogInfo("Executing TaskQueueGetDriverMessages using queue " + QueueName);
                    List<Message> driverMessages = hmw.GetDriverMessages(Args[0] as string);
                    // A null or empty list saves nothing but still counts as success, so only
                    // being offline or an exception triggers a retry.
                    if (driverMessages != null && driverMessages.Count > 0)
                    {
                        MessageManager.SaveServerMessages(driverMessages);
                        Log.LogInfo("Executing TaskQueueGetDriverMessages - " + driverMessages.Count + " Messages saved to DB");
                    }
                    // done runs before success is set. If it throws, the catch logs it and the
                    // task returns false, so the task is retried and done may run again.
                    if (done != null)
                    {
                        done();
                    }
                    success = true;
                }
                catch (Exception e)
                {
                    Log.LogErrorStr("Error for TaskQueueGetDriverMessages", e);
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
