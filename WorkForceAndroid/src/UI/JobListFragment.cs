/*
 * A list fragment that shows the driver's jobs in priority order and opens the chosen one.
 * OnResume rebuilds the adapter from JobManager each time and clears the application's current
 * job. Row taps and the next-task menu item both go through ShowJob. ShowJob sets the current job
 * and opens the location list for jobs with several locations, or editable details otherwise; the
 * details button opens read-only details. Every navigation calls ShowFragment on the parent, so
 * this fragment must be hosted inside a TabContentFragment.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using au.com.pelreza.mobile.taskmanagement;
using WorkForce.BusinessLayer.Managers;
using WorkForce.Android.UI.Adapters;
using WorkForce.Android.UI.Events;
using Android.Content.Res;

namespace WorkForce.Android.UI
{
    public class JobListFragment : ListFragment
    {    	
		public static readonly string TAG = "JobListFragment";

		private WorkForceApplication mApp;
		/// <summary>
		/// Null until the first OnResume, which is why GetNextJob checks it.
		/// </summary>
		private List<Job> mJobs;
		private bool canProcessOutOfOrder = true;

		public JobListFragment ()
		{
		}

		public override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);
			mApp =  WorkForceApplication.getApplication ();
			// Without this the framework never calls OnCreateOptionsMenu or OnPrepareOptionsMenu
			// for this fragment.
			SetHasOptionsMenu (true);
		}
			
		public override void OnViewCreated (View view, Bundle savedInstanceState)
		{
			base.OnViewCreated (view, savedInstanceState);

			SetEmptyText ("There are no jobs");

			ListView.ChoiceMode = ChoiceMode.Single;
			ListView.SetSelector (Resource.Drawable.list_background);
		}

		void InitListAdapter ()
		{
			var jobsDictionary = JobManager.GetDriverJobsByPriority ();
			// A null or empty result gives an empty list, so the empty text is shown and mJobs is
			// non-null from here on.
			if (jobsDictionary != null && jobsDictionary.Count > 0)
				mJobs = new List<Job> (jobsDictionary.Values);
			else
				mJobs = new List<Job> ();

			var jobAdapter = new JobListItemAdapter (Activity, Resource.Layout.JobListItem, mJobs);

			// When this flag is false, rows cannot be tapped to open a job, and the menu item is
			// the only way in.
			if (canProcessOutOfOrder) {
				jobAdapter.ItemClick += (sender, e) => {                 
					ShowJob (e.Job, null);
				};
			}

			jobAdapter.ItemDetailsClick += (sender, e) => {

				var job = e.Job;
				if (job != null) {
					mApp.CurrentJob = job; 

					var frag = new JobDetailsFragment();
					var args = new Bundle ();
					args.PutInt (JobDetailsFragment.ARG_JOB_ID, job.JobId);
					args.PutBoolean (JobDetailsFragment.ARG_READ_ONLY, true);
					frag.Arguments = args;


					(ParentFragment as TabContentFragment).ShowFragment (frag, true, JobDetailsFragment.TAG);
				}
			};

			ListAdapter = jobAdapter;
			// Makes the framework call OnPrepareOptionsMenu again, so the next-task item reflects
			// the rebuilt list.
			Activity.InvalidateOptionsMenu ();
		}

		Job GetNextJob ()
		{
			bool inProgress;
			// For callers that only need the job, not whether it has a started location.
			return	GetNextJob (out inProgress);
		}

		/// <summary>
		/// First looks for a Started, Suspended or Stopped job that still has a pending pickup or
		/// delivery location, and sets inProgress for it. Otherwise it returns the first job in any
		/// of those states. Because the list is in priority order, the first match has the highest
		/// priority. Returns null if nothing matches or the list is not filled yet.
		/// </summary>
		Job GetNextJob (out bool inProgress)
		{			
			Job nextJob;
			inProgress = false;
			// The menu can be prepared before OnResume has filled the list.
			if (mJobs == null)
				return null;
			nextJob = mJobs.Find (j => 
				(j.TaskState == JobStateManagement.GetJobTaskState(JobStateManagement.TASK_STATE.IN_PROGRESS) ||
					j.TaskState == JobStateManagement.GetJobTaskState(JobStateManagement.TASK_STATE.Suspended) ||
					j.TaskState == JobStateManagement.GetJobTaskState(JobStateManagement.TASK_STATE.Stopped))
						&& (j.Locations != null && j.Locations.Exists (l => 
							l.status == JobStateManagement.GetPickupStatus(JobStateManagement.PICKUP_STATUS.PICKUP_STARTED) ||
							l.status == JobStateManagement.GetDeliveryStatus(JobStateManagement.DELIVERY_STATUS.DELIVERY_STARTED))));

			if (nextJob != null) {
				inProgress = true;
				return nextJob;				
			}

			// Example: with [A Stopped, no started location; B In progress, pickup started], the
			// search above returns B with inProgress true even though A ranks higher. Only if no
			// job like B exists does this search return A.
			nextJob = mJobs.Find (j => 	j.TaskState == JobStateManagement.GetJobTaskState(JobStateManagement.TASK_STATE.IN_PROGRESS) ||
					j.TaskState == JobStateManagement.GetJobTaskState(JobStateManagement.TASK_STATE.Stopped) ||
					j.TaskState == JobStateManagement.GetJobTaskState(JobStateManagement.TASK_STATE.Suspended)
				   	);
			return nextJob;
		}

		public override void OnCreateOptionsMenu (IMenu menu, MenuInflater inflater)
		{
			Activity.MenuInflater.Inflate (Resource.Menu.JobListOptions, menu);
			base.OnCreateOptionsMenu (menu, inflater);
		}
		public override void OnPrepareOptionsMenu (IMenu menu)
		{
			bool hasInProgressLocationsLeft;
			var nextJob = GetNextJob (out hasInProgressLocationsLeft);

			//deal with the Next tasks optionmenu item
			var nextJobItem = menu.FindItem (Resource.Id.menu_next_task);
			// No candidate hides the item. A job with a started location shows the continue title;
			// any other candidate shows the start title.
			if (nextJob == null)
				nextJobItem.SetVisible (false);
			else if (hasInProgressLocationsLeft)
				nextJobItem.SetTitle (GetString (Resource.String.continue_title));
			else
				nextJobItem.SetTitle (GetString (Resource.String.start_task));			
			
			base.OnPrepareOptionsMenu (menu);
		}
		public override bool OnOptionsItemSelected (IMenuItem item)
		{
			switch (item.ItemId) {
				
			case Resource.Id.menu_next_task:
				if (mJobs == null)
					return true;

				var nextJob = GetNextJob ();
				if (nextJob == null)
					return true;

				// Uses the same path as a row tap, with no cell view.
				ShowJob (nextJob, null);
				return true;

			default:
				return base.OnOptionsItemSelected (item);
			}
		}

		void StartJob (Job job)
		{
			if (job == null)
				return;

			var frag = new JobStartFragment();
			var args = new Bundle ();
			args.PutInt (JobStartFragment.ARG_JOB_ID, job.JobId);
			frag.Arguments = args;


			(ParentFragment as TabContentFragment).ShowFragment (frag, true, JobStartFragment.TAG);
		}

		void ShowJob (Job job, View jobCellView)
		{
			if (job == null)
				return;

			// Set before navigating so the next screen can use it; OnResume clears it when the
			// list is shown again.
			mApp.CurrentJob = job;
			bool allowActions = false;
			if (allowActions) {
				if (jobCellView != null) {
					Context wrapper = new ContextThemeWrapper (Activity, Resource.Style.AppActionBarTheme);
					PopupMenu actionMenu = new PopupMenu (wrapper, jobCellView);
					actionMenu.Inflate(Resource.Menu.JobListItemActions);
					actionMenu.MenuItemClick += (sender2, e2) => {
						switch (e2.Item.ItemId) {
						case Resource.Id.menu_start_task:							
							StartJob (job);
							break;
						default:
							break;
						}
					};
					actionMenu.Show ();

				} else {
					StartJob (job);
				}
			} else {
				//check if this job has more than one
				if (job.Locations != null && job.Locations.Count > 1) {

					var frag = new JobLocationListFragment();
					var args = new Bundle ();
					args.PutInt (JobLocationListFragment.ARG_JOB_ID, job.JobId);
					frag.Arguments = args;

					(ParentFragment as TabContentFragment).ShowFragment (frag, true, JobLocationListFragment.TAG);
				} else {

					var frag = new JobDetailsFragment();
					var args = new Bundle ();
					args.PutInt (JobDetailsFragment.ARG_JOB_ID, job.JobId);
					args.PutBoolean (JobDetailsFragment.ARG_READ_ONLY, false);
					frag.Arguments = args;


					(ParentFragment as TabContentFragment).ShowFragment (frag, true, JobDetailsFragment.TAG);
				}
			
			}
		}

		public override void OnAttach (Activity activity)
		{
			base.OnAttach (activity);
		}

		public override void OnDetach ()
		{
			base.OnDetach ();
		}
		public override void OnResume ()
		{
			base.OnResume ();

			// Rebuilt on every resume so changes made to jobs on other screens show up in order.
			InitListAdapter    ();
			mApp.CurrentJob    = null;
			// The list is the top screen of its tab, so the up arrow is turned off.
			Activity.ActionBar.SetDisplayHomeAsUpEnabled (false);
			Activity.Title = GetString (Resource.String.title_job_list);
		}
    }
}
