/*
 * Holds one status update for a job as a plain data record: an integer record id, the MivozaJobId
 * of the job it belongs to, and three free-text fields for state, status and description. Every
 * property just stores or returns its backing field with no checks, so null strings and zero ids
 * pass through unchanged.
 */
using System;

namespace MelteRo
{
    public class JobUpdateStatus
    {
        public JobUpdateStatus()
        {
        }

        private Int32 jobUpdateStatusId;
        private Int32 mivozaJobId;
        /// <summary>
        /// State and StatusStr are separate strings, and nothing here ties one to the other, so a
        /// caller that needs both must set both.
        /// </summary>
        private String state;
        private String statusStr;
        private String description;

        public Int32 JobUpdateStatusId
        {
            set
            {
                this.jobUpdateStatusId = value;
            }
            get
            {
                return this.jobUpdateStatusId;
            }
        }
        public Int32 MivozaJobId
        {
            set
            {
                this.mivozaJobId = value;
            }
            get
            {
                return this.mivozaJobId;
            }
        }
        public String State
        {
            set
            {
                this.state = value;
            }
            get
            {
                return this.state;
            }
        }
        public String StatusStr
        {
            set
            {
                this.statusStr = value;
            }
            get
            {
                return this.statusStr;
            }
        }
        public String Description
        {
            set
            {
                this.description = value;
            }
            get
            {
                return this.description;
            }
        }
    }
}
