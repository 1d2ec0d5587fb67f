// Stand-in for Mono.Android's Android.App.Activity and ActionBar: the lifecycle calls come from
// the Phone (the Android system stand-in), the content view is built from the app's layout files.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Android.App
{
	public enum Result { Canceled = 0, Ok = -1 }

	public class Activity : ContextThemeWrapper
	{
		internal readonly FrameLayout Decor;
		ActionBar actionBar;
		FragmentManager fragmentManager;

		public Activity()
		{
			Decor = new FrameLayout(this) { Id = Android.Resource.Id.Content, IdName = "content" };
		}

		public Intent Intent { get; set; }
		public string Title { get; set; }
		public bool IsFinishing { get; internal set; }
		internal bool IsResumed;
		internal bool NoHistory { get { var a = (ActivityAttribute)Attribute.GetCustomAttribute(GetType(), typeof(ActivityAttribute)); return a != null && a.NoHistory; } }
		public ActionBar ActionBar { get { return actionBar ?? (actionBar = new ActionBar(this)); } }
		public FragmentManager FragmentManager { get { return fragmentManager ?? (fragmentManager = new FragmentManager(this, null)); } }
		public LayoutInflater LayoutInflater { get { return new LayoutInflater(this); } }
		public MenuInflater MenuInflater { get { return new MenuInflater(); } }

		protected internal virtual void OnCreate(Bundle savedInstanceState) { }
		protected internal virtual void OnResume() { }
		protected internal virtual void OnNewIntent(Intent intent) { }
		protected internal virtual void OnSaveInstanceState(Bundle outState) { }
		protected internal virtual void OnRestoreInstanceState(Bundle savedInstanceState) { }
		public virtual bool OnCreateOptionsMenu(IMenu menu) { return true; }
		public virtual bool OnPrepareOptionsMenu(IMenu menu) { return true; }
		public virtual bool OnOptionsItemSelected(IMenuItem item) { return false; }
		public virtual bool OnKeyMultiple(Keycode keyCode, int repeatCount, KeyEvent e) { return false; }

		/// <summary>Back goes to OnBackPressed, as the framework's key handling does.</summary>
		public virtual bool OnKeyUp(Keycode keyCode, KeyEvent e)
		{
			if (keyCode != Keycode.Back)
				return false;
			OnBackPressed();
			return true;
		}

		/// <summary>Pops the activity's fragment back stack, or finishes the activity when it is empty.</summary>
		public virtual void OnBackPressed()
		{
			if (!FragmentManager.PopBackStackImmediate())
				Finish();
		}

		public void SetContentView(int layoutResID)
		{
			Decor.RemoveAllViews();
			LayoutInflater.Inflate(layoutResID, Decor, true);
		}

		public View FindViewById(int id) { return Decor.Find(id); }
		public T FindViewById<T>(int id) where T : View { return (T)Decor.Find(id); }

		/// <summary>Runs at once on the UI thread, else is queued for it.</summary>
		public void RunOnUiThread(Action action)
		{
			if (System.Threading.Thread.CurrentThread == Phone.UiThread)
				action();
			else
				Phone.Post(action);
		}

		public void Finish() { Phone.Finish(this); }
		/// <summary>Only the camera is started for a result here, and it has returned already.</summary>
		public void FinishActivity(int requestCode) { }
		/// <summary>The menu is built afresh each time the Device shows it.</summary>
		public void InvalidateOptionsMenu() { }

		internal void DoNewIntent(Intent intent) { OnNewIntent(intent); }

		internal void PerformCreate()
		{
			OnCreate(null);
			FragmentManager.SetHostState(2);
		}

		internal void PerformResume()
		{
			if (IsResumed || IsFinishing)
				return;
			IsResumed = true;
			OnResume();
			FragmentManager.SetHostState(3);
		}

		internal void PerformPause()
		{
			if (!IsResumed)
				return;
			IsResumed = false;
			FragmentManager.SetHostState(2);
		}

		internal void PerformDestroy()
		{
			FragmentManager.SetHostState(0);
		}

		/// <summary>The options menu as the action bar shows it: the activity's items, then those of the visible fragments.</summary>
		internal IMenu BuildOptionsMenu()
		{
			var menu = new Menu();
			OnCreateOptionsMenu(menu);
			var fragments = FragmentManager.MenuFragments().ToList();
			foreach (var f in fragments)
				f.OnCreateOptionsMenu(menu, MenuInflater);
			OnPrepareOptionsMenu(menu);
			foreach (var f in fragments)
				f.OnPrepareOptionsMenu(menu);
			return menu;
		}

		/// <summary>A chosen menu item: the activity first, then the fragments until one handles it.</summary>
		internal void PerformOptionsItemSelected(IMenuItem item)
		{
			if (OnOptionsItemSelected(item))
				return;
			foreach (var f in FragmentManager.MenuFragments().ToList())
				if (f.OnOptionsItemSelected(item))
					return;
		}
	}

	public enum ActionBarNavigationMode { Standard = 0, List = 1, Tabs = 2 }

	public class ActionBar : Java.Lang.Object
	{
		readonly Activity activity;
		internal readonly List<Tab> Tabs = new List<Tab>();
		internal Tab Selected;
		internal bool HomeAsUp;

		internal ActionBar(Activity activity) { this.activity = activity; }

		public ActionBarNavigationMode NavigationMode { get; set; }
		public Tab NewTab() { return new Tab(); }
		public Tab GetTabAt(int index) { return Tabs[index]; }
		public void SetDisplayHomeAsUpEnabled(bool showHomeAsUp) { HomeAsUp = showHomeAsUp; }

		/// <summary>The first tab added is selected, as Android does.</summary>
		public void AddTab(Tab tab)
		{
			Tabs.Add(tab);
			if (Tabs.Count == 1)
				SelectTab(tab);
		}

		public void SelectTab(Tab tab)
		{
			var ft = activity.FragmentManager.BeginTransaction();
			var args = new TabEventArgs(ft);
			if (tab == Selected) {
				tab.Raise(1, args);
			} else {
				var old = Selected;
				Selected = tab;
				if (old != null)
					old.Raise(2, args);
				tab.Raise(0, args);
			}
			if (ft.HasOps)
				ft.Commit();
		}

		public class Tab : Java.Lang.Object
		{
			internal string Text;
			public Tab SetText(string text) { Text = text; return this; }
			public event EventHandler<TabEventArgs> TabSelected;
			public event EventHandler<TabEventArgs> TabReselected;
			public event EventHandler<TabEventArgs> TabUnselected;
			/// <summary>0 selected, 1 reselected, 2 unselected.</summary>
			internal void Raise(int what, TabEventArgs args) { (what == 0 ? TabSelected : what == 1 ? TabReselected : TabUnselected)?.Invoke(this, args); }
		}

		public class TabEventArgs : EventArgs
		{
			public TabEventArgs(FragmentTransaction ft) { FragmentTransaction = ft; }
			public FragmentTransaction FragmentTransaction { get; private set; }
		}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ActivityAttribute : Attribute
	{
		public string Label { get; set; }
		public string Icon { get; set; }
		public string Theme { get; set; }
		public bool MainLauncher { get; set; }
		public bool NoHistory { get; set; }
		public Android.Content.PM.LaunchMode LaunchMode { get; set; }
		public Android.Content.PM.ScreenOrientation ScreenOrientation { get; set; }
		public Android.Content.PM.ConfigChanges ConfigurationChanges { get; set; }
	}
}

namespace Android.Content.PM
{
	public enum LaunchMode { Multiple = 0, SingleTop = 1, SingleTask = 2, SingleInstance = 3 }
	public enum ScreenOrientation { Unspecified = -1, Landscape = 0, Portrait = 1 }
	[Flags]
	public enum ConfigChanges { Orientation = 0x80, KeyboardHidden = 0x20, ScreenSize = 0x400 }
	[Flags]
	public enum PackageInfoFlags { MatchDefaultOnly = 0x10000 }

	public class ResolveInfo : Java.Lang.Object { }

	/// <summary>The phone has a camera app for ActionImageCapture and nothing else installed.</summary>
	public class PackageManager : Java.Lang.Object
	{
		public IList<ResolveInfo> QueryIntentActivities(Intent intent, PackageInfoFlags flags)
		{
			var list = new List<ResolveInfo>();
			if (intent.Action == Android.Provider.MediaStore.ActionImageCapture)
				list.Add(new ResolveInfo());
			return list;
		}
	}
}
