/*
 * Shows one job location, with its type, name, address and contact, and offers arrive, resume,
 * directions and unable-to-deliver actions from the options menu. The location is read from the
 * application's CurrentLocation when the fragment is created, so a caller sets that before adding
 * the fragment. The menu appears only when the read-only argument is present and false. Menu
 * actions write the location back to CurrentLocation and push the next screen onto the nearest
 * TabContentFragment ancestor, or hand off to another app through view intents.
 */
using System;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using au.com.pelreza.mobile.taskmanagement;
using WorkForce.Android.UI;
using WorkForce.BusinessLayer;

namespace WorkForce.Android.UI
{
	/// <summary>
	/// The fragment representing a single job location
	/// </summary>
	public class LocationDetailsFragment : Fragment
	{
		public static readonly string TAG = "LocationDetailsFragment";
		/// <summary>
		/// Argument keys a caller puts in the fragment's Bundle; JobDetailsFragment supplies both
		/// of them.
		/// </summary>
		public static readonly string ARG_LOCATION_ID = "LocationId";
		public static readonly string ARG_READ_ONLY = "ReadOnly";

		// view wrapper
		ViewWrapper V = null;

		// application instance
		private WorkForceApplication mApp = null;

		// the calling parameters
		private int mLocationId = 0;
		/// <summary>
		/// Captured once in OnCreate, so later changes to the application's CurrentLocation do not
		/// change which location this fragment shows or acts on.
		/// </summary>
		private JobLocation mLocation = null;
		private bool mReadOnly = false;

		/// <summary>
		/// Called when fragment created.
		/// </summary>
		public override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);

			// get current application
			mApp = WorkForceApplication.getApplication ();
			mLocation = mApp.CurrentLocation;

			// A missing key counts as read-only, so the action menu is offered only to callers
			// that pass false explicitly. Arguments must already be set when the fragment is
			// created.
			mReadOnly = (Arguments.ContainsKey (ARG_READ_ONLY)) ? Arguments.GetBoolean (ARG_READ_ONLY) : true;
            if(!mReadOnly)
			    SetHasOptionsMenu (true);
		}

		/// <summary>
		/// Draws a detail view of the actual location.
		/// </summary>
		public override View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			// Inflate the location details view
			View view = inflater.Inflate (Resource.Layout.fragment_view_location_details, container, false);

			V = new ViewWrapper (view);

			// Every field below is filled from mLocation, which must be non-null by the time the
			// view is built.
			V.tvLocationType.Text = mLocation.IsDelivery() ? "Delivery" : "Pickup";

			// location
			V.tvName.Text = !string.IsNullOrEmpty (mLocation.name) ? mLocation.name : ((mApp.CurrentJob != null && mApp.CurrentJob.MyCustomer != null) ? mApp.CurrentJob.MyCustomer.Name : string.Empty);

			// address 1
			V.tvAddress1.Text = mLocation.address1;

			// address 2
			if (string.IsNullOrEmpty (mLocation.address2)) {
				// The label and the value are hidden together, so no empty address line is left on
				// screen.
				V.tvAddress2Label.Visibility = ViewStates.Gone;
				V.tvAddress2.Visibility = ViewStates.Gone;
			} else {
				V.tvAddress2.Text = mLocation.address2;
			}

			// suburb
			V.tvSuburb.Text = mLocation.suburb;

			// state
			view.FindViewById(Resource.Id.label_view_location_state).Visibility = ViewStates.Gone;
			// The state row, label and value alike, is always hidden, whatever the location holds.
			V.tvState.Visibility = ViewStates.Gone;

			// post code
			V.tvPostCode.Text = mLocation.postcode;

			// contact name
			V.tvContactName.Text = mLocation.ContactName;

			// contact number
			V.tvContactNumber.Text = mLocation.ContactNumber;
			// A tap builds a tel: URI from the text shown at tap time and opens it with a view
			// intent, which the system routes to an app that handles phone numbers.
			V.tvContactNumber.Clickable = true;
			V.tvContactNumber.Click += (object sender, EventArgs e) => {
				var phoneNumber = V.tvContactNumber.Text;
				var dialIntent = new Intent (Intent.ActionView, global::Android.Net.Uri.Parse ("tel:" + phoneNumber));
				StartActivity (dialIntent);
			};

			return view;
		}

		public override void OnCreateOptionsMenu (IMenu menu, MenuInflater inflater)
		{
			// Runs only when OnCreate called SetHasOptionsMenu, that is when the fragment is not
			// read-only.
			Activity.MenuInflater.Inflate (Resource.Menu.location_details, menu);
			base.OnCreateOptionsMenu (menu, inflater);
		}

		public override void OnPrepareOptionsMenu (IMenu menu)
		{
			// create the menu wrapper to make setting visibilities easier
			var M = new MenuWrapper (menu);

			// only show the "Arrived at" if not yet at the location
			bool notAtLocation = (!mLocation.IsAtLocation ());
			// Arrive and resume exclude each other: before arrival only arrive is shown, after
			// arrival only resume. Depart is hidden in both states, unable is shown in both, and
			// directions keeps whatever visibility the menu resource gives it.
			if (notAtLocation) {
				M.action_arrive_location.SetVisible (true);
				M.action_depart_location.SetVisible (false);
				M.action_resume_location.SetVisible (false);
				M.action_unable_location.SetVisible (true);
			} else {
				M.action_arrive_location.SetVisible (false);
				M.action_depart_location.SetVisible (false);
				M.action_resume_location.SetVisible (true);
				M.action_unable_location.SetVisible (true);
			}

			base.OnPrepareOptionsMenu (menu);
		}

		/// <summary>
		/// Walks up the ParentFragment chain and returns the nearest TabContentFragment, or null
		/// when there is none. This lets the fragment push screens even when it is nested as a
		/// child of another fragment, as it is inside the job details view.
		/// </summary>
		private TabContentFragment GetTabContentFragment ()
		{
			var parentFragment = this.ParentFragment;
			while (parentFragment != null) {
				if (parentFragment is TabContentFragment)
					break;

				parentFragment = parentFragment.ParentFragment;
			}

			return (parentFragment as TabContentFragment);
		}

		public override bool OnOptionsItemSelected (IMenuItem item)
		{
			switch (item.ItemId) {
			case Resource.Id.action_arrive_location:

					// CurrentLocation is set first because ArriveAtCurrentDelivery takes no
					// location argument. The arrival is recorded before the arrived-at screen is
					// pushed with this location's id.
					mApp.CurrentLocation = mLocation;
				mApp.ArriveAtCurrentDelivery();
					var fragment = new ArrivedAtLocationFragment ();
					var bundle = new Bundle ();
					bundle.PutInt (ArrivedAtLocationFragment.ARG_LOCATION_ID, mLocation.JobLocationId);
					fragment.Arguments = bundle;
					GetTabContentFragment ().ShowFragment (fragment, true, ArrivedAtLocationFragment.TAG);
				



				break;

			case Resource.Id.action_resume_location:

				// Resume reopens the arrived-at screen for a location already reached, without
				// recording a new arrival.
				mApp.CurrentLocation = mLocation;
				var fragment2 = new ArrivedAtLocationFragment ();
				var bundle2 = new Bundle ();
				bundle2.PutInt (ArrivedAtLocationFragment.ARG_LOCATION_ID, mLocation.JobLocationId);
				fragment2.Arguments = bundle2;
				GetTabContentFragment ().ShowFragment (fragment2, true, ArrivedAtLocationFragment.TAG);


				break;

			case Resource.Id.action_show_directions:
				string url = "http://maps.google.com/maps?daddr=";
				mApp.CurrentLocation = mLocation;

				mApp = WorkForceApplication.getApplication ();

				// build the destination string. Use lat/lon if available otherwise use the address
				String destination = null;
				// Coordinates are used only when both are present. Otherwise the joined address parts
				// are URL-encoded, e.g. "1 Main St" "Town" "3000" becomes 1+Main+St+Town+3000.
				if (mLocation.latitude == null || mLocation.longitude == null) {
					if (mLocation.address2 != null && mLocation.address2.Length > 0) {
						destination = mLocation.address1 + " " + mLocation.address2 + " " + mLocation.suburb + " "
							+ mLocation.postcode;
					} else {
						destination = mLocation.address1 + " " + mLocation.suburb + " " + mLocation.postcode;
					}
					destination = System.Net.WebUtility.UrlEncode (destination);
				} else {
					// With coordinates, for example latitude -37.81 and longitude 144.96, the
					// destination becomes -37.81,144.96 and is appended without encoding.
					destination = mLocation.latitude + "," + mLocation.longitude;
				}
				url = url + destination;

				// The maps URL is opened through a view intent, so any installed app that handles
				// it shows the route.
				Intent intent = new Intent (Intent.ActionView, global::Android.Net.Uri.Parse (url));
				StartActivity (intent);


				break;

			case Resource.Id.action_unable_location:
				// If any item at this location has already been actioned, the unable flow is
				// blocked. The dialog text depends on whether the location is a delivery, and its
				// OK button only closes the dialog.
				if (mLocation.HasActionedSomeItems ()) {
					var msg = mLocation.IsDelivery () ? "You cannot unable to deliver as you have delivered items." : "You cannot unable to pickup as you have picked up items.";

					AlertDialog.Builder builder = new AlertDialog.Builder (this.Activity, AlertDialog.ThemeDeviceDefaultDark);
					builder.SetMessage (msg);
					builder.SetNeutralButton (global::Android.Resource.String.Ok, delegate {
					});
					builder.Show ();
				}
				else if (mLocation.IsDelivery ()) {
					// UnableToDeliverFragment is created without arguments, so it relies on
					// CurrentLocation, which is set just before it is shown.
					mApp.CurrentLocation = mLocation;

					GetTabContentFragment ().ShowFragment (new UnableToDeliverFragment (), true, UnableToDeliverFragment.TAG);
				}
				break;
			}
			// Every case breaks out to this call, so the base result is returned even for items
			// handled above.
			return base.OnOptionsItemSelected (item);
		}

		/// <summary>
		/// Sets up the action bar and title when the fragment resumes
		/// </summary>
		public override void OnResume ()
		{
			base.OnResume ();

			// only set show home-as-up if parent is Tab content fragment
			if (ParentFragment != null && ParentFragment is TabContentFragment) {
				// show the HomeAsUp
				var f = (this.ParentFragment as TabContentFragment);
				// The title is set only when the direct parent is a TabContentFragment. It uses
				// the location name when there is one and otherwise falls back to a fixed label.
				f.ShowHomeAsUp = true;

				if (mLocation != null && !string.IsNullOrEmpty (mLocation.name))
					Activity.Title = mLocation.name;
				else
					Activity.Title = "Location Details";
			}
		}

		/// <summary>
		/// Wrapper class to hold references to all Views in Fragment
		/// </summary>
		private class ViewWrapper
		{
			// contained view
			View View;

			/// <summary>
			/// Each property calls FindViewById on every access instead of caching the view it
			/// finds.
			/// </summary>
			public ViewWrapper (View view)
			{
				this.View = view;
			}

			// Fragment controls
			public TextView tvLocationType {
				get{ return View.FindViewById<TextView> (Resource.Id.text_view_location_type); }
			}

			public TextView tvName {
				get{ return View.FindViewById<TextView> (Resource.Id.text_view_location_name); }
			}

			public TextView tvAddress1 {
				get{ return View.FindViewById<TextView> (Resource.Id.text_view_location_address1); }
			}

			public View tvAddress2Label {
				get{ return View.FindViewById (Resource.Id.label_view_location_address2); }
			}

			public TextView tvAddress2 {
				get{ return View.FindViewById<TextView> (Resource.Id.text_view_location_address2); }
			}

			public TextView tvSuburb {
				get{ return View.FindViewById<TextView> (Resource.Id.text_view_location_suburb); }
			}

			public TextView tvState {
				get{ return View.FindViewById<TextView> (Resource.Id.text_view_location_state); }
			}


			public TextView tvPostCode {
				get{ return View.FindViewById<TextView> (Resource.Id.text_view_location_post_code); }
			}

			public TextView tvContactName {
				get{ return View.FindViewById<TextView> (Resource.Id.text_view_location_contact_name); }
			}

			public TextView tvContactNumber {
				get{ return View.FindViewById<TextView> (Resource.Id.text_view_location_contact_number); }
			}
		}

		/// <summary>
		/// Wrapper class to enable easy Options Menu item onPrepare show/hide
		/// </summary>
		class MenuWrapper
		{
			IMenu mMenu;

			/// <summary>
			/// Each property does a fresh FindItem on the wrapped menu, which returns null for any
			/// id the inflated menu lacks.
			/// </summary>
			public MenuWrapper (IMenu menu)
			{
				this.mMenu = menu;
			}

			public IMenuItem action_arrive_location {
				get{ return mMenu.FindItem (Resource.Id.action_arrive_location); }
			}

			public IMenuItem action_resume_location {
				get{ return mMenu.FindItem (Resource.Id.action_resume_location); }
			}

			public IMenuItem action_depart_location {
				get{ return mMenu.FindItem (Resource.Id.action_depart_location); }
			}

			public IMenuItem action_show_directions {
				get{ return mMenu.FindItem (Resource.Id.action_show_directions); }
			}

			public IMenuItem action_unable_location {
				get{ return mMenu.FindItem (Resource.Id.action_unable_location); }
			}
		}
	}

}
