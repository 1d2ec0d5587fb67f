/*
 * Manages driver messages in the local store and keeps the server informed. Reads and saves go
 * through MessageRepository. Acknowledging a message, or deleting one that is unread, updates the
 * local store first and then enqueues a TaskQueueAcknowledgeMessage keyed by the message GUID and
 * the device ID, so the server is told later even if the device is offline now. Fetches from the
 * server are normally queued with a done callback; one overload can fetch at once instead, which
 * needs the network and a logged-on driver in AuthenticationManager.current.
 */
using System;
using System.Collections.Generic;
using au.com.pelreza.mobile.messagemanagement;
using WorkForce.DataAccessLayer;
using Catnap;
using Mivoza.Runtime.QueueManagement;
using WorkForce.BusinessLayer;
using Mivoza.Runtime.Network;
using Mivoza.Runtime.Logging;
using WorkForce.Services;
using WorkForce.BusinessLayer.Managers;

namespace WorkForce.BusinessLayer.Managers
{
    public static class MessageManager
    {
        public static void SaveMessage(Message message)
        {
            MessageRepository.Save(message);
        }

        /// <summary>
        /// Inserts only messages whose MessageGUID is not already stored, so fetching the same
        /// server messages twice adds no duplicates. An existing local copy is left as it is,
        /// including its RespondedTo flag.
        /// </summary>
        public static void SaveServerMessages(List<Message> messages)
        {
            foreach (Message message in messages)
            {
                Message existingMessage = MessageRepository.GetMessageByGUID(message.MessageGUID);
                if (existingMessage == null)
                {
                    MessageRepository.Save(message);
                }
            }
        }

        public static IList<Message> GetMessages()
        {
            return MessageRepository.Find();
        }

        public static Message GetMessage(int messageID)
        {
            return MessageRepository.GetMessage(messageID);
        }

        /// <summary>
        /// A missing id is logged and ignored here, whereas the GUID overload throws.
        /// </summary>
        public static void AcknowledgeMessage(int messageId)
        {
            // Mark the server msg as read
            Message msg = MessageRepository.GetMessage(messageId);
            if (msg == null)
            {
                Log.LogError(string.Format("Message Id, {0}, does not exist.", messageId));
                return;
            }

            //Set the message as responded to in the local database just for consistency 
            //so that queries across the mobile device always give the same result
            msg.RespondedTo = true;
            MessageRepository.Save(msg);

            // Send an acknowledgement to the server
            string deviceID = Configuration.Settings.DeviceID;
            TaskQueueAcknowledgeMessage tq = new TaskQueueAcknowledgeMessage(msg.MessageGUID, deviceID);
            tq.Enqueue();
        }

        /// <summary>
        /// Takes the same steps as the id overload, but looks the message up by GUID and throws
        /// InvalidOperationException when it is not stored.
        /// </summary>
        public static void AcknowledgeMessage(string MessageGUID)
        {
            // Mark the server msg as read
            Message msg = MessageRepository.GetMessageByGUID(MessageGUID);
            if (msg == null)
            {
                throw new System.InvalidOperationException(string.Format("Message Id, {0}, does not exist.", MessageGUID));
            }

            //Set the message as responded to in the local database just for consistency 
            //so that queries across the mobile device always give the same result
            msg.RespondedTo = true;
            MessageRepository.Save(msg);

            // Send an acknowledgement to the server
            string deviceID = Configuration.Settings.DeviceID;
            TaskQueueAcknowledgeMessage tq = new TaskQueueAcknowledgeMessage(MessageGUID, deviceID);
            tq.Enqueue();
        }

        public static void GetMessageFromServer(string MessageGUID, System.Action done)
        {
            TaskQueueGetMessage tq = new TaskQueueGetMessage(MessageGUID, done);
            tq.Enqueue();
        }

        // Executes the task directly when queue is false instead of waiting for the queue to do it
        public static void GetMessageFromServer(string MessageGUID, System.Action done, bool queue)
        {
            if (queue)
            {
                TaskQueueGetMessage tq = new TaskQueueGetMessage(MessageGUID, done);
                tq.Enqueue();
            }
            else
            {
                // The direct path checks only that the device is online, not that the server is
                // available. It uses a 10000 timeout and needs AuthenticationManager.current, set
                // by an earlier logon, to supply the DriverGUID.
                if (NetworkUtility.Instance.IsOnline())
                {
                    try
                    {
                        NetworkUtility.Instance.AddNetworkConnection();
                        Message msg = new HessianMessageWrapper(10000).GetMessage(MessageGUID, AuthenticationManager.current.DriverGUID);
                        if (msg != null)
                        {
                            SaveMessage(msg);
                            Log.LogInfo("Executing TaskQueueGetMessage - Message saved to DB");
                        }
                        // done runs after the fetch whether or not a message came back, but not
                        // when the call throws. In that case the error is logged and rethrown to
                        // the caller.
                        done();
                    }
                    catch (Exception e)
                    {
                        Log.LogError(e);
                        throw (e);
                    }
                    finally
                    {
                        NetworkUtility.Instance.RemoveNetworkConnection();
                    }
                }
                else
                {
                    // Unlike the queued path, the direct path fails at once when the device is
                    // offline.
                    throw new Exception("Network is currently Unavailable");
                }
            }
        }


        /// <summary>
        /// Queues a fetch of all messages for the given driver and hands done to the task.
        /// </summary>
        public static void GetDriverMessagesFromServer(string driverGUID, System.Action done)
        {
            TaskQueueGetDriverMessages tq = new TaskQueueGetDriverMessages(driverGUID, done);
            tq.Enqueue();
        }

        /// <summary>
        /// Throws when the id is not stored. The GUID for the acknowledgement is read before the
        /// row is deleted, so the queued task already holds it once the row is gone.
        /// </summary>
        public static void DeleteMessage(int messageId)
        {
            Message msg = MessageRepository.GetMessage(messageId);
            if (msg == null)
            {
                throw new System.InvalidOperationException(string.Format("Message Id, {0}, does not exist.", messageId));
            }

            // Before deleting it - acknowledge it if it hasnt been read
            if (!msg.RespondedTo)
            {
                string deviceID = Configuration.Settings.DeviceID;
                TaskQueueAcknowledgeMessage tq = new TaskQueueAcknowledgeMessage(msg.MessageGUID, deviceID);
                tq.Enqueue();
            }

            MessageRepository.Delete(messageId);
        }
    }
}
