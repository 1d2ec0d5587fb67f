/*
 * Queues a batch of positions and, when run, forwards the stored driver GUID, device IP and
 * position collection to the server through HessianGeoLocationWrapper. The constructor hands the
 * three values to the base class, and Task reads them back from Args at indexes 0, 1 and 2, so
 * their order must match. Task returns the server's result, or false when offline or when an
 * exception is thrown.
 */
using System;
using Mivoza.Runtime.QueueManagement;
using WorkForce.DataAccessLayer;
using au.com.pelreza.mobile.geolocationmanagement;
using au.com.pelreza.mobile.drivermanagement;
using WorkForce.Services;
using Mivoza.Runtime.Logging;
using Mivoza.Runtime.Network;

namespace WorkForce.BusinessLayer
{
    /// <summary>
    /// Sends a batch of GPS positions for a driver and device IP.
    /// </summary>
    public class TaskQueueAddMobileWebPositions : ServerUpdateQueue
    {
        public TaskQueueAddMobileWebPositions(string driverGUID, string deviceIP, MobileWebPositionCollection webPositions)
            : base(driverGUID, deviceIP, webPositions)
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
                    // Paired with the removal in the finally block, so each added connection is
                    // released whether the call returns or throws.
                    NetworkUtility.Instance.AddNetworkConnection();
                    Log.LogInfo("Executing TaskQueueAddMobileWebPositions using queue " + QueueName);
                    HessianGeoLocationWrapper hglw = new HessianGeoLocationWrapper();
                    // Success follows the server's reply; false or an exception leaves the batch
                    // queued for another of its 5 attempts.
                    success = hglw.ReportGeoPositions(Args[0] as string, Args[1] as string, Args[2] as MobileWebPositionCollection);
                    if (success)
                    {
                        Log.LogInfo("Mobile web positions updated successfully");
                    }
                }
                catch (Exception e)
                {
                    // The exception is logged and swallowed, so success stays false.
                    Log.LogErrorStr("Error for TaskQueueAddMobileWebPositions", e);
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
