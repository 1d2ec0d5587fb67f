/*
 * Carries the tapped Message and the row View that raised the click, so handlers of the adapter's
 * click events get both without a lookup.
 */
using System;
using Android.Views;
using au.com.pelreza.mobile.messagemanagement;

namespace WorkForce.Android.UI.Events
{
	/// <summary>
	/// Message item click event arguments.
	/// </summary>
	public class MessageItemClickEventArgs : EventArgs
	{
		public Message Message {
			get;
			set;
		}

		public View MessageCellView {
			get;
			set;
		}

		public MessageItemClickEventArgs (Message message, View view)
		{
			this.Message = message;
			this.MessageCellView = view;
		}
	}
}
