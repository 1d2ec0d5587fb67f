/*
 * Static data access for messages. Every method opens its own unit of work, so no two calls share
 * a session. GetMessage loads by primary key, GetMessageByGUID searches by GUID, and Save inserts
 * or updates.
 */
using System.Collections.Generic;
using au.com.pelreza.mobile.messagemanagement;
using Catnap;
using Mivoza.Runtime.Logging;

namespace WorkForce.DataAccessLayer
{
    public class MessageRepository : Repository<Message>
    {
        public static IList<Message> Find()
        {
            IList<Message> messages = null;
            using (var unitOfWork = UnitOfWork.Start())
            {
                messages = unitOfWork.Session.List<Message>();
            }
            return messages;
        }

        public static Message GetMessage(int messageId)
        {
            Message message = null;
            using (var unitOfWork = UnitOfWork.Start())
            {
                message = unitOfWork.Session.Get<Message>(messageId);
            }
            return message;
        }

        /// <summary>
        /// Returns the first stored message with this GUID, or null. MessageManager uses the null
        /// to decide whether a server message is new.
        /// </summary>
        public static Message GetMessageByGUID(string MessageGUID)
        {
            List<Message> messages = null;
            using (var unitOfWork = UnitOfWork.Start())
            {
                MessageCriteria criteria = new MessageCriteria().ByMessageGUID(MessageGUID);
                messages = unitOfWork.Session.List<Message>(criteria);
            }

            if (messages.Count > 0)
            {
                return messages[0];
            }
            else
            {
                return null;
            }
        }

        public static void Save(Message message)
        {
            using (var unitOfWork = UnitOfWork.Start())
            {
                unitOfWork.Session.SaveOrUpdate(message);
            }
        }

        /// <summary>
        /// Deletes by id without loading the message first.
        /// </summary>
        public static void Delete(int messageId)
        {
            using (var unitOfWork = UnitOfWork.Start())
            {
                unitOfWork.Session.Delete<Message>(messageId);
            }
        }
    }
}
