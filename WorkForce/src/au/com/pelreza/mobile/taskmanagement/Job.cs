/*
 * Holds one job as sent to and received from the task service: identifiers, status and task state,
 * notes, due and actual dates, priority details, assignee, customer, locations and attribute
 * values. Locations in turn carry their own items and PODs, so a Job is the root of the whole
 * graph that HessianTaskWrapper.UpdateJob and AddJob pass as a single argument. Apart from
 * MivoZaJobIdStr and DueDateStr, which parse text, every property simply stores what it is given.
 */
using System;
using System.Collections.Generic;
using au.com.pelreza.mobile.attributemanagement;
using au.com.pelreza.mobile.drivermanagement ;

namespace au.com.pelreza.mobile.taskmanagement
{
    [Serializable]
    public class Job
    {
        private int jobId;
		    /// <summary>
		    /// A second integer id next to jobId; MivoZaJobIdStr reads and writes this one, not
		    /// jobId.
		    /// </summary>
		    private int mivoZaJobId;
        private string identifier;
        private string status;
        private string taskState;
        private string notes;
        /// <summary>
        /// The three DateTime fields are value types, so an unset date reads as DateTime.MinValue
        /// rather than null.
        /// </summary>
        private DateTime dueDate;
        private DateTime actualStartDate;
        private DateTime actualCompleteDate;
        private string priorityDisplayColour;
        private TaskType taskType;
        private string paymentType;
        private string priority;
        private int priorityOrder;

        private Assignee assignee;
        private Customer customer;

        /// <summary>
        /// Both lists start empty, so Locations and AttributeValues are never null on a fresh Job.
        /// Their setters store the given reference and can set null.
        /// </summary>
        private List<JobLocation> locations = new List<JobLocation>();
        private List<JobAttributeValue> attributeValues = new List<JobAttributeValue>();

        public Job()
        {
        }

        #region Properties

        public int JobId
        {
            get
            {
                return this.jobId;
            }
            set
            {
                this.jobId = value;
            }
        }

        public int MivoZaJobId
        {
            get
            {
                return this.mivoZaJobId;
            }
            set
            {
                this.mivoZaJobId = value;
            }
        }

        /// <summary>
        /// String view over MivoZaJobId. The getter gives e.g. "42". The setter uses int.Parse,
        /// which throws on null, empty or non-numeric text, or on a number outside the int range.
        /// </summary>
        public string MivoZaJobIdStr
        {
            get
            {
                return this.mivoZaJobId.ToString();
            }
            set
            {
                this.mivoZaJobId = int.Parse( value);
            }
        }
		public string Identifier
        {
            get
            {
                return this.identifier;
            }
            set
            {
                this.identifier = value;
            }
        }

        public List<JobLocation> Locations
        {
            get
            {
                return this.locations;
            }
            set
            {
                this.locations = value;
            }
        }

        public string Status
        {
            get
            {
                return this.status;
            }
            set
            {
                this.status = value;
            }
        }

        public string TaskState
        {
            get
            {
                return this.taskState;
            }
            set
            {
                this.taskState = value;
            }
        }

        public string Notes
        {
            get
            {
                return this.notes;
            }
            set
            {
                this.notes = value;
            }
        }

        public DateTime DueDate
        {
            get
            {
                return this.dueDate;
            }
            set
            {
                this.dueDate = value;
            }
        }

        /// <summary>
        /// The getter formats with the current culture's short date pattern and drops the time of
        /// day. The setter uses DateTime.Parse, also culture-dependent, which throws
        /// FormatException on unreadable text and ArgumentNullException on null. A round trip
        /// therefore resets the time to midnight. Text written under one culture can read back with
        /// day and month swapped under another.
        /// </summary>
        public string DueDateStr
        {
            get
            {
                return this.dueDate.ToShortDateString();
            }
            set
            {
                this.dueDate = DateTime.Parse(value);
            }
        }

        /// <summary>
        /// Stored as given; nothing here checks that it names a colour.
        /// </summary>
        public string PriorityDisplayColour
        {
            get
            {
                return this.priorityDisplayColour;
            }
            set
            {
                this.priorityDisplayColour = value;
            }
        }

        public TaskType MyTaskType
        {
            get
            {
                return this.taskType;
            }
            set
            {
                this.taskType = value;
            }
        }

        public string PaymentType
        {
            get
            {
                return this.paymentType;
            }
            set
            {
                this.paymentType = value;
            }
        }

        public string Priority
        {
            get
            {
                return this.priority;
            }
            set
            {
                this.priority = value;
            }
        }

        /// <summary>
        /// An int kept separately from the Priority string; this class never keeps the two in step.
        /// </summary>
        public int PriorityOrder
        {
            get
            {
                return this.priorityOrder;
            }
            set
            {
                this.priorityOrder = value;
            }
        }

        /// <summary>
        /// Holds references, not copies, so the same Assignee or Customer object may be shared by
        /// several jobs.
        /// </summary>
        public Assignee MyAssignee
        {
            get
            {
                return this.assignee;
            }
            set
            {
                this.assignee = value;
            }
        }

        public Customer MyCustomer
        {
            get
            {
                return this.customer;
            }
            set
            {
                this.customer = value;
            }
        }

        public List<JobAttributeValue> AttributeValues
        {
            get
            {
                return this.attributeValues;
            }
            set
            {
                this.attributeValues = value;
            }
        }

        /// <summary>
        /// Like DueDate, these default to DateTime.MinValue, and nothing checks that the complete
        /// date follows the start date.
        /// </summary>
        public DateTime ActualStartDate
        {
            get
            {
                return this.actualStartDate;
            }
            set
            {
                this.actualStartDate = value;
            }
        }

        public DateTime ActualCompleteDate
        {
            get
            {
                return this.actualCompleteDate;
            }
            set
            {
                this.actualCompleteDate = value;
            }
        }
        #endregion

    }
}
