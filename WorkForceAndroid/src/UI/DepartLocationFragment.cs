/*
 * Lets the driver record proof of delivery at the application's current stop and then depart it.
 * OnCreate takes the stop from CurrentLocation, and OnCreateView shows only the signature button,
 * photo button and authority-to-leave checkbox that this stop defines. The save menu item checks
 * the stored proof against those settings and then departs the stop. After a successful departure
 * it completes the whole job if every stop has been departed, then returns the parent tab to its
 * root.
 */
using System;

using Android.OS;
using Android.Views;
using Android.App;
using Android.Content;
using Android.Widget;

using au.com.pelreza.mobile.taskmanagement;
using static WorkForce.Configuration.Settings;
using WorkForce.BusinessLayer.Managers;

namespace WorkForce.Android.UI
{
	/// <summary>
	/// Departure screen for a stop. It collects proof of delivery (a signature, or a photo for
	/// authority-to-leave delivery), then departs the stop and completes the job after its last stop.
	/// </summary>
	public class DepartLocationFragment : Fragment
	{
		public static readonly string TAG = "DepartLocationFragment";
		public static readonly string ARG_LOCATION_ID = "LocationId";

		private ViewWrapper V;

		private int mLocationId;

		/// <summary>
		/// Every POD lookup, the ATL attribute check and the screen title read this stop object
		/// taken from the application in OnCreate.
		/// </summary>
		private JobLocation mLocation;
		private WorkForceApplication mApp;
		/// <summary>
		/// Start false; haveSignature becomes true when the stop defines no signature POD or when
		/// the signature button is tapped, havePhoto when the photo button is tapped.
		/// </summary>
		private bool haveSignature = false;
		private bool havePhoto = false;

		/// <summary>
		/// Each property looks its view up again by id on every access instead of holding it.
		/// </summary>
		class ViewWrapper
		{
			View View;

			public ViewWrapper( View view )
			{
				View = view;
			}

			public Button btnSignature{get{return (Button)View.FindViewById(Resource.Id.btnSignature);}}
			public Button btnPhoto{get{return (Button)View.FindViewById(Resource.Id.btnPhoto);}}
			public CheckBox checkBoxDeliveryATL{get{return (CheckBox)View.FindViewById(Resource.Id.checkBoxDeliveryATL);}}
		}

		public DepartLocationFragment() { }

		#region Lifecycle
		public override void OnCreate( Bundle savedInstanceState )
		{
			base.OnCreate( savedInstanceState );

			mApp = WorkForceApplication.getApplication();

			if ( Arguments.ContainsKey(ARG_LOCATION_ID) )
					mLocationId = Arguments.GetInt( ARG_LOCATION_ID );

			mLocation = mApp.CurrentLocation;

			SetHasOptionsMenu( true );
		}

		public override View OnCreateView( LayoutInflater inflater, ViewGroup container,
				Bundle savedInstanceState )
		{

			var view = inflater.Inflate( Resource.Layout.fragment_depart_task_details, container, false );
			V = new ViewWrapper( view );

			// A null signature POD type means the stop takes no signature, so the button is hidden
			// and the signature counts as present, matching the save check, which only demands a
			// signature when this type is non-null.
			if ( JobLocationsManager.GetSignaturePODType( mLocation ) == null )
			{
				V.btnSignature.Visibility = ViewStates.Gone;
				haveSignature = true; //pod not defined, return true
			}
			else
			{
				// The signature and photo screens are pushed onto the parent TabContentFragment,
				// so this fragment must sit directly inside one.
				V.btnSignature.Click += ( sender, e ) =>
				{
					haveSignature = true;
					( this.ParentFragment as TabContentFragment ).ShowFragment(
						new SignatureFragment(), true,
						SignatureFragment.TAG
					);
				};
			}

			// Hidden when the stop defines no photo POD type; unlike the signature branch,
			// havePhoto is left unchanged here.
			if ( JobLocationsManager.GetPhotoPODType( mLocation ) == null )
			{
				V.btnPhoto.Visibility = ViewStates.Gone;
			}
			else
			{
				V.btnPhoto.Click += ( sender, e ) =>
				{
					havePhoto = true;
					( this.ParentFragment as TabContentFragment ).ShowFragment(
						new PhotoFragment(), true,
						PhotoFragment.TAG
					);
				};
			}

			// The ATL checkbox stays visible only on stops carrying the DeliveryATL attribute, and
			// save reads its visibility to decide which rule applies.
			var attrib = mLocation.GetAttribute( AttributeNames.DeliveryATL);
			if(attrib == null)
				V.checkBoxDeliveryATL.Visibility = ViewStates.Gone;


			return view;
		}

		public override void OnResume()
		{
			base.OnResume();

			if(this.ParentFragment != null)
			{
				TabContentFragment tabContent = this.ParentFragment as TabContentFragment;
				tabContent.ShowHomeAsUp = true;
			}

			if ( mLocation != null && ! string.IsNullOrEmpty( mLocation.name ) )
				this.Activity.Title = "Depart " + mLocation.name;
			else
				this.Activity.Title = "Depart Location";
		}

		public override void OnCreateOptionsMenu( IMenu menu, MenuInflater inflater )
		{
			this.Activity.MenuInflater.Inflate( Resource.Menu.menu_dialog_save, menu );
			base.OnCreateOptionsMenu( menu, inflater );
		}

		public override bool OnOptionsItemSelected( IMenuItem item )
		{
			var itemId = item.ItemId;

			if ( itemId == Resource.Id.action_save )
			{
				// A checked box counts only while visible, so on a stop without the DeliveryATL
				// attribute save always applies the normal-delivery rule.
				var isDeliveryATL = (V.checkBoxDeliveryATL.Visibility==ViewStates.Visible)&&( V.checkBoxDeliveryATL.Checked );
				// Part 1: Deliver validations
				if ( isDeliveryATL )
				{
					// For ATL either stored POD is enough: departure is blocked only when neither
					// a signature nor a photo has been saved for the stop. Returning false keeps
					// this screen open.
					if ( JobLocationsManager.GetSignaturePod( mLocation ) == null && JobLocationsManager.GetPhotoPod( mLocation )==null )
					{
						AlertDialog.Builder waitAlert = new AlertDialog.Builder( this.Activity, AlertDialog.ThemeDeviceDefaultDark );
						waitAlert.SetMessage( "A photo is required before you may depart this location." );
						waitAlert.SetNeutralButton( global::Android.Resource.String.Ok, ( a, b ) => { return; } );						
						waitAlert.Show();
						return false;
					}
				}
				else
				{
					// For a normal delivery, a stored signature is required where the stop takes
					// one. A photo alone does not allow departure.
					if ( JobLocationsManager.GetSignaturePODType( mLocation ) != null && JobLocationsManager.GetSignaturePod( mLocation ) == null )
					{
						AlertDialog.Builder waitAlert = new AlertDialog.Builder( this.Activity, AlertDialog.ThemeDeviceDefaultDark );
						waitAlert.SetMessage( "A signature is required before you may depart this location." );
						waitAlert.SetNeutralButton( global::Android.Resource.String.Ok, ( a, b ) => { return; } );						
						waitAlert.Show();
						return false;
					}
				}

				// Part 2: Validated, perform update and exit

				// Update completion
				mApp.DepartCurrentDelivery(isDeliveryATL);

				// Check, and complete
        // The job is done once every one of its stops has been departed.
        bool jobIsComplete = JobManager.GetJob( mApp.CurrentJob.JobId ).Locations.TrueForAll( l => l.status == JobStateManagement.GetDeliveryStatus( JobStateManagement.DELIVERY_STATUS.DEPARTED_DELIVERY ) );
        // Example: a job with three stops, two departed earlier, becomes complete once this one is
        // departed. TrueForAll also returns true for a job with no stops.
        if(jobIsComplete)
				{
					mApp.CompleteCurrentJob();
				}

				// The tab pops back to its root whether or not the job was completed.
				var tabContent = ( this.ParentFragment as TabContentFragment );
				tabContent.PopBackToRoot();

				return true;
			}
			// Menu items other than save fall through to the base handler.
			return base.OnOptionsItemSelected( item );
		}
		#endregion
	}
}
