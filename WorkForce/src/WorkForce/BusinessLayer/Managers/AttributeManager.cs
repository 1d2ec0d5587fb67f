/*
 * Holds the data-type GUIDs and input patterns for attributes, and sends attribute changes to the
 * server by wrapping them in queued tasks. Each Update method builds one TaskQueue object, keyed
 * by the owner's identifier, and calls Enqueue. The caller therefore returns before anything is
 * sent, and the server call happens later inside that task's Task method. FindJobItemAttribute
 * searches a delivery's items for the value that matches a given attribute definition. The two
 * barcode lookups query the repositories by the barcode data-type GUID.
 */
using System;
using WorkForce.DataAccessLayer;
using au.com.pelreza.mobile.attributemanagement;
using WorkForce.Core.MT;
using au.com.pelreza.mobile.taskmanagement;
using Mivoza.Runtime.QueueManagement;

namespace WorkForce.BusinessLayer.Managers
{
    public class AttributeManager
    {
        /// <summary>
        /// One data-type GUID per attribute kind; the barcode lookups below search by
        /// TYPEGUID_Barcode. None of these fields is readonly, so any code can reassign them.
        /// </summary>
        public static String TYPEGUID_Integer = "EAC424E1-DB67-4F9D-7CF9-FE1FAB9BE4A2";
        public static String TYPEGUID_Float = "9E2F4B67-D3E5-C215-7456-A87505D6CFB1";
        public static String TYPEGUID_AlphaNumeric = "C5A80BC8-8AED-ECA3-9DD2-1E64CDB64573";
        public static String TYPEGUID_NumericAlpha = "194A8ED8-989A-7E41-EF3F-3714EC3575E6";
        public static String TYPEGUID_Date = "36133206-0421-4CD7-685E-20F9B03CF7CE";
        public static String TYPEGUID_Time = "25245DB9-C8AB-DCF5-E086-59A942FB3A2C";
        public static String TYPEGUID_DateTime = "B179C35E-AB1B-755B-1AAE-7F151B532B47";
        public static String TYPEGUID_Boolean = "899431D3-AA90-9E0A-A189-0940F7805F3A";
        public static String TYPEGUID_Barcode = "D362510B-5DE9-5078-9C95-B65D41EAB7AC";
        public static String TYPEGUID_BarcodeList = "34B15DFF-BD23-889B-5CA8-0CBE87209243";
        public static String TYPEGUID_Binary = "AE73B818-584D-3F9D-5D96-FC33CF70D12B";

        public static String BOOLEAN_TRUE_VALUE = "true";
        public static String BOOLEAN_FALSE_VALUE = "false";
        /// <summary>
        /// Optional minus then one or more digits: "-42" matches, while "4.2" and "" do not.
        /// </summary>
        public static String TYPEREGEX_Integer = "^-?\\d+$";
        /// <summary>
        /// Optional minus, optional digits, at most one dot, then at least one digit: ".5" and
        /// "-3.25" match, while "3." does not.
        /// </summary>
        public static String TYPEREGEX_Float = "^-?\\d*\\.{0,1}\\d+$";
        /// <summary>
        /// Empty pattern; CustomerManager.Update skips matching whenever a definition's InputRegex
        /// is empty.
        /// </summary>
        public static String TYPEREGEX_AlphaNumeric = "";
        public static String TYPEREGEX_NumericAlpha = "";
        /// <summary>
        /// Four digits, dash, month digits 00 to 12, dash, day digits 00 to 31; only the digit
        /// shape is checked.
        /// </summary>
        public static String TYPEREGEX_Date = "^[0-9]{4}-((0[0-9])|(1[0-2]))-(([0-2][0-9])|(3[0-1]))$";
        /// <summary>
        /// Hours 00 to 23 and minutes 00 to 59, with no seconds: "23:59" matches, while "24:00" and
        /// "7:05" do not.
        /// </summary>
        public static String TYPEREGEX_Time = "^((0[0-9])|([0-1][0-9])|([2][0-3])):((0[0-9])|([0-5][0-9]))$";
        /// <summary>
        /// The same date shape, then a T, then two-digit hour, minute and second with no range
        /// limit, then Z or a +hh:mm or -hh:mm offset.
        /// </summary>
        public static String TYPEREGEX_DateTime = "^([0-9]{4})-((0[0-9])|(1[0-2]))-(([0-2][0-9])|(3[0-1]))T([0-9]{2}):([0-9]{2}):([0-9]{2})(Z|(([-+])([0-9]{2}):([0-9]{2})))$";
        /// <summary>
        /// Built from the two constants above, so it matches exactly "true" or "false". Static
        /// initialisers run once, so reassigning those constants later does not rebuild this
        /// pattern.
        /// </summary>
        public static String TYPEREGEX_Boolean = "^" + BOOLEAN_TRUE_VALUE + "$|^" + BOOLEAN_FALSE_VALUE + "$";
        /// <summary>
        /// One or more characters with no semicolon, since the semicolon separates entries in a
        /// barcode list.
        /// </summary>
        public static String TYPEREGEX_Barcode = "^[^;]+$";
        /// <summary>
        /// Non-empty entries joined by single semicolons: "A1;B2" matches, while "A1;" and "A1;;B2"
        /// do not.
        /// </summary>
        public static String TYPEREGEX_BarcodeList = "^[^;]+((;[^;]+)*)?$";
        public static String TYPEREGEX_Binary = "";

        public static void UpdateCustomerAttributeValues(Customer customer, CustomerAttributeValue[] attributeValues)
        {
            // Enqueues one task for the whole array, keyed by the customer's Guid; that task names
            // its queue after the GUID.
            TaskQueueUpdateCustomerAttributeValues task = new TaskQueueUpdateCustomerAttributeValues(customer.Guid, attributeValues);
            task.Enqueue();
        }

        public static void UpdateCustomerAttributeValue(Customer customer, CustomerAttributeValue attributeValue)
        {
            TaskQueueUpdateCustomerAttributeValue task = new TaskQueueUpdateCustomerAttributeValue(customer.Guid, attributeValue);
            task.Enqueue();
        }

        public static void UpdateJobAttributeValues(Job job, JobAttributeValue[] attributeValues)
        {
            // Jobs are keyed by MivoZaJobId rather than by a GUID.
            TaskQueueUpdateJobAttributeValues task = new TaskQueueUpdateJobAttributeValues(job.MivoZaJobId, attributeValues);
            task.Enqueue();
        }

        public static void UpdateJobAttributeValue(Job job, JobAttributeValue attributeValue)
        {
            TaskQueueUpdateJobAttributeValue task = new TaskQueueUpdateJobAttributeValue(job.MivoZaJobId, attributeValue);
            task.Enqueue();
        }

        public static void UpdateJobLocationAttributeValues(JobLocation jobLocation, JobLocationAttributeValue[] attributeValues)
        {
            TaskQueueUpdateJobLocationAttributeValues task = new TaskQueueUpdateJobLocationAttributeValues(jobLocation.MivoZaJobID, attributeValues);
            task.Enqueue();
        }

        public static void UpdateJobLocationAttributeValue(JobLocation jobLocation, JobLocationAttributeValue attributeValue)
        {
            // Unlike the array form, this one puts the task on
            // ServerUpdateQueue.CURRENT_JOB_QUEUE_NAME explicitly.
            TaskQueueUpdateJobLocationAttributeValue task = new TaskQueueUpdateJobLocationAttributeValue(jobLocation.MivoZaJobID, attributeValue, ServerUpdateQueue.CURRENT_JOB_QUEUE_NAME);
            task.Enqueue();
        }

        public static void UpdateJobItemAttributeValues(JobItem jobItem, JobItemAttributeValue[] attributeValues)
        {
            // Job items are keyed by MivozaItemId.
            TaskQueueUpdateJobItemAttributeValues task = new TaskQueueUpdateJobItemAttributeValues(jobItem.MivozaItemId, attributeValues);
            task.Enqueue();
        }

        public static void UpdateJobItemAttributeValue(JobItem jobItem, JobItemAttributeValue jobItemAttributeValue)
        {
            TaskQueueUpdateJobItemAttributeValue task = new TaskQueueUpdateJobItemAttributeValue(jobItem.MivozaItemId, jobItemAttributeValue);
            task.Enqueue();
        }

        /// <summary>
        /// Returns the first value in delivery whose item matches item and whose definition GUID
        /// equals that of jobItemAttributeValue, and writes that item to deliveryItem. When nothing
        /// matches it returns null and leaves deliveryItem unchanged.
        /// </summary>
        public static JobItemAttributeValue FindJobItemAttribute(JobLocation delivery, JobItem item, JobItemAttributeValue jobItemAttributeValue, ref JobItem deliveryItem)
        {
            foreach (JobItem deliveryJobItem in delivery.Items)
            {
                // An item matches when both share a non-empty CorrelationGuid, or when item type
                // name and description are equal. The second test still applies when the
                // correlation GUIDs differ.
                if ((!String.IsNullOrEmpty(item.CorrelationGuid) && item.CorrelationGuid == deliveryJobItem.CorrelationGuid) ||
                    (deliveryJobItem.MyItemType.Name == item.MyItemType.Name && deliveryJobItem.Description == item.Description))
                {
                    // A matching item that lacks the definition does not end the search; later
                    // items are still tried.
                    foreach (JobItemAttributeValue itemAttributeValue in deliveryJobItem.AttributeValues)
                    {
                        if (itemAttributeValue.MyAttributeDefinition.Guid == jobItemAttributeValue.MyAttributeDefinition.Guid)
                        {
                            deliveryItem = deliveryJobItem;
                            return itemAttributeValue;
                        }
                    }
                }
            }
            return null;
        }

        public static AttributeDefinition GetJobBarcodeAttributeType()
        {
            // Looks up the job-level definition whose data type is barcode; the item-level version
            // below uses the job item repository instead.
            return JobAttributeRepository.GetByDataTypeGuid(TYPEGUID_Barcode);
        }

        public static AttributeDefinition GetJobItemBarcodeAttributeType()
        {
            return JobItemAttributeRepository.GetByDataTypeGuid(TYPEGUID_Barcode);
        }
    }
}
