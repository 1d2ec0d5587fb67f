/*
 * A thin static front for code tables: lookups pass straight to CodeTableRepository, and
 * AddCodeTables starts the task that downloads the tables, either through the queue or at once.
 */
using Catnap;
using au.com.pelreza.mobile.codetablemanagement;
using WorkForce.DataAccessLayer;
using WorkForce.BusinessLayer.Managers;
using WorkForce.BusinessLayer;
using WorkForce.Services;
using Mivoza.Runtime.QueueManagement;
using Mivoza.Runtime.Network;
using Mivoza.Runtime.Logging;



namespace WorkForce.BusinessLayer.Managers
{
    public class CodeTableManager
    {
        /// <summary>
        /// The constants ending in CODE_TABLE_NAME select a table by its stored Name when passed to
        /// GetCodes or GetCodeTable. The constants are public, static and writable.
        /// </summary>
        public static string UNABLE_TO_PICKUP_ITEMS_CODE_TABLE_NAME = "UnableToPickupItemReason";
        public static string UNABLE_TO_DELIVER_ITEMS_CODE_TABLE_NAME = "UnableToDeliverItemReason";

        public static string UNABLE_TO_PICKUP_TASK_CODE_TABLE_NAME = "UTP";
        public static string UNABLE_TO_DELIVER_TASK_CODE_TABLE_NAME = "UTD";
        public static string REJECT_JOB_CODE_TABLE_NAME = "REJECT JOB";
        public static string PDA_CONFIG_CODE_TABLE_NAME = "PDA CONFIG";
        public static string DEFAULT_REJECT_JOB_CODE_NAME = "Could Not Complete";
        public static string ADDED_NEW_ITEM = "Added New Item";


        public CodeTableManager()
        {
        }

        public static Code[] GetCodes(string CodeTableName)
        {
            return CodeTableRepository.getCodes(CodeTableName);
        }

        public static CodeTables GetCodeTable(string CodeTableName)
        {
            return CodeTableRepository.GetCodeTable(CodeTableName);
        }

        /// <summary>
        /// True adds the task to the queue to run later. False calls Invoke, so the task runs now
        /// instead of waiting for the queue.
        /// </summary>
        public static void AddCodeTables(bool enqueue)
        {
            if (enqueue)
            {
                TaskQueueGetCodeTables tq = new TaskQueueGetCodeTables();
                tq.Enqueue();
            }
            else
            {
                TaskQueueGetCodeTables tq = new TaskQueueGetCodeTables();
                tq.Invoke();
            }
        }

        /// <summary>
        /// Matches the given text against a code's Value rather than a table name, and gets null
        /// when nothing matches or the lookup fails.
        /// </summary>
        public static Code GetCodeByName(string codeName)
        {
            return CodeTableRepository.GetCodeByName(codeName);
        }
    }
}
