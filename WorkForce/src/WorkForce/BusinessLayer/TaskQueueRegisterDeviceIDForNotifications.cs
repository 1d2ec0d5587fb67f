/*
 * Queued task on its own RegisterForNotifications queue that registers a phone token and device ID
 * with the server, with up to thirty attempts before removal. A static flag records that
 * registration has succeeded. Until it does, each run ends with a half-minute pause.
 */
using System;
using Mivoza.Runtime.QueueManagement;
using WorkForce.Services;
using System.Threading;
using Mivoza.Runtime.Logging;
using Mivoza.Runtime.Network;
using System.Net;

namespace WorkForce.BusinessLayer
{
	public class TaskQueueRegisterDeviceIDForNotifications : ServerUpdateQueue
	{
		/// <summary>
		/// Args[0] is the phone token and Args[1] the device ID, matching the call in Task.
		/// </summary>
		public TaskQueueRegisterDeviceIDForNotifications( string phoneToken, string deviceID)
			: base(phoneToken, deviceID)
        {
            MaxSendAttempts = 30;
            QueueName = "RegisterForNotifications";
            RemoveAfterRetries = true;
        }

		/// <summary>
		/// Shared by all instances and only ever set to true here, so one success stops the pause
		/// for every later task in this process.
		/// </summary>
		public static bool RegistrationSuccessful {
			get;
			private set;
		}

        protected override bool Task()
        {
            bool success = false;
            if (NetworkUtility.Instance.IsOnline())
            {
                try
                {
                    NetworkUtility.Instance.AddNetworkConnection();
                    Log.LogInfo("Executing TaskQueueRegisterDeviceIDForNotifications using queue " + QueueName);
                    HessianSecurityWrapper hsw = new HessianSecurityWrapper();
                    success = hsw.RegisterDeviceIDForNotifications(Args[0] as string, Args[1] as string);
                    if (success)
                    {
						Log.LogInfo("TaskQueueRegisterDeviceIDForNotifications:: Registered device " + Args[1] + " with phone token " + Args[0]);
						RegistrationSuccessful = true;
					}
					else
					{
						Log.LogInfo("TaskQueueRegisterDeviceIDForNotifications::Registration failed. Will retry later.");
					}
                }
				catch(WebException we)
				{
					// Network failures are logged as warnings and other exceptions as errors; both
					// leave success false.
					Log.LogWarn("Error for TaskQueueRegisterDeviceIDForNotifications", we);
				}
                catch (Exception e)
                {
                    Log.LogErrorStr("Error for TaskQueueRegisterDeviceIDForNotifications", e);
                }
                finally
                {
                    NetworkUtility.Instance.RemoveNetworkConnection();
                }
            }
			else
			{
				Log.LogInfo("TaskQueueRegisterDeviceIDForNotifications::Offline. Will retry later.");
			}
			// Runs after offline, failed and thrown attempts alike. Thirty failing runs spend at
			// least 15 minutes asleep on the thread running the task.
			if (!RegistrationSuccessful)
				Thread.Sleep (30 * 1000); // 1/2 minute
            return success;
        }

	}
}
