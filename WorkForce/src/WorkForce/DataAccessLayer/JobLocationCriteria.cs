using au.com.pelreza.mobile.taskmanagement;

using Catnap;
using Catnap.Citeria.Conditions;

using Mivoza.Runtime.Logging;

namespace WorkForce.DataAccessLayer
{
	public class JobLocationCriteria : Criteria<JobLocation>
	{
		public JobLocationCriteria ()
		{			
		}

		public JobLocationCriteria JobLocationByID(int jobLocationId)
		{
			// "jobLocationId" and "mivoZaJobId" must match the mapped property names exactly,
			// including case.
			Equal ("jobLocationId", jobLocationId);
			return this;
		}


		public JobLocationCriteria JobLocationByMivozaID(int mivozaID)
		{
			Equal ("mivoZaJobId", mivozaID);
			return this;
		}
	}
}
