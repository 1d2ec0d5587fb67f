/*
 * Queued task on the SYSTEM queue that fetches a driver by name from the server, saves it through
 * DriverRepository and then calls an optional callback, with up to five attempts.
 */
using System;
using Mivoza.Runtime.QueueManagement;
using au.com.pelreza.mobile.drivermanagement;
using WorkForce.Services;
using WorkForce.BusinessLayer.Managers;
using WorkForce.DataAccessLayer;
using Mivoza.Runtime.Logging;
using Mivoza.Runtime.Network;

namespace WorkForce.BusinessLayer
{
    public class TaskQueueGetDriverByName : ServerUpdateQueue
    {
        /// <summary>
        /// Held in a field rather than in the base arguments, and may be null.
        /// </summary>
        private Action done;

        public TaskQueueGetDriverByName(string name, Action done)
            : base(name)
        {
            this.done = done;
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
                    HessianDriverWrapper hdw = new HessianDriverWrapper();
                    Log.LogInfo("Executing TaskQueueGetDriverByName using queue " + QueueName);
                    Driver driver = hdw.GetDriver(Args[0] as string);

                    // A null driver leaves success false, so the task is retried, yet done below
                    // still runs.
                    if (driver != null)
                    {
                        DriverRepository.Save(driver);
                        success = true;
                        Log.LogInfo("Driver returned from server.");
                    }
                    // Skipped when offline or when GetDriver or Save throws, because those paths
                    // never reach this line.
                    if (done != null)
                    {
                        done();
                    }

                }
                catch (Exception e)
                {
                    Log.LogErrorStr("Error for TaskQueueGetDriverByName", e);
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
