/*
 * Queued task on the SYSTEM queue that downloads all code tables from the server and stores them
 * through CodeTableRepository, with up to five attempts before removal.
 */
using System;
using Mivoza.Runtime.QueueManagement;
using au.com.pelreza.mobile.codetablemanagement;
using WorkForce.BusinessLayer.Managers;
using WorkForce.Services;
using WorkForce.DataAccessLayer;
using Mivoza.Runtime.Logging;
using Mivoza.Runtime.Network;

namespace WorkForce.BusinessLayer
{
    public class TaskQueueGetCodeTables : ServerUpdateQueue
    {
        public TaskQueueGetCodeTables()
            : base()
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
                    Log.LogInfo("Executing TaskQueueGetCodeTables using queue " + QueueName);
                    HessianCodeTableWrapper hctw = new HessianCodeTableWrapper();
                    CodeTables[] codeTables = hctw.GetCodeTables();
                    // A null or empty download leaves success false, so the queue tries again;
                    // otherwise success is whatever AddCodeTables returns.
                    if (codeTables != null && codeTables.Length > 0)
                    {
                        success = CodeTableRepository.AddCodeTables(codeTables);
                        // Logged after any AddCodeTables call, including one that returned false.
                        Log.LogInfo("Code Tables Updated.");
                    }
                }
                catch (Exception e)
                {
                    Log.LogErrorStr("Error for TaskQueueGetCodeTables", e);
                }
                finally
                {
                    // Paired with the AddNetworkConnection above, even when an exception was
                    // caught.
                    NetworkUtility.Instance.RemoveNetworkConnection();
                }
            }
            else
            {
                Log.LogInfo("Offline. Will retry later.");
            }
            return success;
        }
    }
}
