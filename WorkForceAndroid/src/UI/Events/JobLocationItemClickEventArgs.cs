using System;
using Android.Runtime;
using Android.Views;

namespace WorkForce.Android.UI.Events
{
    /// <summary>
    /// Carries the clicked stop together with its row view.
    /// </summary>
    public class JobLocationItemClickEventArgs : EventArgs
    {
        public JobLocationItemClickEventArgs(au.com.pelreza.mobile.taskmanagement.JobLocation location, View view)
        {
            Location = location;
            LocationCellView = view;
        }

        public au.com.pelreza.mobile.taskmanagement.JobLocation Location { get; set; }

        /// <summary>
        /// The view that is clicked so we can have context when placing a popup anchor under.
        /// </summary>
        /// <value>The location cell view.</value>
        public View LocationCellView { get; set; }
    }
}
