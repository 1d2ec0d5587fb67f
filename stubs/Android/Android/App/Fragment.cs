// Stand-in for Mono.Android's fragments: Fragment, ListFragment, DialogFragment, FragmentManager
// (nested and child managers, back stack) and FragmentTransaction. Commits run from the UI queue as
// on Android; each fragment is moved through its lifecycle as far as its host allows.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Android.App
{
	public enum FragmentTransit { None = 0, FragmentOpen = 4097 }

	public class Fragment : Java.Lang.Object
	{
		// 0 detached, 1 created, 2 view created, 3 resumed
		internal int State;
		internal bool Added, Hidden, InBackStack;
		internal int ContainerId;
		internal string Tag;
		FragmentManager childManager;

		public Activity Activity { get; internal set; }
		public Bundle Arguments { get; set; }
		public Fragment ParentFragment { get; internal set; }
		public FragmentManager FragmentManager { get; internal set; }
		public View View { get; private set; }
		public bool HasOptionsMenu { get; set; }
		/// <summary>
		/// RetainInstance is only stored in this stub; Android uses it to keep the fragment
		/// instance when its activity is recreated.
		/// </summary>
		public bool RetainInstance { get; set; }
		public bool IsVisible { get { return Added && !Hidden && View != null && View.Visibility == ViewStates.Visible; } }
		public FragmentManager ChildFragmentManager { get { return childManager ?? (childManager = new FragmentManager(null, this)); } }

		public void SetHasOptionsMenu(bool hasMenu) { HasOptionsMenu = hasMenu; }
		public string GetString(int resId) { return Activity.GetString(resId); }
		public void StartActivity(Intent intent) { Activity.StartActivity(intent); }
		public void StartActivityForResult(Intent intent, int requestCode) { Phone.StartActivity(Activity, intent, requestCode, this); }

		public virtual void OnAttach(Activity activity) { }
		public virtual void OnCreate(Bundle savedInstanceState) { }
		public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) { return null; }
		public virtual void OnViewCreated(View view, Bundle savedInstanceState) { }
		public virtual void OnResume() { }
		public virtual void OnPause() { }
		public virtual void OnDetach() { }
		public virtual void OnHiddenChanged(bool hidden) { }
		public virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }
		public virtual void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater) { }
		public virtual void OnPrepareOptionsMenu(IMenu menu) { }
		public virtual bool OnOptionsItemSelected(IMenuItem item) { return false; }

		/// <summary>Moves the fragment up or down its lifecycle; children follow their parent.</summary>
		internal void MoveTo(int target)
		{
			// The lifecycle here has only attach, create, view and resume steps. Android also runs
			// onActivityCreated, onStart, onStop, onDestroyView and onDestroy, which this stub
			// never calls.
			while (State < target) {
				if (State == 0) {
					Activity = FragmentManager.HostActivity;
					OnAttach(Activity);
					// The saved state is always null in this stub, unlike Android, which passes
					// the saved bundle when a fragment is recreated.
					OnCreate(null);
					State = 1;
				} else if (State == 1) {
					var container = ContainerId == 0 ? null : FragmentManager.Container(ContainerId);
					if (ContainerId != 0 && container == null)
						throw new InvalidOperationException("No view found for id " + ContainerId + " for fragment " + GetType().Name);
					CreateView(container);
					State = 2;
				} else {
					OnResume();
					State = 3;
				}
				if (childManager != null)
					childManager.SetHostState(State);
			}
			while (State > target) {
				if (childManager != null)
					childManager.SetHostState(State - 1);
				if (State == 3) {
					OnPause();
				} else if (State == 2) {
					if (View != null && View.Parent != null)
						View.Parent.RemoveView(View);
					View = null;
					DestroyView();
				} else {
					OnDetach();
				}
				State--;
			}
		}

		internal virtual void CreateView(ViewGroup container)
		{
			View = OnCreateView(new LayoutInflater(Activity), container, null);
			if (View != null) {
				if (container != null)
					container.AddView(View);
				if (Hidden)
					View.Visibility = ViewStates.Gone;
				OnViewCreated(View, null);
			}
		}

		internal virtual void DestroyView() { }

		internal void SetHidden(bool hidden)
		{
			if (Hidden == hidden)
				return;
			Hidden = hidden;
			if (View != null)
				View.Visibility = hidden ? ViewStates.Gone : ViewStates.Visible;
			OnHiddenChanged(hidden);
		}

		internal IEnumerable<Fragment> MenuFragments()
		{
			if (Hidden || State < 2)
				yield break;
			if (HasOptionsMenu)
				yield return this;
			if (childManager != null)
				foreach (var f in childManager.MenuFragments())
					yield return f;
		}
	}

	/// <summary>A fragment whose view is a list, with a text shown while the list is empty.</summary>
	public class ListFragment : Fragment
	{
		BaseAdapter adapter;

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			var frame = new FrameLayout(Activity);
			frame.AddView(new ListView(Activity) { Id = Android.Resource.Id.List, IdName = "list" });
			return frame;
		}

		public override void OnViewCreated(View view, Bundle savedInstanceState)
		{
			ListView.Adapter = adapter;
		}

		public ListView ListView { get { return View == null ? null : View.FindViewById<ListView>(Android.Resource.Id.List); } }

		public BaseAdapter ListAdapter {
			get { return adapter; }
			set {
				adapter = value;
				if (ListView != null)
					ListView.Adapter = value;
			}
		}

		public void SetEmptyText(string text) { ListView.EmptyText = text; }
	}

	/// <summary>Shown as a dialog when added without a container, else embedded like any fragment.</summary>
	public class DialogFragment : Fragment
	{
		public Dialog Dialog { get; private set; }

		public virtual Dialog OnCreateDialog(Bundle savedInstanceState) { return new Dialog(Activity); }

		public void Show(FragmentManager manager, string tag) { manager.BeginTransaction().Add(this, tag).Commit(); }

		public void Dismiss()
		{
			if (Dialog != null)
				Dialog.Dismiss();
			if (FragmentManager != null)
				FragmentManager.BeginTransaction().Remove(this).Commit();
		}

		internal override void CreateView(ViewGroup container)
		{
			if (ContainerId == 0) {
				Dialog = OnCreateDialog(null);
				base.CreateView(null);
				Dialog.ContentView = View;
				Dialog.Show();
			} else {
				base.CreateView(container);
			}
		}

		internal override void DestroyView()
		{
			if (Dialog != null)
				Dialog.Dismiss();
			Dialog = null;
		}
	}

	public class FragmentManager : Java.Lang.Object
	{
		readonly Activity activity;
		readonly Fragment parent;
		readonly List<Fragment> active = new List<Fragment>();
		readonly List<FragmentTransaction> pending = new List<FragmentTransaction>();
		readonly List<FragmentTransaction> backStack = new List<FragmentTransaction>();
		int hostState;

		internal FragmentManager(Activity activity, Fragment parent) { this.activity = activity; this.parent = parent; }

		internal Activity HostActivity { get { return activity ?? parent.Activity; } }

		internal ViewGroup Container(int id)
		{
			var root = activity != null ? (View)activity.Decor : parent.View;
			return root == null ? null : root.FindViewById(id) as ViewGroup;
		}

		public FragmentTransaction BeginTransaction() { return new FragmentTransaction(this); }
		public int BackStackEntryCount { get { return backStack.Count; } }
		public IBackStackEntry GetBackStackEntryAt(int index) { return backStack[index]; }

		public Fragment FindFragmentByTag(string tag)
		{
			return active.Where(f => f.Added).Concat(active).FirstOrDefault(f => f.Tag == tag);
		}

		internal void Enqueue(FragmentTransaction ft)
		{
			pending.Add(ft);
			Phone.Post(() => ExecutePendingTransactions());
		}

		internal bool ExecutePendingTransactions()
		{
			bool any = pending.Count > 0;
			while (pending.Count > 0) {
				var ft = pending[0];
				pending.RemoveAt(0);
				ft.Run(this);
				if (ft.AddToBackStackCalled)
					backStack.Add(ft);
			}
			MoveAll();
			return any;
		}

		public void PopBackStack() { Phone.Post(() => PopBackStackImmediate()); }

		public bool PopBackStackImmediate()
		{
			ExecutePendingTransactions();
			if (backStack.Count == 0)
				return false;
			var ft = backStack[backStack.Count - 1];
			backStack.RemoveAt(backStack.Count - 1);
			ft.Reverse(this);
			MoveAll();
			return true;
		}

		internal void Attach(Fragment f, int containerId, string tag)
		{
			if (!active.Contains(f))
				active.Add(f);
			f.FragmentManager = this;
			f.ParentFragment = parent;
			f.Added = true;
			f.InBackStack = false;
			if (containerId != 0)
				f.ContainerId = containerId;
			if (tag != null)
				f.Tag = tag;
		}

		internal void Detach(Fragment f, bool keep)
		{
			f.Added = false;
			f.InBackStack = keep;
		}

		internal IEnumerable<Fragment> InContainer(int containerId) { return active.Where(f => f.Added && f.ContainerId == containerId).ToList(); }

		internal void SetHostState(int state)
		{
			hostState = state;
			if (state >= 2)
				ExecutePendingTransactions();
			MoveAll();
		}

		/// <summary>Each fragment goes to the state its host allows: removed ones to nothing, back-stacked ones to created.</summary>
		void MoveAll()
		{
			foreach (var f in active.ToList()) {
				int target = f.Added ? hostState : f.InBackStack ? Math.Min(1, hostState) : 0;
				f.MoveTo(target);
				if (target == 0 && !f.Added)
					active.Remove(f);
			}
		}

		internal IEnumerable<Fragment> MenuFragments() { return active.Where(f => f.Added).ToList().SelectMany(f => f.MenuFragments()); }
		internal IEnumerable<Fragment> Shown { get { return active.Where(f => f.Added && !f.Hidden && f.State >= 2); } }

		public interface IBackStackEntry
		{
			string Name { get; }
		}
	}

	public class FragmentTransaction : Java.Lang.Object, FragmentManager.IBackStackEntry
	{
		enum Op { Add, Remove, Hide, Show, Replace }
		readonly FragmentManager manager;
		readonly List<Tuple<Op, Fragment, int, string>> ops = new List<Tuple<Op, Fragment, int, string>>();
		// What Run did, so a pop can undo it: (added?, fragment) for adds/removes and hides/shows.
		readonly List<Tuple<Op, Fragment>> done = new List<Tuple<Op, Fragment>>();
		internal bool AddToBackStackCalled;

		internal FragmentTransaction(FragmentManager manager) { this.manager = manager; }

		public string Name { get; private set; }
		internal bool HasOps { get { return ops.Count > 0; } }

		FragmentTransaction Do(Op op, Fragment f, int container, string tag) { ops.Add(Tuple.Create(op, f, container, tag)); return this; }
		public FragmentTransaction Add(int containerViewId, Fragment fragment, string tag) { return Do(Op.Add, fragment, containerViewId, tag); }
		public FragmentTransaction Add(int containerViewId, Fragment fragment) { return Do(Op.Add, fragment, containerViewId, null); }
		public FragmentTransaction Add(Fragment fragment, string tag) { return Do(Op.Add, fragment, 0, tag); }
		public FragmentTransaction Replace(int containerViewId, Fragment fragment, string tag) { return Do(Op.Replace, fragment, containerViewId, tag); }
		public FragmentTransaction Replace(int containerViewId, Fragment fragment) { return Do(Op.Replace, fragment, containerViewId, null); }
		public FragmentTransaction Remove(Fragment fragment) { return Do(Op.Remove, fragment, 0, null); }
		public FragmentTransaction Hide(Fragment fragment) { return Do(Op.Hide, fragment, 0, null); }
		public FragmentTransaction Show(Fragment fragment) { return Do(Op.Show, fragment, 0, null); }
		public FragmentTransaction AddToBackStack(string name) { AddToBackStackCalled = true; Name = name; return this; }
		/// <summary>
		/// Animations and transitions are ignored in this stub, unlike Android, which plays them.
		/// </summary>
		public FragmentTransaction SetCustomAnimations(int enter, int exit, int popEnter, int popExit) { return this; }
		public FragmentTransaction SetTransition(FragmentTransit transit) { return this; }
		/// <summary>
		/// In this stub Commit always returns 0, and it may be called again on the same
		/// transaction. Android instead returns the back-stack entry id or a negative number, and
		/// it throws if commit was already called.
		/// </summary>
		public int Commit() { manager.Enqueue(this); return 0; }

		internal void Run(FragmentManager fm)
		{
			foreach (var op in ops) {
				switch (op.Item1) {
				case Op.Replace:
					foreach (var old in fm.InContainer(op.Item3)) {
						fm.Detach(old, AddToBackStackCalled);
						done.Add(Tuple.Create(Op.Remove, old));
					}
					goto case Op.Add;
				case Op.Add:
					fm.Attach(op.Item2, op.Item3, op.Item4);
					done.Add(Tuple.Create(Op.Add, op.Item2));
					break;
				case Op.Remove:
					fm.Detach(op.Item2, AddToBackStackCalled);
					done.Add(Tuple.Create(Op.Remove, op.Item2));
					break;
				case Op.Hide:
				case Op.Show:
					op.Item2.SetHidden(op.Item1 == Op.Hide);
					done.Add(Tuple.Create(op.Item1, op.Item2));
					break;
				}
			}
		}

		internal void Reverse(FragmentManager fm)
		{
			for (int i = done.Count - 1; i >= 0; i--) {
				var f = done[i].Item2;
				switch (done[i].Item1) {
				case Op.Add: fm.Detach(f, false); break;
				case Op.Remove: fm.Attach(f, 0, null); break;
				case Op.Hide: f.SetHidden(false); break;
				case Op.Show: f.SetHidden(true); break;
				}
			}
		}
	}
}
