/*
 * Hosts the app's four action bar tabs, each as a TabContentFragment added to
 * master_content_fragment under a fixed tag. Each tab's TabSelected handler uses mCurrentTabTag to
 * find and hide the previous tab's fragment, shows or lazily creates its own, and then records its
 * tag. The tag is saved with the instance state, so after recreation the restored fragment can be
 * hidden again. ARG_SHOW_TAB on a starting or new intent picks the tab to select. The Home item
 * and the Back key pop the current tab's inner stack, and OnResume sends an unauthenticated user
 * to the login screen.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using WorkForce.BusinessLayer.Managers;
using Mivoza.Runtime.Logging;
using WorkForce.Android.UI.Events;

namespace WorkForce.Android.UI
{
	/// <summary>
	/// SingleTask makes a later start of this activity arrive in OnNewIntent instead of creating a
	/// second instance. The listed configuration changes, including rotation, do not recreate the
	/// activity.
	/// </summary>
	[Activity (Label = "WorkForce", LaunchMode = global::Android.Content.PM.LaunchMode.SingleTask, ScreenOrientation = global::Android.Content.PM.ScreenOrientation.Landscape
		, ConfigurationChanges = global::Android.Content.PM.ConfigChanges.KeyboardHidden | global::Android.Content.PM.ConfigChanges.Orientation | global::Android.Content.PM.ConfigChanges.ScreenSize)]			
	public class MasterActivity : Activity
	{
		public static readonly string TAG = "MasterActivity";
		/// <summary>
		/// Extra key whose int value is a Tabs member.
		/// </summary>
		public static readonly string ARG_SHOW_TAB = "ShowTab";
		
		/// <summary>
		/// Bundle key for mCurrentTabTag.
		/// </summary>
		private const string STATE_KEY_CURRENT_TAB = "CurrentTab";

		/// <summary>
		/// Tag of the tab fragment now shown: "JobsTab", "MessagesTab", "MapTab" or "SettingsTab".
		/// It is null until a tab is selected or a saved value is restored, and menu and key
		/// handling treat null as "no tab".
		/// </summary>
		private string mCurrentTabTag;
		private WorkForceApplication mApp;
		
		// ~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~
		public enum Tabs
		{
			Jobs,
			Messages,
			Map,
			Settings
		}
		
		// ~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~
		public static Intent GetShowTabIntent (Context context, Tabs tabToShow)
		{
			Bundle args = new Bundle ();
			args.PutInt (ARG_SHOW_TAB, (int)tabToShow);

			Intent intent = new Intent (context, typeof (MasterActivity));   
			// NewTask allows the intent to be started from a context that is not an Activity.
			intent.SetFlags (ActivityFlags.NewTask);
			intent.PutExtras (args);
			return intent;
		}
		
		// ~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~ 
		public event EventHandler<global::Android.Content.DialogKeyEventArgs> OnKeyMultipleInput;

		// ~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~
		protected override void OnSaveInstanceState (Bundle outState)
		{
			// Saving the tag lets a recreated activity know which fragment, restored by the
			// FragmentManager under that tag, must be hidden when a tab is next selected. Without
			// it, two tab fragments could end up visible.
			outState.PutString (STATE_KEY_CURRENT_TAB, mCurrentTabTag);
			base.OnSaveInstanceState (outState);
		}
		
		//~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~`
		protected override void OnNewIntent (Intent intent)
		{
			// Selecting a tab that is not already selected fires its TabSelected handler, which
			// does the fragment swap.
			base.OnNewIntent (intent);

			// A missing extra falls back to Jobs. GetTabAt indexes follow the AddTab order in
			// OnCreate: Jobs 0, Messages 1, Map 2, Settings 3.
			switch ((Tabs)intent.GetIntExtra (ARG_SHOW_TAB, (int)Tabs.Jobs))
			{
			case Tabs.Jobs:
				ActionBar.SelectTab (ActionBar.GetTabAt (0));
				break;
			case Tabs.Messages:
				ActionBar.SelectTab (ActionBar.GetTabAt (1));
				break;
			case Tabs.Map:
				ActionBar.SelectTab (ActionBar.GetTabAt (2));
				break;
			case Tabs.Settings:
				ActionBar.SelectTab (ActionBar.GetTabAt (3));
				break;
			}
		}
		
		//~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~`
		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);
			this.SetContentView (Resource.Layout.MasterActivity);

			mApp = WorkForceApplication.getApplication ();

			// The restored tag is only read here, before any tab is added, so the first
			// TabSelected handler to run can hide the restored fragment.
			if (bundle != null && bundle.ContainsKey (STATE_KEY_CURRENT_TAB))
			{
				mCurrentTabTag = bundle.GetString (STATE_KEY_CURRENT_TAB);
			}

			ActionBar.NavigationMode = ActionBarNavigationMode.Tabs;

			//~~~~~~ Jobs
			var jobsTab = ActionBar.NewTab ();
			jobsTab.SetText (this.Resources.GetString (Resource.String.label_tab_jobs));
			// Every tab handler follows the same steps. For example, going from Jobs to Messages
			// for the first time hides "JobsTab", adds a new fragment under "MessagesTab",
			// commits, and sets mCurrentTabTag to "MessagesTab".
			jobsTab.TabSelected += delegate (object sender, ActionBar.TabEventArgs args)
			{
				var ft = FragmentManager.BeginTransaction ();
				
				if (!string.IsNullOrEmpty (mCurrentTabTag))
				{
					var currentFragment = FragmentManager.FindFragmentByTag (mCurrentTabTag);
					
					if (currentFragment != null) 
					{
						ft.Hide (currentFragment);
					}
				}
				
				// The lookup by fixed tag means each tab fragment is created once, then only
				// hidden and shown, so its inner navigation survives switching tabs.
				TabContentFragment fragment = (TabContentFragment)FragmentManager.FindFragmentByTag ("JobsTab");
				
				if (fragment == null)
				{
					// The root fragment's tag is passed along. The refresh item later uses it to
					// find the job list in this tab's ChildFragmentManager.
					fragment = new TabContentFragment (new JobListFragment (), JobListFragment.TAG);
					ft.Add (Resource.Id.master_content_fragment, fragment, "JobsTab");
				}
				else
				{
					ft.Show (fragment);
				}
				
				ft.Commit ();

				// The tag is recorded after the commit, so the next handler hides this fragment.
				mCurrentTabTag = "JobsTab";
			};
			// Being the first tab added, Jobs becomes selected at this point, and its handler
			// runs.
			ActionBar.AddTab (jobsTab);

			//~~~~~~ Messages
			var messagesTab = ActionBar.NewTab ();
			messagesTab.SetText (this.Resources.GetString (Resource.String.label_tab_messages));
			messagesTab.TabSelected += delegate (object sender, ActionBar.TabEventArgs args)
			{
				var ft = FragmentManager.BeginTransaction ();
				
				if (!string.IsNullOrEmpty (mCurrentTabTag))
				{
					var currentFragment = FragmentManager.FindFragmentByTag (mCurrentTabTag);
					
					if (currentFragment != null) 
					{
						ft.Hide (currentFragment);
					}
				}
				
				TabContentFragment fragment = (TabContentFragment)FragmentManager.FindFragmentByTag ("MessagesTab");
				
				if (fragment == null)
				{
					var listFragment = new MessageListFragment ();
					// A tapped message opens a popup menu anchored at its row, offering details,
					// delete and cancel.
					listFragment.MessageSelected += (object sender2, MessageItemClickEventArgs e2) =>
					{
						var message = e2.Message;
						if (message != null)
						{
							// The theme wrapper applies the PopupMenuRed style to the popup.
							var wrapper = new ContextThemeWrapper(this, Resource.Style.PopupMenuRed);
				            var popup = new PopupMenu(wrapper, e2.MessageCellView);
				            popup.Inflate (Resource.Menu.message_details_menu);
				            popup.MenuItemClick += (object sender3, PopupMenu.MenuItemClickEventArgs e3) => 
				            {
								switch (e3.Item.ItemId)
								{
									case Resource.Id.menu_item_details:
										// The lambda uses the local fragment, which is assigned
										// below before any message can be selected. The details
										// view is pushed inside this tab with the message id as
										// its argument.
										var fragment2 = new MessageDetailsFragment ();
										var parameters = new Bundle();
										parameters.PutInt (MessageDetailsFragment.ARG_MESSAGE_ID, message.MessageId);
										fragment2.Arguments = parameters;
										fragment.ShowFragment (fragment2, true, MessageDetailsFragment.TAG);
										break;
									case Resource.Id.menu_item_delete:
										// After deleting, the list's OnResume is called directly,
										// in the same way the refresh item reaches the job list.
										MessageManager.DeleteMessage (message.MessageId);
										listFragment.OnResume ();
										break;
									case Resource.Id.menu_item_cancel:
										break;
									default:
										break;
								}
							};
				            popup.Show ();
						}
					};
					fragment = new TabContentFragment (listFragment, MessageListFragment.TAG);
					
					ft.Add (Resource.Id.master_content_fragment, fragment, "MessagesTab");
				}
				else
				{
					ft.Show (fragment);
				}
				
				ft.Commit ();
				
				mCurrentTabTag = "MessagesTab";
			};
			ActionBar.AddTab (messagesTab);

			//~~~~~~ Settings
			ActionBar.Tab settingsTab = createSettingsTab ();
			
			//~~~~~~ Map
			ActionBar.Tab mapTab = createMapTab ();
			// Tabs are added in the order Jobs, Messages, Map, Settings, even though Settings was
			// created first. OnNewIntent's tab indexes depend on this order.
			ActionBar.AddTab (mapTab);
			ActionBar.AddTab (settingsTab);
			
			//~~~~~~ do we need to show a specific tab?
			if (Intent != null)
			{
				// A missing extra means Jobs, which is already selected, so selecting it again
				// fires no second TabSelected.
				switch ((Tabs)Intent.GetIntExtra (ARG_SHOW_TAB, (int)Tabs.Jobs))
				{
				case Tabs.Jobs:
					ActionBar.SelectTab (jobsTab);
					break;
				case Tabs.Messages:
					ActionBar.SelectTab (messagesTab);
					break;
				case Tabs.Map:
					ActionBar.SelectTab (mapTab);
					break;
				case Tabs.Settings:
					ActionBar.SelectTab (settingsTab);
					break;
				}
			}
		}

		// ~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~`
		private ActionBar.Tab createSettingsTab ()
		{
			var settingsTab = ActionBar.NewTab ();
			settingsTab.SetText (this.Resources.GetString (Resource.String.label_tab_settings));
			// Same hide, show-or-add, commit and record steps as the Jobs tab, with the
			// "SettingsTab" tag and a SettingsFragment root.
			settingsTab.TabSelected += delegate (object sender, ActionBar.TabEventArgs args)
			{
				var ft = FragmentManager.BeginTransaction ();

				if (!string.IsNullOrEmpty (mCurrentTabTag))
				{
					var currentFragment = FragmentManager.FindFragmentByTag (mCurrentTabTag);
					
					if (currentFragment != null) 
					{
						ft.Hide (currentFragment);
					}
				}
				
				TabContentFragment fragment = (TabContentFragment)FragmentManager.FindFragmentByTag ("SettingsTab");
				
				if (fragment == null)
				{
					fragment = new TabContentFragment (new SettingsFragment (), SettingsFragment.TAG);
					ft.Add (Resource.Id.master_content_fragment, fragment, "SettingsTab");
				}
				else
				{
					ft.Show (fragment);
				}
				
				ft.Commit ();

				mCurrentTabTag = "SettingsTab";
			};
			
			return settingsTab;
		}

		// ~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~`
		private ActionBar.Tab createMapTab ()
		{
			var mapTab = ActionBar.NewTab ();
			mapTab.SetText (this.Resources.GetString (Resource.String.label_tab_map));
			// Same steps, with the "MapTab" tag and a MapFragment root.
			mapTab.TabSelected += delegate (object sender, ActionBar.TabEventArgs args)
			{
				var ft = FragmentManager.BeginTransaction ();
				
				if (!string.IsNullOrEmpty (mCurrentTabTag))
				{
					var currentFragment = FragmentManager.FindFragmentByTag (mCurrentTabTag);
					
					if (currentFragment != null) 
					{
						ft.Hide (currentFragment);
					}
				}

				TabContentFragment fragment = (TabContentFragment)FragmentManager.FindFragmentByTag ("MapTab");
				
				if (fragment == null)
				{
					fragment = new TabContentFragment (new MapFragment (), MapFragment.TAG);
					ft.Add (Resource.Id.master_content_fragment, fragment, "MapTab");
				}
				else
				{
					ft.Show (fragment);
				}
				
				ft.Commit ();

				mCurrentTabTag = "MapTab";
			};
			
			return mapTab;
		}

		// ~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~
		protected override void OnResume ()
		{
			base.OnResume ();

			// This runs on every return to the activity, so losing the session at any time sends
			// the user back to login.
			if (AuthenticationManager.current == null || !AuthenticationManager.current.IsAuthenticated)
			{
				LoginActivity.Redirect (this);
			}
		}

		// ~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~
		public override bool OnCreateOptionsMenu (IMenu menu)
		{	
            MenuInflater.Inflate (Resource.Menu.master, menu);
            
			return base.OnCreateOptionsMenu (menu);
		}

		// ~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~
		public override bool OnPrepareOptionsMenu (IMenu menu)
		{
			// Anything other than a TabContentFragment whose root is not on top counts as the
			// root. This includes having no current tab.
			bool atTabRoot = true;
			
			if (!string.IsNullOrEmpty (mCurrentTabTag))
			{
				var currentFragment = FragmentManager.FindFragmentByTag (mCurrentTabTag);
				
				if (currentFragment != null && currentFragment is TabContentFragment && !(currentFragment as TabContentFragment).IsRootOnTop)
				{
					atTabRoot = false;
				}
			}
			
			// Each item is null-checked, so the menu resource may leave any of them out. All three
			// are hidden while a tab shows a pushed child view.
			var logoutItem = menu.FindItem (Resource.Id.menu_item_logout);
			if (logoutItem != null)
			{
				logoutItem.SetVisible (atTabRoot);
			}
			
			var refreshItem = menu.FindItem (Resource.Id.menu_item_refresh);
			if (refreshItem != null)
			{
				refreshItem.SetVisible (atTabRoot);
			}
			
			var addMessageItem = menu.FindItem (Resource.Id.menu_item_add_message);
			if (addMessageItem != null)
			{
				addMessageItem.SetVisible (atTabRoot);
			}
			
			return base.OnPrepareOptionsMenu (menu);
		}

       // ~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~
	    public override bool OnOptionsItemSelected (IMenuItem item)
		{
			// With no current tab, every item falls through to the base handling.
			if (!string.IsNullOrEmpty (mCurrentTabTag))
			{
				switch (item.ItemId) 
				{
					case global::Android.Resource.Id.Home:
						if (!string.IsNullOrEmpty (mCurrentTabTag))
						{
							var currentFragment = FragmentManager.FindFragmentByTag (mCurrentTabTag);

							// If the current fragment is not a TabContentFragment, Home goes to
							// the base handling.
							if (currentFragment != null && currentFragment is TabContentFragment)
							{
								(currentFragment as TabContentFragment).PopBackStack ();
								return true;
							}
						}
						break;
					case Resource.Id.menu_item_refresh:
						//~~~~~~ refresh job for the driver from the server
							ThreadPool.QueueUserWorkItem (new WaitCallback (delegate (object o)
							{						
								var user = AuthenticationManager.current;
									
								//~~~~~~ Show message for the user
								RunOnUiThread (() => AndroidHUD.AndHUD.Shared.Show (this, "Refreshing Jobs from Server...", -1, AndroidHUD.MaskType.Clear, TimeSpan.FromMinutes (3), null, true));

								//~~~~~~ get jobs from server
								JobManager.GetDriverJobsFromServer (user.DriverGUID,
									//~~~~~~ if the call is successful, refresh the UI
									delegate ()
									{						
											RunOnUiThread (delegate ()
											{
										//~~~~~~ dismiss our message
										AndroidHUD.AndHUD.Shared.Dismiss (this);

												// The job list is only reloaded if the Jobs tab has
												// been created. Its child list fragment is found by
												// the tag it was given at creation.
												var jobTab = (TabContentFragment)FragmentManager.FindFragmentByTag ("JobsTab");
												if (jobTab != null)
												{
													//~~~~~~ refresh the jobs
													var jobFragment = jobTab.ChildFragmentManager.FindFragmentByTag (JobListFragment.TAG);
													if (jobFragment != null)
													{
														jobFragment.OnResume ();
													}
												}
										});
									},
									delegate ()
									{
											RunOnUiThread (delegate ()
											{
												//~~~~~~ dismiss our message
												AndroidHUD.AndHUD.Shared.Dismiss (this);
										});

										// On failure, the only steps taken are dismissing the HUD
										// and logging a warning.
										Log.LogWarn ("Failed to get driver jobs after logged in successfully - asking to retry");
									});
							}));
						return true;
					case Resource.Id.menu_item_logout:
						var dialog = new AlertDialog.Builder (this);
		                dialog.SetTitle("Log out and Exit App");
		                dialog.SetIcon(Resource.Drawable.WorkForceRedLogo);
		                dialog.SetMessage("Do you really want to log out and exit WorkForce?");
		                dialog.SetPositiveButton("YES", delegate 
						{
							try
							{
								// Logoff returns the user whose name is logged below.
								var user = AuthenticationManager.Logoff ();

								GPSLocationManager.getInstance().StopUpdatingLocations();
								Log.LogInfo("Stopped Updating Locations");

								Log.LogInfo ("Logged off user " + user.Username);
							}
							catch (Exception e)
							{
								Log.LogErrorStr ("Failed to loggoff user from server", e);
							}

							// The redirect runs even when logoff or stopping GPS throws, because
							// the exception is only logged.
							LoginActivity.Redirect (this);
						});
		                dialog.SetNegativeButton("NO", delegate 
						{
						});
		                dialog.Show();
						return true;
					case Resource.Id.menu_item_add_message:
						// The new-message intent is built from the application object kept in
						// mApp.
						var intent = NewMessageActivity.GetShowNewMessageIntent (mApp, "Test", "Hello");
						this.StartActivity (intent);
						return true;
					default:
						break;
				}
			}
			
			return base.OnOptionsItemSelected (item);
		}

		// ~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~
		public override bool OnKeyUp (Keycode keyCode, KeyEvent e)
		{
			try
			{
                // Back pops the current tab's inner stack and reports the key as handled. While a
                // tab fragment exists, the base back action is never reached.
                if (keyCode == Keycode.Back && !string.IsNullOrEmpty (mCurrentTabTag))
				{
                    var currentFragment = FragmentManager.FindFragmentByTag (mCurrentTabTag);

                    if (currentFragment != null && currentFragment is TabContentFragment)
					{
                        (currentFragment as TabContentFragment).PopBackStack ();
						return true;
					}
				}
			}
			catch (Exception ex)
			{
				// Any exception is logged, and the key then falls through to the base handling.
				Log.LogErrorStr (TAG + "::OnKeyUp", ex);
			}
			
			return base.OnKeyUp (keyCode, e);
		}
		
		// ~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~
		public override bool OnKeyMultiple (Keycode keyCode, int repeatCount, KeyEvent e)
		{
			if (OnKeyMultipleInput != null)
			{
				// The args start with Handled false. Only a subscriber setting it stops the base
				// handling.
				var args = new global::Android.Content.DialogKeyEventArgs (false, keyCode, e);
				OnKeyMultipleInput (this, args);
				
				if (args.Handled)
				{
					return true;
				}
			}
			
			return base.OnKeyMultiple (keyCode, repeatCount, e);
		}
	}
}
