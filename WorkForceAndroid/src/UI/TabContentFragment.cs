/*
 * Hosts a stack of nested fragments inside one tab through the child fragment manager, starting
 * from the root fragment and tag given to the constructor. OnCreateView shows the root through
 * ShowFragment. Child screens call ShowFragment, PopBackStack or ShowHomeAsUp to move between
 * screens and toggle the up arrow. The root's transaction is also on the back stack, so an entry
 * count of 1 means the root is on top.
 */
using System;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Content.Res;
using Android.Views;
using Android.Widget;

namespace WorkForce.Android.UI
{
	/// <summary>
	/// A fragment that has its own FragmentManager for displaying nested fragments.
	/// </summary>
	public class TabContentFragment : Fragment
	{

		public TabContentFragment ()
		{
		}

		public TabContentFragment (Fragment root, string tag)
		{
			mRootFragment = root;
			mRootTag = tag;
		}

		bool showHomeAsUp = false;

		public bool ShowHomeAsUp {
			get {
				return showHomeAsUp;
			}
			// Needs an attached Activity, because the value is also pushed straight to the action
			// bar.
			set {
				showHomeAsUp = value;
				Activity.ActionBar.SetDisplayHomeAsUpEnabled (showHomeAsUp);
			}
		}

		Fragment mRootFragment;

		/// <summary>
		/// The root tag.
		/// </summary>
		protected string mRootTag;

		public override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);

			HasOptionsMenu = true;
		}

		public override View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			View view = inflater.Inflate (Resource.Layout.tab_content, container, false);

			if (mRootFragment != null)
			{
				ShowFragment (mRootFragment, false, mRootTag);
			}
			return view;
		}

		public override void OnHiddenChanged (bool hidden)
		{
			base.OnHiddenChanged (hidden);
			if (hidden) {
				// Hiding the tab always clears the up arrow, and showing it again restores the
				// arrow only if ShowHomeAsUp is set.
				Activity.ActionBar.SetDisplayHomeAsUpEnabled (false);
			} else {
				if (ShowHomeAsUp) { 
					Activity.ActionBar.SetDisplayHomeAsUpEnabled (true);
				}
			}
		}

		/// <summary>
		/// Shows the fragment.
		/// </summary>
		/// <param name="fragment">Fragment.</param>
		/// <param name="addToBackStack">If set to <c>true</c> add to back stack.</param>
		/// <param name="tag">Tag.</param>
		public void ShowFragment (Fragment fragment, bool addToBackStack, string tag)
		{
			if (string.IsNullOrEmpty (mRootTag))
			{
				mRootTag = tag;
			}

			// Every transaction goes on the back stack under its tag whatever addToBackStack says;
			// the flag only turns the up arrow on.
			ChildFragmentManager
				.BeginTransaction ()
				.SetCustomAnimations(Resource.Animation.slide_in_right, Resource.Animation.slide_out_left, Resource.Animation.slide_in_left, Resource.Animation.slide_out_right)
				.Replace (Resource.Id.container, fragment, tag)
				.AddToBackStack (tag)
				.SetTransition (FragmentTransit.FragmentOpen)
				.Commit ();

			if (addToBackStack) { ShowHomeAsUp = true; }
		}

		public void PopBackToRoot ()
		{
			if (string.IsNullOrEmpty (mRootTag))
				return;

			int lastEntryIndex = ChildFragmentManager.BackStackEntryCount - 1;

			// Walks down from the top entry and pops each entry not named with the root tag. With
			// entries root, A, B, it pops B and then A, and keeps root.
			for (int i=lastEntryIndex; i>=0; i--)
				if (ChildFragmentManager.GetBackStackEntryAt (i).Name != mRootTag)
					ChildFragmentManager.PopBackStackImmediate ();
		}

		/// <summary>
		/// Pops the back stack.
		/// </summary>
		public void PopBackStack ()
		{
			// Never pops the root's own entry, so the tab cannot be left empty.
			if (!IsRootOnTop)
			{
				ChildFragmentManager.PopBackStack ();
			}
		}

		public bool IsRootVisible {
			get { 
				var rootFragment = ChildFragmentManager.FindFragmentByTag (mRootTag);
				return rootFragment != null && rootFragment.IsVisible;
			}
		}

		public bool IsRootOnTop {
			get {
				return ChildFragmentManager.BackStackEntryCount == 1;
			}
		}
	}
}
