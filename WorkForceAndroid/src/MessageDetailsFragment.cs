/*
 * Shows one message read-only. OnCreate takes the message id from the fragment arguments and loads
 * the message through MessageManager. OnCreateView then copies the subject, body and created date
 * into the layout's text views. OnResume asks an enclosing TabContentFragment to show the up arrow
 * and sets the activity title.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidHUD;

using au.com.pelreza.mobile.messagemanagement;
using WorkForce.BusinessLayer.Managers;

namespace WorkForce.Android
{
	public class MessageDetailsFragment : Fragment
	{
		public static readonly string TAG = "MessageDetailsFragment";

		public static readonly string ARG_MESSAGE_ID = "MessageId";

		/// <summary>
		/// Finds each text view again on every property read rather than caching it, so it depends
		/// on the view passed in from OnCreateView.
		/// </summary>
		private class ViewWrapper
		{
			View View;

			public ViewWrapper (View view)
			{
				View = view;
			}

			public TextView tvSubject { get { return (TextView)View.FindViewById (Resource.Id.tvSubject); } }

			public TextView tvMessage { get { return (TextView)View.FindViewById (Resource.Id.tvMessage); } }

			public TextView tvCreatedDate { get { return (TextView)View.FindViewById (Resource.Id.tvCreatedDate); } }
		}

		WorkForceApplication mApp;

		ViewWrapper V;

		au.com.pelreza.mobile.messagemanagement.Message mMessage;

		int mMessageId;

		public override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);

			mApp = WorkForceApplication.getApplication ();

			if (Arguments != null)
			{
				mMessageId = Arguments.GetInt (ARG_MESSAGE_ID);
			}

			// Without arguments the id stays 0 and is still passed to GetMessage, and a null
			// result leaves the views with their layout text.
			mMessage = MessageManager.GetMessage (mMessageId);

			HasOptionsMenu = true;
		}

		public override View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			View view = inflater.Inflate (Resource.Layout.message_details, container, false);

			V = new ViewWrapper (view);

			if (mMessage != null)
			{
				V.tvSubject.Text = mMessage.Subject;
				V.tvMessage.Text = mMessage.MessageBody;
				V.tvCreatedDate.Text = mMessage.CreatedStr;
			}

			return view;
		}

		public override bool OnOptionsItemSelected (IMenuItem item)
		{
			return base.OnOptionsItemSelected (item);
		}

		public override void OnResume ()
		{
			base.OnResume ();

			if (ParentFragment != null)
			{
				var parent = ParentFragment as WorkForce.Android.UI.TabContentFragment;
				parent.ShowHomeAsUp = true;
			}

			Activity.Title = "Message Details";
		}
	}
}
