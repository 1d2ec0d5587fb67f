/*
 * Binds a list of job items to ListView rows and raises events when a row or its details icon is
 * tapped. GetView inflates a row only when no recycled view is supplied, and it attaches both
 * click handlers once at that point. On every call it then rebinds the row's Tag, Id, description
 * text and checkbox to the item at that position. Because the handlers read the item back from Tag
 * when tapped, a recycled row always reports the item it currently shows.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using WorkForce.Android.UI.Events;
using WorkForce.Configuration;

namespace WorkForce.Android.UI.Adapters
{
    public class JobItemListItemAdapter : ArrayAdapter<au.com.pelreza.mobile.taskmanagement.JobItem>
    {
        #region Public Events

        /// <summary>
        /// Raised for a tap on the row itself, with the row's current job item and the row view.
        /// </summary>
        public event EventHandler<JobItemItemClickEventArgs> ItemClick;
        public event EventHandler<JobItemItemClickEventArgs> ItemDetailsClick;

        #endregion

        #region ArrayAdapter Implementation

        private int mItemLayout;
        private List<au.com.pelreza.mobile.taskmanagement.JobItem> mItems;

        public JobItemListItemAdapter(Context context, int itemLayoutId, List<au.com.pelreza.mobile.taskmanagement.JobItem> objects)
            : base(context, itemLayoutId, objects)
        {
            this.mItemLayout = itemLayoutId;
            this.mItems = objects;
        }

        public List<au.com.pelreza.mobile.taskmanagement.JobItem> Items
        {
            get
            {
                return mItems;
            }
        }

        /// <summary>
        /// Uses the job item's own id as the row id, or 0 when there is no item at that position.
        /// </summary>
        public override long GetItemId(int position)
        {
            var item = GetItem(position);
            if (item != null)
            {
                return item.JobItemId;
            }
            return 0;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = GetItem(position);

            if (convertView == null)
            {
                var inflater = ((Activity) Context).LayoutInflater;
                convertView = inflater.Inflate(mItemLayout, parent, false);
                convertView.Clickable = true;
                // This handler is attached only when the row is first inflated. It takes the item
                // from Tag at click time instead of capturing it, because this view is reused for
                // other positions.
                convertView.Click += (sender, e) =>
                    {
                        if (ItemClick != null && convertView.Tag != null)
                        {
                            var jobItem = ((JavaObject<au.com.pelreza.mobile.taskmanagement.JobItem>) convertView.Tag).Value;

                            ItemClick(sender, new JobItemItemClickEventArgs(jobItem, convertView));
                        }
                    };

                var imgDetails = (ImageView) convertView.FindViewById(Resource.Id.item_details);
                imgDetails.Click += (sender, e) =>
                    {
                        if (ItemDetailsClick != null && convertView.Tag != null)
                        {
                            var jobItem = ((JavaObject<au.com.pelreza.mobile.taskmanagement.JobItem>) convertView.Tag).Value;

                            ItemDetailsClick(sender, new JobItemItemClickEventArgs(jobItem, convertView));
                        }
                    };
                // With item details turned off in settings, the icon is removed from the layout,
                // but its click handler stays attached.
                if (!Settings.ShowItemDetails)
                {
                    imgDetails.Visibility = ViewStates.Gone;
                }
            }

            convertView.Id = item.JobItemId;
            // Tag is rewritten on every bind, so both click handlers see the item the row now
            // shows.
            convertView.Tag = new JavaObject<au.com.pelreza.mobile.taskmanagement.JobItem>(item);

            var tv = (TextView) convertView.FindViewById(Resource.Id.job_item_description);
            
            // For example, description "Pallet" with JOB_CODE "A12" shows "Pallet  (A12)". A
            // missing or blank code shows only the description.
            var attrib = item.GetAttribute("JOB_CODE");
            if (attrib != null && !string.IsNullOrWhiteSpace(attrib.Value)) tv.Text = item.Description + "  (" + attrib.Value + ")";
            else tv.Text = item.Description;

            var checkBox = (CheckBox) convertView.FindViewById(Resource.Id.job_item_checkbox);
            // The box is checked only when a positive planned quantity is fully met. Planned 5
            // with actual 5 is checked, while planned 0 with actual 0 stays unchecked.
            checkBox.Checked = item.PlannedQuantity > 0 && item.ActualQuantity == item.PlannedQuantity;

            return convertView;
        }

        #endregion
    }
}
