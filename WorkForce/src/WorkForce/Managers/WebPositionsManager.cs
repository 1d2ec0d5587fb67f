/*
 * Collects GPS positions in a shared static list and sends them to the server in batches through a
 * queued TaskQueueAddMobileWebPositions. ReportLocations can also queue a ready collection at
 * once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using au.com.pelreza.mobile.drivermanagement;
using au.com.pelreza.mobile.vehiclemanagement;
using au.com.pelreza.mobile.messagemanagement;
using au.com.pelreza.mobile.geolocationmanagement;
using au.com.pelreza.mobile.codetablemanagement;
using System.Security.Cryptography.X509Certificates;
using Catnap;
using Mivoza.Runtime.QueueManagement;
using Mivoza.Runtime.Network;
using Mivoza.Runtime.Logging;

using WorkForce.Services;
using WorkForce.DataAccessLayer;
using WorkForce.BusinessLayer;
using WorkForce.Configuration;

namespace WorkForce.Managers
{
    public static class WebPositionsManager
    {
        private static List<MobileWebPosition> positions = new List<MobileWebPosition>();
        /// <summary>
        /// Starts at 5 and is replaced by Settings.GPSBatchSize in the static constructor. If
        /// reading the setting throws, 5 stays.
        /// </summary>
        private static int BatchSize = 5;

        static WebPositionsManager()
        {
            try
            {
                BatchSize = Settings.GPSBatchSize;
            }
            catch (Exception)
            {
                Log.LogWarn("Unable to set GPS BAtch size - using 5");
            }
        }

        public static void ReportLocations(string driverGUID, string deviceIP, MobileWebPositionCollection webPositions)
        {
            TaskQueueAddMobileWebPositions tq = new TaskQueueAddMobileWebPositions(driverGUID, deviceIP, webPositions);
            tq.Enqueue();
        }


        /// <summary>
        /// Each call adds one position. When the count reaches BatchSize, the whole list is queued
        /// under the driverGUID and deviceIP of that call and then cleared. With BatchSize 5, the
        /// fifth call sends positions one to five and leaves the list empty. ToArray copies the
        /// items before Clear, so the queued batch keeps them.
        /// </summary>
        public static void AddLocationForBatchProcessing(string driverGUID, string deviceIP, MobileWebPosition webPosition)
        {
            // Dont let any other thread process the list
            lock (positions)
            {
                positions.Add(webPosition);

                if (positions.Count >= BatchSize)
                {
                    ReportLocations(driverGUID, deviceIP, new MobileWebPositionCollection(positions.ToArray()));
                    positions.Clear();
                }
            }
        }
    }
}
