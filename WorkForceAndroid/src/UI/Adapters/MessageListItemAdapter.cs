using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using au.com.pelreza.mobile.messagemanagement;
using WorkForce.Android.UI.Events;

namespace WorkForce.Android.UI.Adapters
{
	/// <summary>
	/// Adapter for populating the Message list view
	/// </summary>
	public class MessageListItemAdapter : ArrayAdapter<Message>
	{
		/// <summary>
		/// Layout resource inflated for each row.
		/// </summary>
		private int mItemLayout;
		private Context mContext;

		public MessageListItemAdapter (Context context, int itemLayoutId, List<Message> objects)
			: base(context, itemLayoutId, objects)
		{
			mContext = context;
			mItemLayout = itemLayoutId;
		}

		/// <summary>
		/// Fires when the message cell is selected - allows delegation of the message selection
		/// </summary>
		public event EventHandler<MessageItemClickEventArgs> ItemClick;

		/// <summary>
		/// Fires when the details arrow cell is selected - allows delegation of the Message details view
		/// </summary>
		public event EventHandler<MessageItemClickEventArgs> ItemDetailsClick;

		/// <summary>
		/// Row ids are message ids; a null item maps to 0.
		/// </summary>
		public override long GetItemId (int position)
		{
			var item = GetItem (position);

			return (item != null) ? item.MessageId : 0;
		}

		public override View GetView (int position, View convertView, ViewGroup parent)
		{
			// get the data item for this positions
			var item = GetItem (position);

			// Click handlers are attached only when a row view is first inflated. A recycled view
			// keeps them, and they read the current message from Tag rather than from a captured
			// item.
			if (convertView == null) {
				// create a new view by inflating the message item layout
				LayoutInflater vi = ((Activity)this.Context).LayoutInflater;
				convertView = vi.Inflate (mItemLayout, parent, false);
				convertView.Clickable = true;

				convertView.Click += (object sender, EventArgs e) => {
					
					if(ItemClick != null && convertView.Tag != null)
					{
						// Tag is set on every GetView call below, so a tap always resolves to the
						// message currently bound to this row.
						var message = (convertView.Tag as JavaObject<Message>).Value;
						ItemClick(sender, new MessageItemClickEventArgs(message, convertView));
					}
				};

				// the message details (>) image view
				var detailsImageView = convertView.FindViewById<ImageView>(Resource.Id.details_image);
				detailsImageView.Click += (object sender, EventArgs e) => 
				{
					if(ItemDetailsClick != null && convertView.Tag != null)
					{
						var message = (convertView.Tag as JavaObject<Message>).Value;
						ItemDetailsClick(sender, new MessageItemClickEventArgs(message, convertView));
					}
				};
			}

			// Sets the view's Android id to the message id on every bind.
			convertView.Id = item.MessageId;
			convertView.Tag = new JavaObject<Message> (item);

			// set the main icon image to show message read status
			var iconImageView = convertView.FindViewById<ImageView>(Resource.Id.message_icon_image);
			iconImageView.SetImageDrawable (mContext.Resources.GetDrawable(selectStatusIcon(item)));

			// the message subject text view
			var subjectText = convertView.FindViewById<TextView>(Resource.Id.message_subject_text);
			subjectText.Text = item.Subject;

			// the message created text view
			var sentText = convertView.FindViewById<TextView>(Resource.Id.message_created_text);
			sentText.Text = item.CreatedStr;

			return convertView;
		}

		/// <summary>
		/// An open envelope for a message responded to, a closed one otherwise.
		/// </summary>
		private int selectStatusIcon(Message message)
		{
			if (message.RespondedTo) {
				return Resource.Drawable.icon_envelopeopen;
			} else
				return Resource.Drawable.email;
		}
	}
}
