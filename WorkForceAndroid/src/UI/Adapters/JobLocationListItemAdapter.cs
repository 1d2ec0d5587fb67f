/*
 * Feeds a job's locations to a ListView with one extra header row at position 0, which shows how
 * many locations there are. Count, GetItemId, GetView, GetItemViewType and IsEnabled all treat
 * position 0 as the header and map any other position p to list entry p - 1, so these overrides
 * must stay in step. Location rows attach their click handlers once, at inflation, and read the
 * location from the view's Tag at click time.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using WorkForce.Android.UI.Events;

namespace WorkForce.Android.UI.Adapters
{
    public class JobLocationListItemAdapter : ArrayAdapter<au.com.pelreza.mobile.taskmanagement.JobLocation>
    {
        #region Public Structures and Enums

        /// <summary>
        /// Two view types keep the list from passing a recycled header TextView to GetView for a
        /// location row, or a location row to the header.
        /// </summary>
        public enum RowType
        {
            ListItem,
            HeaderItem
        }

        #endregion
        #region Public Events

        public event EventHandler<JobLocationItemClickEventArgs> ItemClick;
        public event EventHandler<JobLocationItemClickEventArgs> ItemDetailsClick;

        #endregion
        #region ArrayAdapter Implementation

        private int mItemLayout;
        private List<au.com.pelreza.mobile.taskmanagement.JobLocation> mLocations;

        public JobLocationListItemAdapter(Context context, int itemLayoutId, List<au.com.pelreza.mobile.taskmanagement.JobLocation> objects)
            : base(context, itemLayoutId, objects)
        {
            this.mItemLayout = itemLayoutId;
            this.mLocations = objects;
        }

        /// <summary>
        /// Shifted by one for the header row, as in GetView; the header's id is 0.
        /// </summary>
        public override long GetItemId(int position)
        {
            var item = position > 0 ? GetItem(position - 1) : null;
            if (item != null)
            {
                return item.JobLocationId;
            }
            return 0;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // Header item
            if (position == 0)
            {
                // The header is built anew on each call and never reuses convertView.
                var tv = new TextView(Context) { };
                tv.SetPadding(10, 10, 10, 10);

                // For example, three locations give "3 Delivery Location(s)".
                tv.Text = mLocations.Count.ToString() + " Delivery Location(s)";

                convertView = tv;
            }
                // Proper list item
            else
            {
                // Position 2 maps to the second location, at index 1.
                var item = GetItem(position - 1);

                if (convertView == null)
                {
                    var inflater = ((Activity)Context).LayoutInflater;
                    convertView = inflater.Inflate(mItemLayout, parent, false);
                    convertView.Clickable = true;
                    // Handlers are attached only at inflation and look up the location through
                    // Tag, which is rebound below on every call, so a recycled row reports the
                    // right location.
                    convertView.Click += (sender, e) =>
                        {
                            if (ItemClick != null && convertView.Tag != null)
                            {
                                var location = ((JavaObject<au.com.pelreza.mobile.taskmanagement.JobLocation>)convertView.Tag).Value;

                                ItemClick(sender, new JobLocationItemClickEventArgs(location, convertView));
                            }
                        };


                    var imgShowDetails = (ImageView)convertView.FindViewById(Resource.Id.location_details);

                    imgShowDetails.Click += (sender, e) =>
                        {
                            if (ItemDetailsClick != null && convertView.Tag != null)
                            {
                                var location = ((JavaObject<au.com.pelreza.mobile.taskmanagement.JobLocation>)convertView.Tag).Value;

                                ItemDetailsClick(sender, new JobLocationItemClickEventArgs(location, convertView));
                            }
                        };
                }

                convertView.Id = item.JobLocationId;
                convertView.Tag = new JavaObject<au.com.pelreza.mobile.taskmanagement.JobLocation>(item);

                var tvLocation = (TextView)convertView.FindViewById(Resource.Id.location_name);

                // Falls back to the suburb when the location has no name.
                tvLocation.Text = String.IsNullOrEmpty(item.name) ? item.suburb : item.name;

            }
            return convertView;
        }

        public override int Count
        {
            get
            {
                // One more than the number of locations, to make room for the header. Three
                // locations give 4 rows, and a null list gives 1.
                return (mLocations != null ? mLocations.Count : 0) + 1;
            }
        }

        public override int GetItemViewType(int position)
        {
            if (position > 0)
            {
                return (int)RowType.ListItem;
            }
            return (int)RowType.HeaderItem;
        }

        public override int ViewTypeCount
        {
            get
            {
                // Two, one for each RowType member.
                return Enum.GetValues(typeof(RowType)).Length;
            }
        }

        public override bool IsEnabled(int position)
        {
            // The header at position 0 cannot be selected or clicked.
            return position > 0;
        }

        #endregion
    }
}
