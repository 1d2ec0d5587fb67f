/*
 * Carries the job item of a tapped row together with that row's view; the item adapter raises it
 * for row taps and details-icon taps.
 */
using System;
using Android.Runtime;
using Android.Views;

namespace WorkForce.Android.UI.Events
{
    public class JobItemItemClickEventArgs : EventArgs
    {
        public JobItemItemClickEventArgs(au.com.pelreza.mobile.taskmanagement.JobItem item, View view)
        {
            Item = item;
            ItemCellView = view;
        }

        public au.com.pelreza.mobile.taskmanagement.JobItem Item { get; set; }

        public View ItemCellView { get; set; }
    }
}
