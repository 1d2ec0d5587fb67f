using Catnap;
using Catnap.Migration;

namespace Mivoza.Runtime.DataLayer
{
    // each schema update should have a sequential number
    public class CreateSchema_Sqlite : BaseMigration
    {
        /// <summary>
        /// ServerUpdateQueue uses AUTOINCREMENT, so its ids are never reused. LogEntry's plain
        /// INTEGER PRIMARY KEY may reuse the highest deleted id.
        /// </summary>
        public CreateSchema_Sqlite()
            : base(
                // Create the ServerUpdateQueue table
                @"CREATE TABLE ServerUpdateQueue (ServerUpdateQueueRecordId INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL, QueueName VARCHAR, TypeName VARCHAR, Created INTEGER, Args BLOB)",
                // Create the LogEntry table
                @"CREATE TABLE LogEntry (LogEntryRecordId INTEGER PRIMARY KEY, LogType VARCHAR, LogMessage VARCHAR, Created INTEGER);"
                
            )
        { }
    }
}
