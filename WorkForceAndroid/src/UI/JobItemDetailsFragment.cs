/*
 * Shows the details layout for the job item the list screen last selected. JobItemListFragment
 * puts the tapped item in the application's CurrentItem before pushing this fragment, and OnCreate
 * copies it into mItem. The copy keeps the item after the list clears CurrentItem when it resumes.
 */
using Android.OS;
using Android.Views;
using Android.App;
using Android.Content;

using au.com.pelreza.mobile.taskmanagement;
using static WorkForce.Configuration.Settings;
using WorkForce.BusinessLayer.Managers;

namespace WorkForce.Android.UI
{
	public class JobItemDetailsFragment : Fragment
  {
    public static readonly string TAG = "JobItemDetailsFragment";
    public static readonly string ARG_ITEM_ID = "ItemId";

    private ViewWrapper V;

    private WorkForceApplication mApp;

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

    public JobItemDetailsFragment() { }

    #region Lifecycle
    public override void OnCreate( Bundle savedInstanceState )
    {
      base.OnCreate( savedInstanceState );

			mApp = WorkForceApplication.getApplication();
			// The item comes from CurrentItem rather than from the ItemId argument; when
			// CurrentItem is null the title falls back to "Item Details".
			mItem = mApp.CurrentItem;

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
      if(this.ParentFragment != null)
      {
				TabContentFragment tabContent = this.ParentFragment as TabContentFragment;
				tabContent.ShowHomeAsUp = true;
      }

      if ( mItem != null && ! string.IsNullOrEmpty( mItem.Description ) )
				this.Activity.Title = mItem.Description;
      else
				this.Activity.Title = "Item Details";
    }
    #endregion
  }
}
