/*
 * Builds queries over stored messages by id, subject or GUID. Each method adds an equality test on
 * the named stored field and returns this, so calls can chain.
 */
using Catnap.Citeria.Conditions;
using au.com.pelreza.mobile.messagemanagement;

namespace WorkForce.DataAccessLayer
{
    public class MessageCriteria : Criteria<Message>
    {
        public MessageCriteria()
        {
        }

        public MessageCriteria MessageByID(int messageID)
        {
            Equal("MessageId", messageID);
            return this;
        }

        public MessageCriteria BySubject(string subject)
        {
            Equal("subject", subject);
            return this;
        }

        public MessageCriteria ByMessageGUID(string MessageGUID)
        {
            Equal("messageGUID", MessageGUID);
            return this;
        }

        /// <summary>
        /// Adds no condition, so it leaves the criteria unchanged.
        /// </summary>
        public MessageCriteria Display()
        {
            return this;
        }
    }
}
