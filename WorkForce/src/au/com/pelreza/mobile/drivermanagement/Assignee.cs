/*
 * Describes who a job is given to: an id, a guid, a type guid, a name, a description and an
 * optional Driver. It is carried inside Job and passed to HessianTaskWrapper's acknowledgement
 * calls.
 */
using System;

namespace au.com.pelreza.mobile.drivermanagement
{
    [Serializable]
    public class Assignee
    {
        private int assigneeId ;
        private string assingeeGuid ;
        private string assigneeTypeGuid ;
        private string assigneeName ;
        private string assigneeDescription;
        private Driver driver ;

        public Assignee()
        {        
        }

       
        public int AssigneeId
        {
            get { return this.assigneeId; }
            set { this.assigneeId = value; }
        }

        public string AssingeeGuid
        {
            get { return this.assingeeGuid; }
            set { this.assingeeGuid = value; }
        }
        
        /// <summary>
        /// The property is spelled AssingeeTypeGuid while its field is assigneeTypeGuid. Callers
        /// use the property spelling; runtime serialization uses the field spelling.
        /// </summary>
        public string AssingeeTypeGuid
        {
            get { return this.assigneeTypeGuid; }
            set { this.assigneeTypeGuid = value; }
        }

        public string AssigneeName
        {
            get { return this.assigneeName; }
            set { this.assigneeName = value; }
        }

        public string AssigneeDescription
        {
            get { return this.assigneeDescription; }
            set { this.assigneeDescription = value; }

        }
        /// <summary>
        /// Holds a reference only, not a copy, and stays null until set.
        /// </summary>
        public Driver MyDriver
        {
            get { return this.driver; }
            set { this.driver = value; }
        }
        }

   }
