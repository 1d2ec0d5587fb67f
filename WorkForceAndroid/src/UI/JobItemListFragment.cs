/*
 * Lists the items of the application's current stop and lets the driver mark each one delivered or
 * take it back. The adapter is rebuilt from the stop's Items on every resume, and its two events
 * drive the screen. A tap on an item opens a popup whose confirm dialog writes ActualQuantity
 * through JobItemsManager and refreshes that row. A details tap stores the item in CurrentItem and
 * pushes JobItemDetailsFragment. FindNextItem decides when the stop is finished, and
 * FindItemWithBarcode looks items up by barcode.
 */
using System;
using System.Collections.Generic;

using Android.OS;
using Android.Views;
using Android.App;
using Android.Content;
using Android.Widget;
using Android.Locations;
using Android.Util;

using Xamarin.Controls;

using WorkForce.Android.UI.Adapters;
using WorkForce.Android.UI.Events;

using au.com.pelreza.mobile.taskmanagement;
using static WorkForce.Configuration.Settings;
using WorkForce.BusinessLayer.Managers;

namespace WorkForce.Android.UI
{
	public class JobItemListFragment : ListFragment
	{
		public static readonly string TAG = "JobItemListFragment";
		public static readonly string ARG_LOCATION_ID = "LocationId";
		public static readonly string ARG_DISPLAY_PICKUP_ITEMS = "DisplayPickupItems";

		private WorkForceApplication mApp;

		/// <summary>
		/// Set from the DisplayPickupItems argument, default false; it only switches the popup's
		/// action titles between pickup and delivery wording.
		/// </summary>
		private bool mDisplayPickupItems;

		private JobLocation mLocation;

		private List<JobItem> mItems;

		/// <summary>
		/// Each property finds its popup menu item by id on every access.
		/// </summary>
		private class PopupMenuWrapper
		{
			private IMenu mMenu;

			public PopupMenuWrapper( IMenu menu ) { this.mMenu = menu; }

			public IMenuItem action_check_item
			{ get { return mMenu.FindItem( Resource.Id.action_check_item ); } }

			public IMenuItem action_unable_item
			{ get { return mMenu.FindItem( Resource.Id.action_unable_item ); } }

			public IMenuItem action_cancel
			{ get { return mMenu.FindItem( Resource.Id.action_cancel ); } }
		}

		public JobItemListFragment() { }

		#region Fragment Lifecycle
		public override void OnCreate( Bundle savedInstanceState )
		{
			base.OnCreate( savedInstanceState );

			mApp = WorkForceApplication.getApplication();
			mLocation = mApp.CurrentLocation;

			// GetBoolean with a default tolerates a missing key, but the fragment must still be
			// created with an Arguments bundle.
			mDisplayPickupItems = Arguments.GetBoolean( ARG_DISPLAY_PICKUP_ITEMS, false );
		}

		public override void OnViewCreated( View view, Bundle savedInstanceState )
		{
			base.OnViewCreated( view, savedInstanceState );
			SetEmptyText( "There are no Items" );
			// Single choice mode with the custom selector highlights the row last touched; the
			// empty text appears when the list has no items.
			ListView.ChoiceMode = ChoiceMode.Single;
			ListView.SetSelector( Resource.Drawable.list_selector );
		}
		#endregion

		private void ConfigurePopupMenu( PopupMenu menu )
		{
		}

		private void InitListAdapter()
		{
			// With no current stop an empty list is used, so only the empty text shows.
			mItems = mLocation != null ? mLocation.Items : new List<JobItem>();
			var jobItemAdapter = new JobItemListItemAdapter( this.Activity,
					Resource.Layout.ListItem_JobItem, mItems) ;
			jobItemAdapter.ItemClick += ( object sender, JobItemItemClickEventArgs e ) =>
					{
						var item = e.Item;
						if ( item != null )
						{
							Context wrapper = new ContextThemeWrapper(Activity,
									Resource.Style.PopupMenuDark);

							var menu = new PopupMenu( wrapper, e.ItemCellView);
							menu.Inflate( Resource.Menu.popup_job_items_delivered );
							PopupMenuWrapper menuWrapper =
									new PopupMenuWrapper( menu.Menu );

							// The unable action is hidden up front and no branch below makes it
							// visible again. The branches set only titles, choosing undo wording
							// when the item already has a positive ActualQuantity.
							menuWrapper.action_unable_item.SetVisible( false );

							if ( mDisplayPickupItems )
							{
								if ( item.ActualQuantity > 0 )
								{
									menuWrapper.action_check_item.SetTitle( GetString( Resource.String.action_undo_item) );
									menuWrapper.action_unable_item.SetVisible( false );
								}
								else
								{
									menuWrapper.action_check_item.SetTitle( GetString( Resource.String.action_sign_for_item) );
									menuWrapper.action_unable_item.SetTitle( GetString( Resource.String.action_unable_to_sign_for_item) );
								}
							}
							else
							{
								if ( item.ActualQuantity > 0 )
								{
									menuWrapper.action_check_item.SetTitle( GetString( Resource.String.action_undo_item) );
									menuWrapper.action_unable_item.SetVisible( false );
								}
								else
								{
									menuWrapper.action_check_item.SetTitle( GetString( Resource.String.action_delivered_item) );
									menuWrapper.action_unable_item.SetTitle( GetString( Resource.String.action_cant_deliver_item) );
								}
							}

							menu.MenuItemClick += (object sender2, PopupMenu.MenuItemClickEventArgs e2) =>
																		{
																			switch ( e2.Item.ItemId )
																			{
																				case Resource.Id.action_check_item:
																				// An ActualQuantity of 0 or less means the item is
																				// not yet delivered, so the dialog confirms a
																				// delivery; a positive quantity makes it confirm an
																				// undo.
																				if ( item.ActualQuantity <= 0 )
																				{
																					AlertDialog.Builder deliverAlert = new AlertDialog.Builder(
																							this.Activity,
																							AlertDialog.ThemeDeviceDefaultDark );
																					deliverAlert.SetTitle( "Deliver Item" )
																							.SetMessage(
																						"Item: " + item.Description +
																								"\r\n\r\n" +
																								"Are you sure you wish to deliver this item?" )
																							.SetIcon( global::Android.Resource
																									 .Drawable.IcMenuHelp )
																							.SetPositiveButton(
																						global::Android.Resource.String.Ok,
																						( sender3, e3 ) =>
																						{
																							// Delivery records the full planned amount, for
																							// example PlannedQuantity 5 gives ActualQuantity 5.
																							// The item is persisted before its row is refreshed.
																							item.ActualQuantity = item.PlannedQuantity;
																							JobItemsManager.Update( item );
																							this.RefreshItem( item );
																							// FindNextItem returns null once no item has
																							// ActualQuantity exactly 0, which means every item
																							// is delivered. The completion dialog is then posted
																							// back to the UI thread from a background task.
																							if ( FindNextItem() == null )
																							{
																								System.Threading.Tasks.Task.Factory.StartNew( () =>
																									{
																										Activity.RunOnUiThread( () =>
																										{
																											AlertDialog.Builder finishedDialog = new AlertDialog.Builder( this.Activity,
																											AlertDialog.ThemeDeviceDefaultDark );
																											finishedDialog.SetTitle( "Location Completed" ).SetMessage( "You have completed the delivery." ).SetPositiveButton(
																												 global::Android.Resource.String.Ok,
																												 ( sender5, e5 ) =>
																												 {
																													return;
																												 } ).Show();
																										} );
																									} );
																							}
																						} ).SetNegativeButton(
																						global::Android.Resource.String.Cancel,
																						( sender4, e4 ) => { return; } )
																								.Show();
																				}
																				else
																				{
																					AlertDialog.Builder undoAlert = new AlertDialog.Builder(
																							this.Activity,
																							AlertDialog.ThemeDeviceDefaultDark );
																					undoAlert.SetTitle( "Undo Item" )
																							.SetMessage(
																								"Item: " + item.Description +
																									 "\r\n\r\n" +
																									 "Are you sure you wish to take back this item?" )
																							.SetIcon( global::Android.Resource
																									 .Drawable.IcMenuHelp )
																							.SetPositiveButton(
																								global::Android.Resource.String.Ok,
																								( sender3, e3 ) =>
																								{
																									// Undo resets the quantity to 0, which makes the
																									// item outstanding again for FindNextItem.
																									item.ActualQuantity = 0;
																									JobItemsManager.Update( item );
																									this.RefreshItem( item );
																								} )
																							.SetNegativeButton(
																								global::Android.Resource.String.Cancel,
																										( sender4, e4 ) =>
																										{ return; } )
																							.Show();
																				}
																				break;
																				// The unable and cancel choices take no action here.
																				case Resource.Id.action_unable_item:
																				break;
																				case Resource.Id.action_cancel:
																				break;

																			}
																		};
							menu.Show();
						}
					};
			jobItemAdapter.ItemDetailsClick += ( object sender, JobItemItemClickEventArgs e ) =>
					{
						var item = e.Item;
						if ( item != null )
						{
							// Set before the push because JobItemDetailsFragment reads
							// CurrentItem, not the ItemId argument, in its OnCreate.
							mApp.CurrentItem = item;

							var fragment = new JobItemDetailsFragment();
							var args = new Bundle();
							args.PutInt( JobItemDetailsFragment.ARG_ITEM_ID,
													item.JobItemId );
							fragment.Arguments = args;

							// The list may sit directly in a TabContentFragment or one level
							// deeper, so the parent is tried first and then the grandparent.
							if ( ParentFragment is TabContentFragment )
							{
								( ParentFragment as TabContentFragment ).ShowFragment( fragment,
											true, JobItemDetailsFragment.TAG );
							}
							else if ( ParentFragment.ParentFragment is TabContentFragment )
							{
								( ParentFragment.ParentFragment as TabContentFragment )
										.ShowFragment( fragment, true,
													 JobItemDetailsFragment.TAG );
							}
						}
					};

			this.ListAdapter = jobItemAdapter;
			
		}
		/// <summary>
		/// Matches an item whose Description equals the barcode first, then one whose
		/// JobItemsManager barcode equals it. It returns the first match in adapter order, or null
		/// for a blank barcode, no adapter or no match.
		/// </summary>
		public JobItem FindItemWithBarcode( string barcode )
		{
			JobItem foundItem = null;

			if ( !string.IsNullOrWhiteSpace( barcode ) && this.ListAdapter != null )
			{
				var adapter = (JobItemListItemAdapter)this.ListAdapter;
				if ( adapter.Items != null )
				{
					foundItem = adapter.Items.Find( i => i.Description == barcode );

					if(foundItem == null)
					{
						foundItem = adapter.Items.Find(i => barcode == JobItemsManager.GetBarCode(i));
					}
				}
			}

			return foundItem;
		}

		public JobItem FindNextItem()
		{
			JobItem foundItem = null;
			if ( this.ListAdapter != null )
			{
				var adapter = (JobItemListItemAdapter)this.ListAdapter;
				if ( adapter.Items != null )
				{
					// Only an ActualQuantity of exactly 0 counts as outstanding. Returns the first
					// such item in list order, or null when none remain or no adapter is set.
					foundItem = adapter.Items.Find( i => i.ActualQuantity == 0 );
				}
			}
			return foundItem;
		}

		public void Refresh()
		{
			// An existing adapter is only redrawn; the adapter is built here only when none exists
			// yet.
			if ( this.ListAdapter != null )
			{
				var adapter = (JobItemListItemAdapter)this.ListAdapter;

				adapter.NotifyDataSetChanged();
			}
			else
			{
				this.InitListAdapter();
			}
		}

		public void RefreshItem( JobItem item )
		{
			if ( this.ListAdapter != null )
			{
				var adapter = (JobItemListItemAdapter)this.ListAdapter;
				// A negative position means the adapter does not hold the item, so the scroll is
				// skipped but the list is still redrawn.
				int foundPosition = adapter.GetPosition(item);
				if (foundPosition >= 0)
				{
					ListView.SmoothScrollToPosition(foundPosition);
				}
				adapter.NotifyDataSetChanged();
			}
		}
		#region Lifecycle

		public override void OnAttach( Activity activity )
		{
			base.OnAttach( activity );
		}

		public override void OnDetach()
		{
			base.OnDetach();
		}

		public override void OnResume()
		{
			base.OnResume();

			// The adapter is rebuilt from mLocation.Items on every resume. CurrentItem is then
			// cleared; JobItemDetailsFragment has already copied it in its own OnCreate.
			this.InitListAdapter();
			mApp.CurrentItem = null;
		}
		#endregion
	}
}
