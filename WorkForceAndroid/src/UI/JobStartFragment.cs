using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using au.com.pelreza.mobile.taskmanagement;
using WorkForce.BusinessLayer;

namespace WorkForce.Android.UI {
	/// <summary>
	/// The fragment shown at the start of a job
	/// </summary>
	public class JobStartFragment : Fragment 
	{
		/// <summary>
		/// Same tag string as JobDetailsFragment.
		/// </summary>
		public static readonly string TAG = "JobDetailsFragment";
		public static readonly string ARG_JOB_ID = "JobId";

		// application instance
		private WorkForceApplication mApp = null;

		// the calling parameters
		private Job mJob = null;
		/// <summary>
		/// Read from the ARG_JOB_ID argument and passed on to the location list.
		/// </summary>
		private int mJobId = 0;

		/// <summary>
		/// Called when fragment created.
		/// </summary>
		public override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);

			// get current application
			mApp = WorkForceApplication.getApplication ();
			mJob = mApp.CurrentJob;
			mJobId = Arguments.GetInt (ARG_JOB_ID);

			// set the menu
			SetHasOptionsMenu (true);
		}

		/// <summary>
		/// Draws a view with the job identifier.
		/// </summary>
		public override View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			View view = inflater.Inflate (Resource.Layout.fragment_view_job_details, container, false);

			var jobIdentifierTV = view.FindViewById<TextView> (Resource.Id.text_view_job_identifier);
			// Falls back to "<Unknown>" when there is no current job or its identifier is blank.
			jobIdentifierTV.Text = "Job " + ((mJob != null && !string.IsNullOrWhiteSpace (mJob.Identifier)) ? mJob.Identifier : "<Unknown>");

			return view;
		}

		public override void OnCreateOptionsMenu (IMenu menu, MenuInflater inflater)
		{
			Activity.MenuInflater.Inflate (Resource.Menu.job_start, menu);
			base.OnCreateOptionsMenu (menu, inflater);
		}

		public override bool OnOptionsItemSelected (IMenuItem item)
		{
			switch (item.ItemId) {
			case Resource.Id.action_view_locations:
				var fragment = new JobLocationListFragment ();
				var bundle = new Bundle ();
				bundle.PutInt (JobLocationListFragment.ARG_JOB_ID, mJobId);
				fragment.Arguments = bundle;

				(this.ParentFragment as TabContentFragment).ShowFragment (fragment, false, JobLocationListFragment.TAG);
				return true;

			default:
				return base.OnOptionsItemSelected (item);
			}
		}

		/// <summary>
		/// Sets up the action bar when the fragment resumes
		/// </summary>
		public override void OnResume ()
		{
			base.OnResume ();

			// only set show home-as-up if parent is Tab content fragment
			if (ParentFragment != null) {
				// show the HomeAsUp
				var f = (this.ParentFragment as TabContentFragment);
				f.ShowHomeAsUp = true;
			}

			Activity.Title = "Job Start";
		}

	}

}
