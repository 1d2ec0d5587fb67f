/*
 * Shows the screen for a location the user has arrived at: a nested list of that location's
 * delivery items, a menu action to depart, and barcode scanning that marks items as delivered.
 * OnCreate takes the location from the application's current location and the location id from the
 * Arguments bundle. OnCreateView adds a JobItemListFragment child under a fixed tag, and
 * ProcessBarcode later finds that child by the same tag to match a scan, save the item and refresh
 * its row. Scans reach this fragment only between OnResume and OnPause, which add and remove its
 * handler on the hosting MasterActivity.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using au.com.pelreza.mobile.taskmanagement;
using WorkForce.Android.UI.Events;

namespace WorkForce.Android.UI
{
    public class ArrivedAtLocationFragment : Fragment
    {
        // Boolean to hide the location name change
        private bool hideLocationName = true;

        // Fragment TAG
        public static readonly string TAG = "ArrivedAtLocationFragment";

        // Fragment ARGS
        public static readonly string ARG_LOCATION_ID = "LocationId";

        // Child fragment TAGS
        static string FRAGMENT_TAG_DELIVERY_ITEMS = "DeliveryItemsFragment";
        static string FRAGMENT_TAG_PICKUP_ITEMS = "PickupItemsFragment";

        #region Fragment Implementation

        WorkForceApplication mApp;
        ViewWrapper V;
        /// <summary>
        /// The location id from the arguments, passed on to the child item list and to the depart
        /// screen.
        /// </summary>
        int mLocationId;
        /// <summary>
        /// Set from the application's current location in OnCreate and used for the title and the
        /// location name.
        /// </summary>
        au.com.pelreza.mobile.taskmanagement.JobLocation mLocation;

        public ArrivedAtLocationFragment()
        {
        }

        #region LifeCycle

        public override void OnCreate(global::Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            mApp = WorkForceApplication.getApplication();
            mLocation = mApp.CurrentLocation;
            // The caller must set Arguments, as JobLocationListFragment does before showing this
            // fragment. If Arguments is null, this line throws.
            mLocationId = Arguments.GetInt(ARG_LOCATION_ID);

            // Lets OnCreateOptionsMenu add the depart action.
            SetHasOptionsMenu(true);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.fragment_arrived_at_location, container, false);

            V = new ViewWrapper(view);

            // 1. Set the Location Name
            var job = mApp.CurrentJob;

            // While hideLocationName is set, the name label, the name and the details icon are all
            // removed. Otherwise the name falls back to the job's customer name, then to an empty
            // string.
            if (hideLocationName) 
            {
                V.tvLocationNameLBL.Visibility = global::Android.Views.ViewStates.Gone;
                V.tvLocationName.Visibility = global::Android.Views.ViewStates.Gone;
                V.ivLocationDetails.Visibility = global::Android.Views.ViewStates.Gone;
            } else
            {
                V.tvLocationName.Text = !string.IsNullOrEmpty(mLocation.name) ? mLocation.name : (job != null && job.MyCustomer != null ? job.MyCustomer.Name : string.Empty);

                V.ivLocationDetails.Click += (sender, e) =>
                {
                    (this.ParentFragment as TabContentFragment).ShowFragment(new LocationDetailsFragment(), true, LocationDetailsFragment.TAG);
                };
            }

            // 2. Show the items nested fragment
            var deliveryItemsFragment = new JobItemListFragment();

            var args = new Bundle();
            // The child lists delivery items for this location only; pickup items are turned off.
            args.PutInt(JobItemListFragment.ARG_LOCATION_ID, mLocationId);
            args.PutBoolean(JobItemListFragment.ARG_DISPLAY_PICKUP_ITEMS, false);
            deliveryItemsFragment.Arguments = args;

            // The child is added under FRAGMENT_TAG_DELIVERY_ITEMS so that ProcessBarcode can find
            // it by that tag.
            this.ChildFragmentManager.BeginTransaction()
                .Add(Resource.Id.fragment_container, deliveryItemsFragment, FRAGMENT_TAG_DELIVERY_ITEMS)
                .Commit();

            return view;
        }

        #endregion

        public override void OnResume()
        {
            base.OnResume();

            // Update Title
            if (mLocation != null && !string.IsNullOrEmpty(mLocation.name))
            {
                Activity.Title = "Arrived @ " + mLocation.name;
            }
            else
            {
                Activity.Title = "Arrived @ Location";
            }

            (this.Activity as MasterActivity).OnKeyMultipleInput += HandleOnKeyMultipleInput;
        }

        /// <summary>
        /// Removes the scan handler added in OnResume. Without this, repeated resume and pause
        /// would stack handlers, and a paused screen would still receive scans.
        /// </summary>
        public override void OnPause()
        {
            base.OnPause();

            (this.Activity as MasterActivity).OnKeyMultipleInput -= HandleOnKeyMultipleInput;
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// The characters of a multiple-key event are treated as one barcode, and the event is
        /// marked handled for the activity.
        /// </summary>
        void HandleOnKeyMultipleInput(object sender, DialogKeyEventArgs e)
        {
            ProcessBarcode(e.Event.Characters);

            e.Handled = true;
        }

        #endregion

        #region SAVE

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            Activity.MenuInflater.Inflate(Resource.Menu.menu_arrived_at_location, menu);

            base.OnCreateOptionsMenu(menu, inflater);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.action_depart_location:


                    // Opens DepartLocationFragment for the same location id through the parent
                    // TabContentFragment. That parent must host this fragment, or the as-cast
                    // yields null and the call throws.
                    var fragment = new DepartLocationFragment();

                    var args = new Bundle();
                    args.PutInt(DepartLocationFragment.ARG_LOCATION_ID, this.mLocationId);
                    fragment.Arguments = args;

                    (this.ParentFragment as TabContentFragment).ShowFragment(fragment, false, DepartLocationFragment.TAG);

                    return true;
            }

            return base.OnOptionsItemSelected(item);
        }

        #endregion

        #region Custom Methods

        /// <summary>
        /// Matches a scanned barcode against the child delivery list and marks the matched item
        /// fully delivered by setting its actual quantity to its planned quantity. The change is
        /// saved through JobItemsManager before the row is refreshed. If FindNextItem then returns
        /// null, a dialog tells the user the location is complete. An unmatched barcode shows the
        /// barcode in a No Match dialog. Nothing happens if the child list has not been added.
        /// </summary>
        private void ProcessBarcode(string barcode)
        {
            var testBarcode = WorkForce.Configuration.Settings.TestBarcode;

            var deliveryItemsFragment = this.ChildFragmentManager.FindFragmentByTag(FRAGMENT_TAG_DELIVERY_ITEMS);
            if (deliveryItemsFragment != null)
            {
                var jobItemListFragment = (JobItemListFragment)deliveryItemsFragment;
                var item = jobItemListFragment.FindItemWithBarcode(barcode);

                if (item != null)
                {
                    // For example, planned 4 becomes actual 4, which the item adapter then shows
                    // as checked.
                    item.ActualQuantity = item.PlannedQuantity;

                    WorkForce.BusinessLayer.Managers.JobItemsManager.Update(item);

                    jobItemListFragment.RefreshItem(item);

                    var nextItem = jobItemListFragment.FindNextItem();

                    // Task Completed?
                    if (nextItem == null)
                    {
                        // This lambda runs as a task, so the completion dialog is built back on
                        // the UI thread through RunOnUiThread.
                        Task.Factory.StartNew(() =>
                        {
                            Activity.RunOnUiThread(() =>
                            {
                                new AlertDialog.Builder(Activity, AlertDialog.ThemeDeviceDefaultDark)
                                    .SetTitle("Location Completed")
                                    .SetMessage("You have completed the delivery.")
                                    .SetPositiveButton(global::Android.Resource.String.Ok, (sender2, e2) =>
                                    {
                                    })
                                    .Show();
                            });
                        });
                    }
                }
                else
                {
                    new AlertDialog.Builder(Activity, AlertDialog.ThemeDeviceDefaultDark)
                        .SetTitle("No Match")
                        .SetMessage("Could not find a matching item with barcode:\r\n\r\n" + barcode)
                        .SetPositiveButton(global::Android.Resource.String.Ok, (sender2, e2) =>
                        {
                        })
                        .Show();
                }
            }
        }

        #endregion

        #region Helper Classes

        /// <summary>
        /// Each property finds its view on every access instead of caching it, so every read
        /// searches the view passed to the constructor.
        /// </summary>
        private class ViewWrapper
        {
            private global::Android.Views.View View;

            public ViewWrapper(global::Android.Views.View view)
            {
                View = view;
            }

            public global::Android.Widget.TextView tvLocationName
            {
                get
                {
                    return (global::Android.Widget.TextView)View.FindViewById(Resource.Id.location_name);
                }
            }

            public global::Android.Widget.TextView tvLocationNameLBL
            {
                get
                {
                    return (global::Android.Widget.TextView)View.FindViewById(Resource.Id.arrived_at_location_name_lbl);
                }
            }

            public global::Android.Widget.ImageView ivLocationDetails
            {
                get
                {
                    return (global::Android.Widget.ImageView)View.FindViewById(Resource.Id.location_details);
                }
            }
        }

        #endregion

    }
}
