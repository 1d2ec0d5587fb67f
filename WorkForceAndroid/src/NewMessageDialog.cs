/*
 * Shows a message title and text either as a popup (ShowDialog) or embedded as content by a host
 * activity. Title and Message must be set before OnCreateView copies them into the inflated
 * layout.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using WorkForce.Android.UI;

namespace WorkForce.Android
{
	public class NewMessageDialog : DialogFragment
	{
		public string Title { get; set; }
		public string Message { get; set; }

		static readonly string TAG = "NewMessageDialog";

		public static void ShowDialog(Activity parent, string title, string message)
		{
			var transaction = parent.FragmentManager.BeginTransaction();
			// Any fragment already registered under TAG is removed first, so only one instance is
			// shown.
			var prev = parent.FragmentManager.FindFragmentByTag(TAG);
			if (prev != null)
				transaction.Remove(prev);
			transaction.AddToBackStack(null);
			transaction.Commit();

			NewMessageDialog dialog = new NewMessageDialog();
			dialog.Title = title;
			dialog.Message = message;
			dialog.Show(parent.FragmentManager, TAG);
		}

		public static NewMessageDialog findDialog(Activity parent)
		{
			FragmentManager fm = parent.FragmentManager;
			return (NewMessageDialog)fm.FindFragmentByTag(TAG);
		}

		public override Dialog OnCreateDialog (Bundle savedInstanceState)
		{
			return base.OnCreateDialog (savedInstanceState);
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			var view = inflater.Inflate(
				Resource.Layout.NewMessageDialog, container, false);

			// Dialog is null when the fragment is embedded rather than shown as a popup, so the
			// title is only set on a real dialog.
			if (Dialog != null)
				Dialog.SetTitle("New Message");

			if (Activity != null)
			{
				var dismissButton = view.FindViewById<Button>(Resource.Id.btnSubmit);
				// A popup closes itself, while an embedded fragment cannot, so it raises Dismissed
				// for the host to act on.
				dismissButton.Click += (sender, e) => {
					if (Dialog != null)
						Dismiss();
					else if (Dismissed != null)
						Dismissed(this, new EventArgs());
				};
				var tvMessageTitle = view.FindViewById<TextView>(Resource.Id.tvMessageTitle);
				tvMessageTitle.Text = Title;
				var tvMessage = view.FindViewById<TextView>(Resource.Id.tvMessage);
				tvMessage.Text = Message;
			}
			return view;
		}

		public event EventHandler Dismissed;
	}
}
