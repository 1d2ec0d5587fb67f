/*
 * Records that the current delivery could not be made, with a reason picked from a code table and
 * optional comments. OnCreate takes the current location from the application object and turns on
 * the options menu. OnCreateView fills the reason spinner from the unable-to-deliver code table
 * and wires up the spinner and the comment box. OnResume titles the screen with the location name.
 * The Done item checks that a reason is chosen, then hands the code and comments to the
 * application and returns the parent tab to its root.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using Android.App;
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Android.Content;

using au.com.pelreza.mobile.taskmanagement;
using au.com.pelreza.mobile.codetablemanagement;

using Mivoza.Runtime.Logging;

using WorkForce.Core;
using WorkForce.BusinessLayer;
using WorkForce.Configuration;
using WorkForce.BusinessLayer.Managers;
using WorkForce.Android.UI;

namespace WorkForce.Android
{
    public class UnableToDeliverFragment : Fragment
    {
        public static readonly string TAG = "UnableToDeliverFragment";
        public static readonly string ARG_LOCATION_ID = "LocationId";

        /// <summary>
        /// View lookup wrapper; set in OnCreateView, so the menu handler relies on the view having
        /// been created.
        /// </summary>
        private ViewWrapper V;

        /// <summary>
        /// Current location, captured once in OnCreate; the title reads from it on every resume.
        /// </summary>
        private JobLocation mLocation;
        private WorkForceApplication mApp;

        /// <summary>
        /// Wraps a code-table entry for the spinner; ToString gives the code's Value, or an empty
        /// string when Code is null.
        /// </summary>
        private class ReasonCode
        {
            public Code Code { get; set; }

            public override string ToString ()
            {
                if (Code != null)
                {
                    return Code.Value;
                }
                return string.Empty;
            }
        }

        public UnableToDeliverFragment ()
        {

        }

        public override void OnCreate (Bundle savedInstanceState)
        {
            base.OnCreate (savedInstanceState);
            mApp = WorkForceApplication.getApplication ();
            mLocation = mApp.CurrentLocation;
            SetHasOptionsMenu (true);
        }

        public override View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate (Resource.Layout.UnableToDeliver, container, false);
            V = new ViewWrapper (view);

            // Cleared first so no value shows until the spinner reports a selection.
            V.spinnerValue.Text = string.Empty;

            // Starts empty so a missing code table still gives an empty spinner rather than a null
            // list; each code is wrapped in JavaObject before it goes into the ArrayAdapter.
            var reasonArray = new List<JavaObject<ReasonCode>>(0);
            var codetable = CodeTableManager.GetCodes (CodeTableManager.UNABLE_TO_DELIVER_TASK_CODE_TABLE_NAME);
            if(codetable != null)
            {
                reasonArray = new List<JavaObject<ReasonCode>>(codetable.Count());
                foreach(var code in codetable)
                {
                    reasonArray.Add(new JavaObject<ReasonCode>(new ReasonCode(){ Code = code }));
                }
            }
            else
            {
                Log.LogWarn("No Codes available for Unable to Deliver");
            }
            var adapter = new ArrayAdapter<JavaObject<ReasonCode>>(Activity, global::Android.Resource.Layout.SimpleSpinnerItem, reasonArray);
            adapter.SetDropDownViewResource(global::Android.Resource.Layout.SimpleSpinnerDropDownItem);
            V.spinnerReasons.Adapter = adapter;
            // Copies the selected code's Value into the text view, and clears the text view when
            // the selected item is not a wrapped reason.
            V.spinnerReasons.ItemSelected += (object sender, AdapterView.ItemSelectedEventArgs e) =>
                {
                    var item = V.spinnerReasons.SelectedItem as JavaObject<ReasonCode>;
                    if(item != null)
                    {
                        var val = item.Value.Code.Value;
                        V.spinnerValue.Text = val;
                    }
                    else
                    {
                        V.spinnerValue.Text = string.Empty;
                    }
                };

            var commentTV = V.editTextComments;
            // Only an Enter key-down is consumed, hiding the soft keyboard instead of adding a
            // line; other keys are left unhandled so typing works normally.
            commentTV.KeyPress += (sender, e) =>
                {
                    if((e.Event.Action == KeyEventActions.Down) && e.KeyCode == Keycode.Enter)
                    {
                        InputMethodManager imm = (InputMethodManager)mApp.GetSystemService (Context.InputMethodService);
                        imm.HideSoftInputFromWindow (commentTV.WindowToken, HideSoftInputFlags.None);
                        e.Handled = true;
                    }
                    else
                    {
                        e.Handled = false;
                    }
                };

            return view;
        }

        /// <summary>
        /// Each property calls FindViewById on every access instead of caching the view, so the
        /// wrapper holds only the inflated root.
        /// </summary>
        private class ViewWrapper
        {
            private View View;

            public ViewWrapper (View view)
            {
                View = view;
            }

            public TextView editTextComments { get{ return (TextView)View.FindViewById (Resource.Id.editTextComments); } }
            public TextView spinnerValue{ get{ return (TextView)View.FindViewById (Resource.Id.spinnerValue); } }
            public Spinner spinnerReasons { get { return (Spinner)View.FindViewById (Resource.Id.spinnerReasons); } }
        }

        public override void OnResume ()
        {
            base.OnResume ();

            // Shows the Up affordance through the parent TabContentFragment when the fragment has
            // a parent.
            if (ParentFragment != null)
            {
                var parent = ParentFragment as TabContentFragment;
                parent.ShowHomeAsUp = true;
            }

            if (mLocation != null && !string.IsNullOrEmpty (mLocation.name))
            {
                Activity.Title = string.Format ("Unable to Deliver @ {0}", mLocation.name);
            }
            else
            {
                Activity.Title = "Unable to Deliver";
            }
        }

        public override void OnCreateOptionsMenu (IMenu menu, MenuInflater inflater)
        {
            Activity.MenuInflater.Inflate(Resource.Menu.UnableToDeliverMenu, menu);
            base.OnCreateOptionsMenu (menu, inflater);
        }

        public override bool OnOptionsItemSelected (IMenuItem item)
        {
            var itemId = item.ItemId;

            if(itemId == Resource.Id.menu_done)
            {
                // Validate
                var valid = (V.spinnerReasons.SelectedItemPosition >= 0);

                if(!valid)
                {
                    // A reason is required
                    var builder = new AlertDialog.Builder(Activity, AlertDialog.ThemeDeviceDefaultDark);
                    builder.SetMessage("Please select a reason.");
                    builder.SetNeutralButton(global::Android.Resource.String.Ok, delegate {});
                    builder.Show();
                    // Returning true marks the item as handled and leaves the screen open so a
                    // reason can be chosen.
                    return true;
                }

                var reason = V.spinnerReasons.SelectedItem as JavaObject<ReasonCode>;
                var comments = V.editTextComments.Text;

                // Hands the selected Code and the raw comment text to the application, then pops
                // the parent tab back to its root screen.
                mApp.UnableToDeliverCurrentDelivery(reason.Value.Code, comments);
                (ParentFragment as TabContentFragment).PopBackToRoot ();

                return true;
            }
            // Menu items other than Done go to the base handler.
            return base.OnOptionsItemSelected (item);
        }
    }
}
