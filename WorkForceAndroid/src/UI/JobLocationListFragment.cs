/*
 * Lists the current job's locations and decides what happens when one is tapped. In read-only mode
 * a tap opens the location details; otherwise it shows a popup menu of actions anchored to the
 * tapped row. The job comes from the application's current job, and the adapter is rebuilt on each
 * resume, which also clears the application's current location. Every action that opens another
 * screen first stores the chosen location as the current location, because
 * ArrivedAtLocationFragment reads it from there in OnCreate.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using WorkForce.Android.UI.Adapters;
using WorkForce.BusinessLayer;
using WorkForce.BusinessLayer.Managers;
using WorkForce.Android.UI.Events;

namespace WorkForce.Android.UI
{
    public class JobLocationListFragment : ListFragment
    {
        public static readonly string TAG = "JobLocationListFragment";
        public static readonly string ARG_JOB_ID = "JobId";
        public static readonly string ARG_READ_ONLY = "ReadOnly";

        #region Fragment Implementation

        WorkForceApplication mApp;
        int mJobId;
        /// <summary>
        /// The application's current job at creation time; it stays null when no job id argument
        /// was given.
        /// </summary>
        au.com.pelreza.mobile.taskmanagement.Job mJob;
        /// <summary>
        /// In read-only mode a row tap opens the details screen instead of the popup menu. The flag
        /// defaults to false when the argument is absent.
        /// </summary>
        bool mReadOnly;

        public JobLocationListFragment()
        {
        }

        #region LifeCycle

        public override void OnAttach(Activity activity)
        {
            base.OnAttach(activity);
        }

        public override void OnCreate(global::Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            mApp = WorkForceApplication.getApplication();

            if (Arguments.ContainsKey(ARG_JOB_ID))
            {
                mJobId = Arguments.GetInt(ARG_JOB_ID);
                // The job is taken from the application, not looked up by mJobId, so CurrentJob
                // must already be set when this fragment is created.
                mJob = mApp.CurrentJob;
            }

            mReadOnly = Arguments.ContainsKey(ARG_READ_ONLY) ? Arguments.GetBoolean(ARG_READ_ONLY) : false;
        }

        public override void OnViewCreated(global::Android.Views.View view, global::Android.OS.Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            this.SetEmptyText("There are no locations");

            // Single choice mode lets only one row be marked as chosen at a time.
            ListView.ChoiceMode = ChoiceMode.Single;
            ListView.SetSelector(Resource.Drawable.list_item_state);
        }

        public override void OnResume()
        {
            base.OnResume();

            // The adapter is rebuilt on every resume, so returning from another screen rebinds the
            // rows from the job's location list.
            InitListAdapter();

            Activity.Title = "Job# " + (mJob != null ? mJob.Identifier : "<Unknown>");

            // Because the current location is cleared here, each action below must set it again
            // before opening a screen that depends on it.
            mApp.CurrentLocation = null;
        }

        public override void OnDetach()
        {
            base.OnDetach();
        }

        #endregion

        #region List Adapter

        private void InitListAdapter()
        {
            // Without a job an empty list is used, so the adapter shows only its header, "0
            // Delivery Location(s)".
            var locations = mJob != null ? mJob.Locations : new List<au.com.pelreza.mobile.taskmanagement.JobLocation>();
            var adapter = new JobLocationListItemAdapter(Activity, Resource.Layout.listitem_job_location, locations);

            // Both handlers are attached to each new adapter, and assigning ListAdapter replaces
            // the previous adapter along with its handlers.
            adapter.ItemClick += (sender, e) =>
                {
                    if (mReadOnly)
                    {
                        ShowLocationDetails(e.Location);
                    }
                    else
                    {
                        ShowPopupMenu(e.Location, e.LocationCellView);
                    }
                };

            adapter.ItemDetailsClick += (sender, e) => ShowLocationDetails(e.Location);

            this.ListAdapter = adapter;
        }

        #endregion

        #endregion
        #region Custom Methods

        /// <summary>
        /// Opens LocationDetailsFragment for a location, passing its id in the arguments and
        /// setting it as the current location. The host is the parent TabContentFragment, or the
        /// grandparent when the parent is some other fragment.
        /// </summary>
        private void ShowLocationDetails(au.com.pelreza.mobile.taskmanagement.JobLocation location)
        {
            if (location != null)
            {
                mApp.CurrentLocation = location;

                var fragment = new LocationDetailsFragment();

                var args = new Bundle();
                args.PutInt(LocationDetailsFragment.ARG_LOCATION_ID, location.JobLocationId);
                fragment.Arguments = args;

                (this.ParentFragment as TabContentFragment ?? this.ParentFragment.ParentFragment as TabContentFragment).ShowFragment(fragment, true, LocationDetailsFragment.TAG);
            }
        }

        /// <summary>
        /// Builds a dark-themed popup anchored to the tapped row. The actions shown depend on
        /// whether the user is already at the location: if not, Arrive and Unable are shown; if so,
        /// Resume and Unable are shown. Depart is always hidden, and Directions and Cancel keep the
        /// visibility set in the menu resource.
        /// </summary>
        private void ShowPopupMenu(au.com.pelreza.mobile.taskmanagement.JobLocation location, View locationCellView)
        {
            if (location != null)
            {
                // The wrapped context applies the dark popup style to the menu.
                var themedContext = new ContextThemeWrapper(Activity, Resource.Style.PopupMenu_Dark);
                var popup = new PopupMenu(themedContext, locationCellView);
                popup.Inflate(Resource.Menu.menu_location_popup);

                var menu = new PopupMenuWrapper(popup.Menu);

                var isAtLocation = location.IsAtLocation();

                // The trailing space matters: a pickup location named "Dock 4" gives the title
                // "Arrive @ Pickup Dock 4".
                var locationTypeText = location.IsPickup() ? "Pickup " : "Delivery ";
                if (!isAtLocation)
                {
                    menu.action_arrive_location.SetVisible(true);
                    menu.action_depart_location.SetVisible(false);
                    menu.action_resume_location.SetVisible(false);
                    menu.action_unable_location.SetVisible(true);

                    menu.action_arrive_location.SetTitle("Arrive @ " + locationTypeText + location.name);
                }
                else
                {
                    menu.action_arrive_location.SetVisible(false);
                    menu.action_depart_location.SetVisible(false);
                    menu.action_resume_location.SetVisible(true);
                    menu.action_unable_location.SetVisible(true);

                    menu.action_resume_location.SetTitle("Resume @ " + locationTypeText + location.name);
                }

                // The handler captures location, so each popup acts on the row it was opened from.
                popup.MenuItemClick += (sender2, e2) =>
                    {
                        switch (e2.Item.ItemId)
                        {
                            // Arrive
                            case Resource.Id.action_arrive_location:
                                mApp.CurrentLocation = location;
                                // The location is set first, so it is the current location both
                                // when ArriveAtCurrentDelivery runs and when the new fragment's
                                // OnCreate reads it.
                                mApp.ArriveAtCurrentDelivery();

                                var fragment = new ArrivedAtLocationFragment();

                                var args = new Bundle();
                                args.PutInt(ArrivedAtLocationFragment.ARG_LOCATION_ID, location.JobLocationId);
                                fragment.Arguments = args;

                                (this.ParentFragment as TabContentFragment).ShowFragment(fragment, true, ArrivedAtLocationFragment.TAG);
                                break;

                            // Resume (shouldn't need to call any BL)
                            case Resource.Id.action_resume_location:
                                // Resuming only reopens the arrived screen for this location; no
                                // arrival is recorded again.
                                mApp.CurrentLocation = location;

                                var fragment2 = new ArrivedAtLocationFragment();

                                var args2 = new Bundle();
                                args2.PutInt(ArrivedAtLocationFragment.ARG_LOCATION_ID, location.JobLocationId);
                                fragment2.Arguments = args2;

                                (this.ParentFragment as TabContentFragment).ShowFragment(fragment2, true, ArrivedAtLocationFragment.TAG);
                                break;

                            // Show Google Maps
                            case Resource.Id.action_show_directions:
                                var baseUri = "http://maps.google.com/maps?daddr=";

                                mApp.CurrentLocation = location;

                                mApp = WorkForceApplication.getApplication();

                                string addr = null;
                                // Coordinates are preferred. If either one is missing, the address
                                // is used instead, URL-encoded with spaces as '+'. For example "1
                                // Main St" in suburb "Town" with postcode "3000" becomes
                                // "1+Main+St+Town+3000".
                                if (location.latitude == null || location.longitude == null)
                                {
                                    if (location.address2 != null && location.address2.Length > 0)
                                    {
                                        addr = location.address1 + " " + location.address2 + " " + location.suburb + " " + location.postcode;
                                    } else
                                    {
                                        addr = location.address1 + " " + location.suburb + " " + location.postcode;
                                    }

                                    addr = System.Net.WebUtility.UrlEncode(addr);
                                } else
                                {
                                    // With both coordinates present, for example latitude 1.5 and
                                    // longitude 2.5, the destination is "1.5,2.5" and is not
                                    // encoded.
                                    addr = location.latitude + "," + location.longitude;
                                }

                                var uri = baseUri + addr;

                                // A view intent for the URL hands the directions to whichever app
                                // handles it.
                                var intent = new Intent(Intent.ActionView, global::Android.Net.Uri.Parse(uri));
                                StartActivity(intent);

                                break;

                            // Unable to...
                            case Resource.Id.action_unable_location:

                                // Once any item at the location has been actioned, the user cannot
                                // mark the location as unable. A dialog explains why and nothing
                                // else changes.
                                var hasSomeActionedItems = location.HasActionedSomeItems();
                                if (hasSomeActionedItems)
                                {
                                    var message = String.Empty;

                                    if (location.IsDelivery())
                                    {
                                        message = "You cannot unable to deliver as you have delivered items.";
                                    }
                                    else
                                    {
                                        message = "You cannot unable to pickup as you have picked up items.";
                                    }

                                    // Show a dialog to inform the user that they cannot do this.
                                    var cannotUnableDlg = new AlertDialog.Builder(Activity, AlertDialog.ThemeDeviceDefaultDark);
                                    cannotUnableDlg.SetMessage(message);
                                    cannotUnableDlg.SetNeutralButton(global::Android.Resource.String.Ok, (a, b) =>
                                        {
                                            // Do nothing
                                        });
                                    cannotUnableDlg.Show();
                                }
                                else
                                {
                                    // Only delivery locations lead to UnableToDeliverFragment; for
                                    // a pickup location with no actioned items, this branch does
                                    // nothing.
                                    if (location.IsDelivery())
                                    {
                                        mApp.CurrentLocation = location;
                                        (this.ParentFragment as TabContentFragment).ShowFragment(new UnableToDeliverFragment(), true, UnableToDeliverFragment.TAG);
                                    }
                                }
                                break;
                        }
                    };

                popup.Show();
            }

        }

        #endregion

        #region Helper Classes

        /// <summary>
        /// Wrap the built-in Menu end API 11 popup menu to provide nice fluid namings and type safety
        /// to the rest of the application.
        /// </summary>
        class PopupMenuWrapper
        {
            /// <summary>
            /// Each property looks up its item by id on every access, and FindItem returns null
            /// when the menu resource has no item with that id.
            /// </summary>
            private IMenu mMenu;

            public PopupMenuWrapper(IMenu menu)
            {
                this.mMenu = menu;
            }

            public IMenuItem action_arrive_location
            {
                get
                {
                    return mMenu.FindItem(Resource.Id.action_arrive_location);
                }
            }

            public IMenuItem action_resume_location
            {
                get
                {
                    return mMenu.FindItem(Resource.Id.action_resume_location);
                }
            }

            public IMenuItem action_depart_location
            {
                get
                {
                    return mMenu.FindItem(Resource.Id.action_depart_location);
                }
            }

            public IMenuItem action_show_directions
            {
                get
                {
                    return mMenu.FindItem(Resource.Id.action_show_directions);
                }
            }

            public IMenuItem action_unable_location
            {
                get
                {
                    return mMenu.FindItem(Resource.Id.action_unable_location);
                }
            }

            public IMenuItem action_cancel
            {
                get
                {
                    return mMenu.FindItem(Resource.Id.action_cancel);
                }
            }
        }

        #endregion
    }
}
