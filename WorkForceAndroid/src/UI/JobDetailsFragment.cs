using System;
using System.Runtime.CompilerServices;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using au.com.pelreza.mobile.taskmanagement;
using AndroidHUD;
using WorkForce.Android.UI;
using WorkForce.BusinessLayer;
using WorkForce.BusinessLayer.Managers;
using WorkForce.Configuration;

namespace WorkForce.Android.UI
{
	/// <summary>
	/// The fragment representing a single job (with locations)
	/// </summary>
	public class JobDetailsFragment : Fragment
	{
		public static readonly string TAG = "JobDetailsFragment";
		public static readonly string ARG_JOB_ID = "JobId";
		public static readonly string ARG_READ_ONLY = "ReadOnly";

		// view wrapper
		ViewWrapper V = null;

		// application instance
		private WorkForceApplication mApp = null;

		// the calling parameters
		private Job mJob = null;
		/// <summary>
		/// Read from the ARG_JOB_ID argument; the job itself comes from mApp.CurrentJob.
		/// </summary>
		private int mJobId = 0;

		private bool mReadOnly = false;

		/// <summary>
		/// Called when fragment created.
		/// </summary>
		public override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);

			// get current application
			mApp = WorkForceApplication.getApplication ();
			mJob = mApp.CurrentJob;

			// read the read-only flag from the fragment arguments
			if (Arguments != null) 
			{
				// Defaults to editable when the argument is absent.
				mReadOnly = (Arguments.ContainsKey (ARG_READ_ONLY)) ? Arguments.GetBoolean (ARG_READ_ONLY) : false;
				mJobId = Arguments.GetInt (ARG_JOB_ID);
			}

			// of course you want to show the menu!
			SetHasOptionsMenu (true);
		}

		/// <summary>
		/// Draws a detail view of the actual job.
		/// </summary>
		public override View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			// Inflate the JobDetails view
			View view = inflater.Inflate (Resource.Layout.fragment_view_job_details, container, false);

			V = new ViewWrapper (view);

			// now add the actual job infomation to the layout
			if (mJob != null)
			{
				// job identifier
				V.tvJobIdentifier.Text = mJob.Identifier;

				// customer
				V.tvCustomer.Text = (mJob.MyCustomer != null) ? mJob.MyCustomer.Name : string.Empty;

				// due date
				V.tvDueDate.Text = mJob.DueDate.ToString (Settings.JobDueDateFormat);

				// priority
				if (string.IsNullOrEmpty (mJob.Priority)) {
					V.tvPriorityLabel.Visibility = ViewStates.Gone;
					V.tvPriority.Visibility = ViewStates.Gone;
				} 
				else {
					V.tvPriority.Text = mJob.Priority;
				}

				// job type
				V.tvJobTypeLabel.Visibility = ViewStates.Gone;
				V.tvJobType.Visibility = ViewStates.Gone;

				// job notes
				if (string.IsNullOrEmpty (mJob.Notes)) {
					V.tvNotesLabel.Visibility = ViewStates.Gone;
					V.tvNotes.Visibility = ViewStates.Gone;
				} 
				else {
					V.tvNotes.Text = mJob.Notes;
				}

				var weightAttr = mJob.GetAttribute ("JOB_WEIGHT");
				// A job without JOB_WEIGHT keeps the layout's default weight text.
				if (weightAttr != null)
					V.tvTotalWeightValue.Text = weightAttr.Value;

				// set the first location as the default one - if only one
				if (mJob.Locations.Count == 1) {
					// set the current job location
					mApp.CurrentLocation = mJob.Locations [0];

					// the first location
					var fragment = new LocationDetailsFragment ();

					var bundle = new Bundle ();
					// LocationDetailsFragment reads mApp.CurrentLocation in its OnCreate, so it
					// must be set before the child is committed; the id here is only passed along.
					bundle.PutInt (LocationDetailsFragment.ARG_LOCATION_ID, mApp.CurrentLocation.JobLocationId);
					bundle.PutBoolean (LocationDetailsFragment.ARG_READ_ONLY, mReadOnly);

					fragment.Arguments = bundle;

					// use child fragment
					ChildFragmentManager.BeginTransaction ().
					Replace (Resource.Id.job_details_location_fragment, fragment).Commit ();
				}
				// there is more than one location
				else if (mJob.Locations.Count > 1)
				{
					var fragment = new JobLocationListFragment();
					var args = new Bundle();
					args.PutInt(JobLocationListFragment.ARG_JOB_ID, mJob.JobId);
					args.PutBoolean(JobLocationListFragment.ARG_READ_ONLY, mReadOnly);
					fragment.Arguments = args;

					ChildFragmentManager.BeginTransaction ().
					Replace (Resource.Id.job_details_location_fragment, fragment).Commit ();
				}
			}

			return view;
		}

		/// <summary>
		/// Sets up the action bar and clears the current location when the fragment resumes
		/// </summary>
		public override void OnResume ()
		{
			base.OnResume ();

			// only set show home-as-up if parent is Tab content fragment
			if (ParentFragment != null) {
				// show the HomeAsUp
				var f = (this.ParentFragment as TabContentFragment);
				// Throws if the parent is not a TabContentFragment, because the cast yields null.
				f.ShowHomeAsUp = true;
			}

			Activity.Title = "Job Details";

			// null out application current location
			mApp.CurrentLocation = null;
		}

		/// <summary>
		/// Wrapper class to hold references to all Views in Fragment
		/// </summary>
		private class ViewWrapper
		{
			// contained view
			View View;

			public ViewWrapper (View view)
			{
				this.View = view;
			}

			// Fragment controls
			public TextView tvJobIdentifier {
				get{ return View.FindViewById<TextView> (Resource.Id.text_view_job_identifier); }
			}

			public TextView tvCustomer {
				get{ return View.FindViewById<TextView> (Resource.Id.text_view_job_customer); }
			}

			public TextView tvDueDate {
				get{ return View.FindViewById<TextView> (Resource.Id.text_view_job_dueDate); }
			}

			// set the priority visibility
			public View tvPriorityLabel {
				get{ return View.FindViewById (Resource.Id.label_view_job_priority); }
			}

			public TextView tvPriority {
				get{ return View.FindViewById<TextView> (Resource.Id.text_view_job_priority); }
			}

			public View tvJobTypeLabel {
				get{ return View.FindViewById (Resource.Id.text_view_job_type_label); }
			}

			public TextView tvJobType {
				get{ return View.FindViewById<TextView> (Resource.Id.text_view_job_type); }
			}

			public TextView tvNotes {
				get{ return View.FindViewById<TextView> (Resource.Id.text_view_job_notes); }
			}

			public View tvNotesLabel {
				get{ return View.FindViewById (Resource.Id.text_view_job_notes_label); }
			}

			public TextView tvTotalWeightLabel{
				get{ return View.FindViewById<TextView>(Resource.Id.text_view_job_total_weight_label);}
			}

			public TextView tvTotalWeightValue{
				get{ return View.FindViewById<TextView>(Resource.Id.text_view_job_total_weight_val);}
			}
		}
	}
}
