using System;
using System.Threading;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using au.com.pelreza.mobile.messagemanagement;
using AndroidHUD;
using WorkForce.Android.UI.Adapters;
using WorkForce.Android.UI.Events;
using WorkForce.BusinessLayer.Managers;

namespace WorkForce.Android.UI
{
	/// <summary>
	/// Shows the driver's messages newest first and raises MessageSelected when a row is tapped; the
	/// details arrow pushes a MessageDetailsFragment onto the parent tab.
	/// </summary>
	public class MessageListFragment : ListFragment
	{
		public static readonly string TAG = "MessageListFragment";
		public MessageListFragment ()
		{
		}

		public event EventHandler<MessageItemClickEventArgs> MessageSelected;

		public override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);
			SetHasOptionsMenu (true);
		}

		/// <summary>
		/// Called after OnCreateView allows you to initialize the created view
		/// </summary>
		public override void OnViewCreated (View view, Bundle savedInstanceState)
		{
			base.OnViewCreated (view, savedInstanceState);

			SetEmptyText ("There are no messages");

			ListView.ChoiceMode = ChoiceMode.Single;
			ListView.SetSelector (Resource.Drawable.list_selector);
		}


		private void InitListAdapter ()
		{
			// Rebuilt on every resume, so the list picks up messages fetched by the refresh
			// action.
			var list = new System.Collections.Generic.List<Message> (MessageManager.GetMessages ());
			// Descending by MessageId, so the highest id (assumed newest) is at the top.
			list.Sort ((a, b) => b.MessageId.CompareTo (a.MessageId));
			var adapter = new MessageListItemAdapter (Activity, Resource.Layout.list_item_message, list);
			adapter.ItemClick += delegate(object sender, MessageItemClickEventArgs e) {

				var message = e.Message;
				if (message != null) {

					if (MessageSelected != null)
						MessageSelected (sender, e);
				}
			};

			adapter.ItemDetailsClick += delegate(object sender, MessageItemClickEventArgs e) {

				// get the details fragments
				var message = e.Message;
				if(message != null)
				{
					var fragment = new MessageDetailsFragment();

					// give the bundle the selected message id
					var bundle = new Bundle();
					bundle.PutInt(MessageDetailsFragment.ARG_MESSAGE_ID, message.MessageId);
					fragment.Arguments = bundle;

					// show the message details with back button set to true
					(this.ParentFragment as TabContentFragment).ShowFragment(fragment, true, MessageDetailsFragment.TAG);
				}
			};

			ListAdapter = adapter;
		}


		public override void OnAttach (Activity activity)
		{
			base.OnAttach (activity);
		}

		public override void OnDetach ()
		{
			base.OnDetach ();
		}

		/// <summary>
		/// Called when the fragment is visible to the user and actively running. This is generally
		/// tied to Activity.onResume() of the containing Activity's lifecycle
		/// </summary>
		public override void OnResume ()
		{
			base.OnResume ();

			InitListAdapter ();

			Activity.ActionBar.SetDisplayHomeAsUpEnabled (false);
			Activity.Title = GetString (Resource.String.tab_messages);
		}
			
		public override void OnCreateOptionsMenu (IMenu menu, MenuInflater inflater)
		{
			Activity.MenuInflater.Inflate (Resource.Menu.messages, menu);

			base.OnCreateOptionsMenu (menu, inflater);
		}

		public override bool OnOptionsItemSelected (IMenuItem item)
		{
			switch (item.ItemId) {
			case Resource.Id.action_refresh_messages:
				// The server call runs off the UI thread; every view change inside it goes back
				// through RunOnUiThread. The activity is kept, as Activity is null once this
				// fragment is detached.
				var activity = Activity;
				ThreadPool.QueueUserWorkItem (o => {
					activity.RunOnUiThread (() => {
						// The HUD uses a three-minute timeout, so it still clears if the
						// completion callback never arrives.
						AndHUD.Shared.Show (activity, "Refreshing Messages from Server...", 
							-1, MaskType.Clear, TimeSpan.FromMinutes (3), null, true);
					});

					// With no DriverGUID no request is made and the HUD is not dismissed here;
					// only its timeout clears it.
					if (AuthenticationManager.current.DriverGUID != null) {
						MessageManager.GetDriverMessagesFromServer (AuthenticationManager.current.DriverGUID, () => {
							activity.RunOnUiThread (() => {
								AndHUD.Shared.Dismiss (activity);
								// Calling OnResume again reloads the adapter from MessageManager
								// so the fetched messages appear; a detached fragment reloads
								// when it resumes again.
								if (Activity != null)
									OnResume ();
							});
						});
					}
					return;
				});
				// Returns at once; the refresh finishes in the background.
				return true;
			
			default:
				return base.OnOptionsItemSelected (item);
			}
		}
		
	}
}
