/*
 * Screen navigation driven by the workflows. The job-based methods take a Job and often one of its
 * JobLocations; the location-based methods take a LocationWithJobs grouping instead. Besides
 * showing screens, it can pop back to the job list, go back one step, and show an alert with a
 * title and a message.
 */
using WorkForce.BusinessLayer;

  
namespace WorkForce.Workflows{  
	public interface IViewManager{  
		void ShowJobStart(au.com.pelreza.mobile.taskmanagement.Job job);  
		void ShowJobLocationList(au.com.pelreza.mobile.taskmanagement.Job job);  
		void PopBacktoJobList();  
		void ShowArriveJobLocation(au.com.pelreza.mobile.taskmanagement.Job job, au.com.pelreza.mobile.taskmanagement.JobLocation location);  
		void ShowJobLocationDetails(au.com.pelreza.mobile.taskmanagement.JobLocation location);  
		void ShowDepartJobLocation(au.com.pelreza.mobile.taskmanagement.Job job, au.com.pelreza.mobile.taskmanagement.JobLocation location);  
		void ShowUnableToPickup(au.com.pelreza.mobile.taskmanagement.Job job, au.com.pelreza.mobile.taskmanagement.JobLocation location);  
		void ShowUnableToDeliver(au.com.pelreza.mobile.taskmanagement.Job job, au.com.pelreza.mobile.taskmanagement.JobLocation location);  
		void GoBack();
		void ShowAlert(string title,string message);

		/// <summary>
		/// Location-based screens: each receives the location together with its jobs, so one screen
		/// can cover several jobs at that location.
		/// </summary>
		void ShowArrive(LocationWithJobs locationWithJobs);
		void ShowJobs(LocationWithJobs locationWithJobs);
		//delivery related views
		void ShowDeliverItems(LocationWithJobs locationWithJobs);
		void ShowPOD(LocationWithJobs locationWithJobs);
		
		//pickup related views
		void ShowPickupItems(LocationWithJobs locationWithJobs);
		void ShowPOP(LocationWithJobs locationWithJobs);
		
		void ShowDepart(LocationWithJobs locationWithJobs);
		void ShowUnableToComplete(LocationWithJobs locationWithJobs);
	}
}
