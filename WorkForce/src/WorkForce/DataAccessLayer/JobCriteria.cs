/*
 * Builds query conditions over stored jobs, one method per filter. Each method adds its condition
 * to this instance and returns the same instance, so filters can be chained before the criteria is
 * passed to a session query. Most methods compare a named column, such as "status", "taskState" or
 * "priority", with a fixed text value.
 */
using au.com.pelreza.mobile.taskmanagement;
using Catnap.Citeria.Conditions;
using System;

namespace WorkForce.DataAccessLayer
{
    public class JobCriteria : Criteria<Job>
    {
        public JobCriteria JobByID(int jobID)
        {
            Equal("jobId", jobID);
            return this;
        }

        public JobCriteria JobByMivozaID(int mivozaID)
        {
            Equal("mivoZaJobId", mivozaID);
            return this;
        }

        public JobCriteria JobByIdentifier(string identifier)
        {
            Equal("identifier", identifier);
            return this;
        }

        public JobCriteria UnAssigned()
        {
            Equal("status", "Un-Assigned");
            return this;
        }

        public JobCriteria ForAssignee(int assigneeId)
        {
            Equal("MyAssigneeId", assigneeId);
            return this;
        }

        public JobCriteria ForAssigneeName(string assigneeName)
        {
            // Unlike the other filters, which name a column as a string, this one names its field
            // through a property path on the job's assignee.
            Equal(x => x.MyAssignee.AssigneeName, assigneeName);
            return this;
        }

        public JobCriteria Urgent()
        {
            Equal("priority", "Urgent");
            return this;
        }

        public JobCriteria NotUrgent()
        {
            NotEqual("priority", "Urgent");
            return this;
        }

        public JobCriteria Started()
        {
            Equal("status", "Started");
            return this;
        }

        public JobCriteria NotStarted() 
        {
            NotEqual("status", "Started");
            return this;
        }

        public JobCriteria InProgress()
        {
            Equal("taskState", "In-Progress");
            return this;
        }

        public JobCriteria Complete()
        {
            Equal("status", "Completed");
            return this;
        }

        public JobCriteria RejectedOrAborted()
        {
            // A job matches when its status is "Rejected" or its task state is "Aborted". A job
            // with only one of the two still matches.
            Or(or => 
            {
                 or.Equal("status", "Rejected");
                 or.Equal("taskState", "Aborted");
            });
            return this;
        }

        public JobCriteria Display()
        {
            // Drops jobs whose status is "Completed" or "Rejected". Any other status is kept,
            // whatever the task state.
            And(and =>
            {
                and.NotEqual("status", "Completed");
                and.NotEqual("status", "Rejected");
            });
            return this;
        }
    }
}
