/*
 * Event data for job row clicks, carrying the clicked Job and the row view it is bound to.
 */
using System;
using au.com.pelreza.mobile.taskmanagement;
using Android.Views;
namespace WorkForce.Android.UI.Events
{
	public class JobItemClickEventArgs : EventArgs
	{
		public JobItemClickEventArgs (Job job, View view)
		{
			Job = job;
			JobCellView = view;
		}
		
		public Job Job {
			get;
			set;
		}
		
		public View JobCellView {
			get;
			set;
		}
	}
}
