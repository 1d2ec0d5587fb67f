/*
 * Plain holder that pairs a job item with its job location, job and an integer index.
 */
using System;
using au.com.pelreza.mobile.taskmanagement;

namespace WorkForce.Core.MT
{
	public class JobItemWithJobDetails
	{
		public JobItemWithJobDetails ()
		{
		}

		public int Index { get; set; }

		public JobItem JobItem { get; set; }

		public JobLocation JobLocation { get; set; }

		public Job Job { get; set; }
	}
}
