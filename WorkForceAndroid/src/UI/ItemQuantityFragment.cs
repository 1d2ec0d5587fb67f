/*
 * A screen for one job item, opened with an optional item id argument. It inflates the same
 * item-details layout as JobItemDetailsFragment and offers a save action that only leaves the
 * screen.
 */
using Android.OS;
using Android.Views;
using Android.App;
using Android.Content;
using Android.Widget;
using Android.Locations;

using Xamarin.Controls;

using WorkForce.Android.UI.Adapters;
using WorkForce.Android.UI.Events;

using au.com.pelreza.mobile.taskmanagement;

namespace WorkForce.Android.UI
{
	public class ItemQuantityFragment : Fragment
	{
		public static readonly string TAG = "ItemQuantityFragment";
		public static readonly string ARG_ITEM_ID = "ItemId";

		private ViewWrapper V;

		private int mItemId;

		private JobItem mItem;

		class ViewWrapper
		{
			View View;

			public ViewWrapper( View view )
			{
				View = view;
			}
		}

		public ItemQuantityFragment() { }

		#region Lifecycle
		public override void OnCreate( Bundle savedInstanceState )
		{
			base.OnCreate( savedInstanceState );

			// The id is read only when the caller supplied it; otherwise mItemId keeps its default
			// of 0.
			if ( Arguments.ContainsKey(ARG_ITEM_ID) )
					mItemId = Arguments.GetInt( ARG_ITEM_ID );

			SetHasOptionsMenu( true );
		}

		public override View OnCreateView( LayoutInflater inflater, ViewGroup container,
				Bundle savedInstanceState )
		{
			var view = inflater.Inflate( Resource.Layout.fragment_job_item_details, container, false );
			V = new ViewWrapper( view );
			return view;
		}

		public override void OnResume()
		{
			base.OnResume();
			// The parent tab container's up arrow is switched on each time this screen resumes.
			if ( this.ParentFragment != null )
			{
				TabContentFragment tabContent = this.ParentFragment as TabContentFragment;
				tabContent.ShowHomeAsUp = true;
			}

			// The title uses the item description when an item is held, otherwise the fixed "Item
			// Quantity" text.
			if ( mItem != null && !string.IsNullOrEmpty( mItem.Description ) )
				this.Activity.Title = mItem.Description;
			else
				this.Activity.Title = "Item Quantity";
		}

		public override void OnCreateOptionsMenu( IMenu menu, MenuInflater inflater )
		{
			this.Activity.MenuInflater.Inflate( Resource.Menu.menu_dialog_save, menu );

			base.OnCreateOptionsMenu( menu, inflater );
		}

		public override bool OnOptionsItemSelected( IMenuItem item )
		{
			var itemId = item.ItemId;

			// Save stores nothing: it pops the parent tab's back stack, returning to the previous
			// screen, and reports the menu item as handled.
			if ( itemId == Resource.Id.action_save )
			{
				TabContentFragment tabContent = this.ParentFragment as TabContentFragment;
				tabContent.PopBackStack(); //don't need to save

				return true;
			}
			return base.OnOptionsItemSelected( item );
		}
		#endregion
	}
}
