/*
 * Queued task on the SYSTEM queue that sends a device ID and IP address to the server; it allows
 * two send attempts and is then removed.
 */
using System;
using Mivoza.Runtime.QueueManagement;
using WorkForce.Services;
using Mivoza.Runtime.Logging;
using Mivoza.Runtime.Network;

namespace WorkForce.BusinessLayer
{
	public class TaskQueueDevicePing : ServerUpdateQueue
	{
		public TaskQueueDevicePing(string deviceID, string deviceIP)
			: base(deviceID, deviceIP)
		{
			QueueName = ServerUpdateQueue.SYSTEM;
			MaxSendAttempts = 2;
			RemoveAfterRetries = true;
		}

		protected override bool Task()
		{
			bool success = false;
			// When offline it returns false at once. Args[0] and Args[1] are the device ID and IP,
			// in constructor order.
			if (NetworkUtility.Instance.IsOnline())
			{
				try
				{
					NetworkUtility.Instance.AddNetworkConnection();
					Log.LogInfo("Executing TaskQueueDevicePing using queue " + QueueName);
					HessianSecurityWrapper hsw = new HessianSecurityWrapper();
                    success = hsw.DevicePing(Args[0] as string, Args[1] as string);
                    if (success)
                    {
						Log.LogInfo("TaskQueueDevicePing:: Pinged device " + Args[0] + " IP = " + Args[1]);
					}
				}
				catch (Exception e)
				{
					Log.LogErrorStr("Error for TaskQueueDevicePing", e);
				}
				finally
				{
					// Runs even after an exception, so each AddNetworkConnection is matched by a
					// removal.
					NetworkUtility.Instance.RemoveNetworkConnection();
				}
			}
			return success;
		}
	}
}
