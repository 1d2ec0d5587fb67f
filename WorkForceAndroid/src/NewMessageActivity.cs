/*
 * Shows a message in a dialog-styled activity. GetShowNewMessageIntent packs the title and message
 * into extras, and OnCreate copies them into a NewMessageDialog that fills the activity's content.
 * Dismissing the dialog clears notifications and opens the messages tab.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using WorkForce.Android.UI;

namespace WorkForce.Android
{
	[Activity(Theme = "@android:style/Theme.Dialog")]
	public class NewMessageActivity : Activity
	{
		static readonly string ARG_TITLE = "Title";
		static readonly string ARG_MESSAGE = "Message";

		public static Intent GetShowNewMessageIntent(
			Context context, string title, string message)
		{
			var extras = new Bundle();
			extras.PutString(ARG_TITLE, title);
			extras.PutString(ARG_MESSAGE, message);

			var intent = new Intent(context, typeof(NewMessageActivity));
			// NewTask allows starting this from a non-activity context; ClearWhenTaskReset removes
			// this activity when its task is reset.
			intent.SetFlags(
				ActivityFlags.ClearWhenTaskReset
				| ActivityFlags.NewTask);
			intent.PutExtras(extras);
			return intent;
		}

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			Title = "New Message";

			var dialog = new NewMessageDialog();
			if (Intent != null)
			{
				dialog.Title = Intent.GetStringExtra(ARG_TITLE);
				dialog.Message = Intent.GetStringExtra(ARG_MESSAGE);
			}
			dialog.Dismissed += (object sender, EventArgs e) => {
				NotificationHelper.RemoveAllNotifications(this);
				this.StartActivity(MasterActivity.GetShowTabIntent(
									this, MasterActivity.Tabs.Messages));
				// Finish ends this host activity after handing off to the messages tab.
				Finish ();};
			FragmentManager.BeginTransaction().Replace(
					global::Android.Resource.Id.Content, dialog).Commit();
		}
	}
}
