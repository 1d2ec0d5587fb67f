/*
 * Binds each Job in the adapter's list to a row view and reuses recycled rows. A new row is
 * inflated once, gets its click handlers and has the parts hidden that configuration turns off.
 * Every call then rebinds the id, tag, priority icon, job id, due time, pickup, delivery and
 * status text. The click handlers read the Job back from the row's Tag instead of capturing it, so
 * a recycled row reports the job it shows now. JavaObject wraps a managed value so it can be
 * stored where Android expects a Java object, such as View.Tag.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.Widget;
using Android.Views;
using au.com.pelreza.mobile.taskmanagement;
using WorkForce.Android;
using WorkForce.Android.UI.Events;
using WorkForce.BusinessLayer.Managers;

namespace WorkForce.Android.UI.Adapters
{
	public class JobListItemAdapter : ArrayAdapter<Job>
	{
		/// <summary>
		/// Raised when the whole row is clicked, with the Job currently bound to that row.
		/// </summary>
		public event EventHandler<JobItemClickEventArgs> ItemClick;
		/// <summary>
		/// Raised when the details image is clicked. It is never raised when HideDetailsIcon is
		/// set, because the handler is then not attached.
		/// </summary>
		public event EventHandler<JobItemClickEventArgs> ItemDetailsClick;
		
		private int mItemLayout;
		private Context mContext;

		/// <summary>
		/// These three flags are read from configuration once, when the adapter is created, and are
		/// never reassigned. GetView can therefore apply them only when a row is first inflated,
		/// and recycled rows keep the same visibility.
		/// </summary>
		private bool hideJobID = WorkForce.Configuration.Settings.UI.JobListItem.HideJobIdentifier;
		private bool hideDetailsButton = WorkForce.Configuration.Settings.UI.JobListItem.HideDetailsIcon;
		private bool hideJobStatus = WorkForce.Configuration.Settings.UI.JobListItem.HideStatus;

		// ~~~~~~~~~~~~~~~~~~~~~
		public JobListItemAdapter (Context context, int itemLayoutId, List<Job> objects)
			: base (context, itemLayoutId, objects)
		{
			// Kept for the drawable lookup of the priority icon.
			mContext = context;
			mItemLayout = itemLayoutId;
		}

		// ~~~~~~~~~~~~~~~~~~~~~
		public override long GetItemId (int position)
		{
			// The list id is the job's JobId. A position with no item yields 0.
			var job = GetItem (position);
			
			if (job != null)
			{
				return job.JobId;
			}
			
			return 0;
		}

		// ~~~~~~~~~~~~~~~~~~~~~
		public override View GetView (int position, View convertView, ViewGroup parent)
		{
			var job = GetItem (position);

			if (convertView == null) 
			{
				// The cast requires the adapter to be constructed with an Activity as its context.
				LayoutInflater inflater = ((Activity)Context).LayoutInflater;
				convertView = inflater.Inflate (mItemLayout, parent, false);
				convertView.Clickable = true;
				// This handler is attached once per inflated row and lives as long as the view, so
				// it must not capture the job of this particular call.
				convertView.Click += (object sender, EventArgs e) => {
					// Clicks are ignored when nobody has subscribed, or before the first bind has
					// set the Tag.
					if (ItemClick != null && convertView.Tag != null) {
						var myJob = ((JavaObject<Job>)convertView.Tag).Value;
						ItemClick (sender, new JobItemClickEventArgs (myJob, convertView));
					}
				};

				//~~~~~~ hide the status view?
				if (hideJobStatus) {
					//~~~~~~ hide our status text view
					var statusTextView = (TextView)convertView.FindViewById (Resource.Id.cell_job_status);
					statusTextView.Visibility = ViewStates.Gone;
					//~~~~~~ hide our status label
					var statusLabelTextView = (TextView)convertView.FindViewById (Resource.Id.cell_job_status_label);
					// The label is null-checked so layouts may leave it out, whereas the status
					// value view is expected to be present.
					if (statusLabelTextView != null)
						statusLabelTextView.Visibility = ViewStates.Gone;
				}
				
				var detailsImageView = (ImageView)convertView.FindViewById (Resource.Id.cell_job_details_image);
				if (hideDetailsButton) {						
					if (detailsImageView != null) {
						detailsImageView.Visibility = ViewStates.Gone;
					}
				} else {

					// The handler is only wired when the details button is shown, and it reads the
					// job from the Tag for the same reason as the row click.
					detailsImageView.Click += (object sender, EventArgs e) => {
						if (ItemDetailsClick != null && convertView.Tag != null) {
							var myJob = ((JavaObject<Job>)convertView.Tag).Value;
							ItemDetailsClick (sender, new JobItemClickEventArgs (myJob, convertView));
						}
					};
				}
			}
			
			// The view id is set on every bind because a recycled view still carries the id of its
			// previous job.
			convertView.Id = job.JobId;
			// Replacing the Tag on every bind is what lets both click handlers resolve the job
			// this row shows now. View.Tag takes a Java object, hence the wrapper.
			convertView.Tag = new JavaObject<Job> (job);
			
			var priorityImageView = (ImageView)convertView.FindViewById (Resource.Id.cell_priority);
			var priorityResourceId = selectPriorityIcon (job);
			// A null result means the job has no priority icon.
			if (priorityResourceId != null)
			{
				priorityImageView.SetImageDrawable (mContext.Resources.GetDrawable ((int)priorityResourceId));
				priorityImageView.Visibility = ViewStates.Visible;
			}
			else
			{
				// Invisible rather than Gone keeps the icon's space, so rows with and without a
				// priority lay out the same.
				priorityImageView.Visibility = ViewStates.Invisible;
			}

			var jobIdTextView = (TextView)convertView.FindViewById (Resource.Id.cell_job_id);
			var jobIdLabelTextView = (TextView)convertView.FindViewById (Resource.Id.cell_job_id_label);
			jobIdTextView.Text = job.Identifier;
			// The identifier text is still set but hidden. Nothing makes it visible again, which
			// stays consistent because the flag never changes for this adapter.
			if (hideJobID) {
				
				if (jobIdLabelTextView != null)
					jobIdLabelTextView.Visibility = ViewStates.Gone;
				
				jobIdTextView.Visibility = ViewStates.Gone;
			}
			var timeTextView = (TextView)convertView.FindViewById (Resource.Id.cell_job_time);
			// Only the time of day is shown, in 24-hour form, so a due time of 2:05 pm appears as
			// 14:05.
			timeTextView.Text = job.DueDate.ToString (@"HH:mm");
			
			setPickups (job, convertView);
			setDeliveries (job, convertView);

			var jobStatusTextView = (TextView)convertView.FindViewById (Resource.Id.cell_job_status);
			// A non-blank Status is prefixed with a colon: Status "Late" gives "Late: " followed
			// by the TaskState. A null or whitespace Status gives the TaskState alone.
			jobStatusTextView.Text = (!(string.IsNullOrWhiteSpace (job.Status)) ? job.Status + ": " : string.Empty) + job.TaskState;
			
			return convertView;
		}
		
		// ~~~~~~~~~~~~~~~~~~~~~
		private void debugFuels (View convertView)
		{
			var jobIdTextView = (TextView)convertView.FindViewById (Resource.Id.cell_job_id);
			jobIdTextView.Text = "329175";
			var timeTextView = (TextView)convertView.FindViewById (Resource.Id.cell_job_time);
			timeTextView.Text = "Today";
			var statusTextView = (TextView)convertView.FindViewById (Resource.Id.cell_job_status);
			statusTextView.Text = "Not Started";
			var deliveryTextView = (TextView)convertView.FindViewById (Resource.Id.cell_job_delivery_data);
			deliveryTextView.Text = "Z EXAMPLE RD";
		}

		// ~~~~~~~~~~~~~~~~~~~~~
		private void setPickups (Job item, View convertView)
		{
			// Takes the first location whose task type name equals the pickup name. Locations with
			// no task type are skipped.
			var loc = item.Locations.Find (l => l.MyTaskType != null && l.MyTaskType.Name == JobManager.PICKUP_JOB_NAME);
			
			if (loc == null)
			{
				// The container is looked up by id and null-checked, so layouts without a pickup
				// section are tolerated.
				var v = convertView.FindViewById (Resource.Id.cell_job_pickup_container);
				if (v != null)
				{
					v.Visibility = ViewStates.Gone;
				}
			}
			else
			{
				// The container is made visible again explicitly because a recycled row may have
				// had it hidden for an earlier job.
				convertView.FindViewById (Resource.Id.cell_job_pickup_container).Visibility = ViewStates.Visible;
				var txt = (TextView)convertView.FindViewById (Resource.Id.cell_job_pickup_data);
				// Falls back to the suburb when the location has a null or empty name.
				txt.Text = string.IsNullOrEmpty (loc.name) ? loc.suburb : loc.name;
			}
		}
		
		// ~~~~~~~~~~~~~~~~~~~~~
		private void setDeliveries (Job item, View convertView)
		{
			// Mirrors setPickups, matching the delivery task name and filling the delivery
			// container instead.
			var loc = item.Locations.Find (l => l.MyTaskType != null && l.MyTaskType.Name == JobManager.DELIVERY_JOB_NAME);
			
			if (loc == null)
			{
				var v = convertView.FindViewById (Resource.Id.cell_job_delivery_container);
				if (v != null)
				{
					v.Visibility = ViewStates.Gone;
				}
			}
			else
			{
				convertView.FindViewById (Resource.Id.cell_job_delivery_container).Visibility = ViewStates.Visible;
				var txt = (TextView)convertView.FindViewById (Resource.Id.cell_job_delivery_data);
				txt.Text = string.IsNullOrEmpty (loc.name) ? loc.suburb : loc.name;
			}
		}
		
		// ~~~~~~~~~~~~~~~~~~~~~
		private int? selectPriorityIcon (Job job)
		{
			// The match is an exact, case-sensitive comparison against "Priority". Any other
			// value, including null, yields no icon.
			if (job.Priority == "Priority")
			{
				return Resource.Drawable.Asterix;
			}
			
			return default(int?);
		}
	}
	
} // end of namespace

namespace WorkForce.Android
{
	// ~~~~~~~~~~~~~~~~~~~~~
	public class JavaObject<T> : Java.Lang.Object
	{
		/// <summary>
		/// Set only by the constructor, so the wrapped value is fixed for the wrapper's lifetime.
		/// </summary>
		public T Value {
			get;
			private set;
		}

		public JavaObject (T obj)
		{
			Value = obj;
		}

		/// <summary>
		/// Forwards to the wrapped value's own ToString.
		/// </summary>
		public override string ToString ()
		{
			return Value.ToString ();
		}
	}
}
