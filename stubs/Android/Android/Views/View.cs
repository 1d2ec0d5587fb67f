// Stand-in for Mono.Android's Android.Views: views, the layout inflater that builds them from the
// app's layout files, menus and key events. Nothing is drawn; the Device prints the view tree.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Content.Res;

namespace Android.Views
{
	public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }
	public enum Keycode { Unknown = 0, Back = 4, Enter = 66 }
	public enum KeyEventActions { Down = 0, Up = 1, Multiple = 2 }
	[Flags]
	public enum GravityFlags { Top = 48 }

	public class KeyEvent : Java.Lang.Object
	{
		public KeyEvent(KeyEventActions action, Keycode code) { Action = action; KeyCode = code; }
		public KeyEventActions Action { get; private set; }
		public Keycode KeyCode { get; private set; }
		public string Characters { get; set; }
	}

	public class View : Java.Lang.Object
	{
		/// <summary>
		/// Every view starts clickable here, and ViewGroup, TextView and ImageView turn it off; in
		/// Android a plain View starts not clickable.
		/// </summary>
		public View(Context context) { Context = context; Clickable = true; }
		public View(Context context, Android.Util.IAttributeSet attrs) : this(context) { }

		public Context Context { get; private set; }
		public virtual int Id { get; set; }
		/// <summary>The id's name in the layout file it came from ("login_form").</summary>
		internal string IdName;
		public Java.Lang.Object Tag { get; set; }
		public ViewStates Visibility { get; set; }
		public bool Clickable { get; set; }
		public ViewGroup Parent { get; internal set; }
		/// <summary>
		/// Always null; Android gives the window's token once the view is attached.
		/// </summary>
		public Android.OS.IBinder WindowToken { get { return null; } }
		public event EventHandler Click;
		public event EventHandler<KeyEventArgs> KeyPress;

		public View FindViewById(int id) { return Find(id); }
		public T FindViewById<T>(int id) where T : View { return (T)Find(id); }
		internal virtual View Find(int id) { return Id == id && id != 0 ? this : null; }
		internal virtual IEnumerable<View> Children { get { return Enumerable.Empty<View>(); } }
		internal bool HasClickHandler { get { return Click != null; } }

		/// <summary>
		/// Always true and moves no focus; Android answers whether the view took focus.
		/// </summary>
		public bool RequestFocus() { return true; }
		public void SetPadding(int left, int top, int right, int bottom) { }
		public ViewPropertyAnimator Animate() { return new ViewPropertyAnimator(); }

		/// <summary>A tap: what the view does for it, then its click listeners.</summary>
		internal virtual void PerformClick() { Click?.Invoke(this, EventArgs.Empty); }

		/// <summary>A key typed while this view has focus; true when a listener handled it.</summary>
		internal bool DispatchKey(KeyEvent e)
		{
			var args = new KeyEventArgs(false, e.KeyCode, e);
			KeyPress?.Invoke(this, args);
			return args.Handled;
		}

		public class KeyEventArgs : EventArgs
		{
			public KeyEventArgs(bool handled, Keycode keyCode, KeyEvent e) { Handled = handled; KeyCode = keyCode; Event = e; }
			public bool Handled { get; set; }
			public Keycode KeyCode { get; private set; }
			public KeyEvent Event { get; private set; }
		}
	}

	public class ViewGroup : View
	{
		readonly List<View> children = new List<View>();
		public ViewGroup(Context context) : base(context) { Clickable = false; }
		public ViewGroup(Context context, Android.Util.IAttributeSet attrs) : this(context) { }

		public void AddView(View child)
		{
			// A child that already has a parent is moved here; Android throws instead.
			if (child.Parent != null)
				child.Parent.RemoveView(child);
			children.Add(child);
			child.Parent = this;
		}

		public void RemoveView(View child) { if (children.Remove(child)) child.Parent = null; }
		public void RemoveAllViews() { foreach (var c in children.ToList()) RemoveView(c); }
		internal override IEnumerable<View> Children { get { return children; } }

		internal override View Find(int id)
		{
			return base.Find(id) ?? children.Select(c => c.Find(id)).FirstOrDefault(v => v != null);
		}
	}

	/// <summary>Animations take no time: the end action runs as the next UI work.</summary>
	public class ViewPropertyAnimator : Java.Lang.Object
	{
		public ViewPropertyAnimator SetDuration(long duration) { return this; }
		public ViewPropertyAnimator Alpha(float value) { return this; }
		public ViewPropertyAnimator WithEndAction(Java.Lang.Runnable action) { Android.App.Phone.Post(action.Run); return this; }
	}

	public class ContextThemeWrapper : ContextWrapper
	{
		public ContextThemeWrapper() { }
		/// <summary>
		/// The theme is ignored.
		/// </summary>
		public ContextThemeWrapper(Context baseContext, int themeResId) : base(baseContext) { }
	}

	public class LayoutInflater : Java.Lang.Object
	{
		readonly Context context;
		public LayoutInflater(Context context) { this.context = context; }

		/// <summary>Builds the view tree of the app's layout file for this id.</summary>
		public View Inflate(int resource, ViewGroup root, bool attachToRoot)
		{
			View view;
			if (resource == Android.Resource.Layout.SimpleSpinnerItem || resource == Android.Resource.Layout.SimpleSpinnerDropDownItem)
				view = new Android.Widget.TextView(context) { Id = Android.Resource.Id.Text1, IdName = "text1" };
			else
				view = Build(Android.App.Phone.Res.Load("layout", resource), context);
			if (root != null && attachToRoot) {
				root.AddView(view);
				return root;
			}
			return view;
		}

		static readonly string[] namespaces = { "Android.Widget.", "Android.Views.", "Android.Webkit." };

		internal static View Build(XElement e, Context context)
		{
			var res = Android.App.Phone.Res;
			var ns = Resources.AndroidNs;
			// Attributes on the include element itself, such as an id that would replace the
			// included root's, are ignored here, unlike Android.
			if (e.Name.LocalName == "include") {
				var layout = res.IdOf((string)e.Attribute("layout"));
				return Build(res.Load("layout", layout), context);
			}
			var name = e.Name.LocalName;
			Type type = name.Contains('.') ? AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).FirstOrDefault(t => t != null)
				: namespaces.Select(n => typeof(View).Assembly.GetType(n + name)).FirstOrDefault(t => t != null);
			// An unknown tag becomes a FrameLayout when it has children, else a plain View;
			// Android's inflater throws instead.
			if (type == null || !typeof(View).IsAssignableFrom(type))
				type = e.HasElements ? typeof(Android.Widget.FrameLayout) : typeof(View);
			var ctor = type.GetConstructor(new[] { typeof(Context), typeof(Android.Util.IAttributeSet) });
			var view = ctor != null ? (View)ctor.Invoke(new object[] { context, null }) : (View)Activator.CreateInstance(type, context);
			var id = (string)e.Attribute(ns + "id");
			if (id != null) {
				view.Id = res.IdOf(id);
				view.IdName = id.Substring(id.IndexOf('/') + 1);
			}
			switch ((string)e.Attribute(ns + "visibility")) {
			case "gone": view.Visibility = ViewStates.Gone; break;
			case "invisible": view.Visibility = ViewStates.Invisible; break;
			}
			var text = view as Android.Widget.TextView;
			if (text != null) {
				text.Text = res.Text((string)e.Attribute(ns + "text"));
				text.Hint = res.Text((string)e.Attribute(ns + "hint"));
			}
			var check = view as Android.Widget.CheckBox;
			if (check != null)
				check.Checked = (string)e.Attribute(ns + "checked") == "true";
			var image = view as Android.Widget.ImageView;
			if (image != null && e.Attribute(ns + "src") != null)
				image.Drawable = new Android.Graphics.Drawables.Drawable(((string)e.Attribute(ns + "src")).Split('/').Last());
			var group = view as ViewGroup;
			if (group != null)
				foreach (var child in e.Elements())
					group.AddView(Build(child, context));
			return view;
		}
	}

	public interface IMenu
	{
		IMenuItem FindItem(int id);
		int Size();
		IMenuItem GetItem(int index);
	}

	public interface IMenuItem
	{
		int ItemId { get; }
		bool IsVisible { get; }
		IMenuItem SetVisible(bool visible);
		IMenuItem SetTitle(string title);
	}

	internal class Menu : Java.Lang.Object, IMenu
	{
		internal readonly List<MenuItem> Items = new List<MenuItem>();
		public IMenuItem FindItem(int id) { return Items.FirstOrDefault(i => i.ItemId == id); }
		public int Size() { return Items.Count; }
		public IMenuItem GetItem(int index) { return Items[index]; }
	}

	internal class MenuItem : Java.Lang.Object, IMenuItem
	{
		public int ItemId { get; set; }
		internal string IdName;
		internal string Title;
		public bool IsVisible { get; set; }
		public IMenuItem SetVisible(bool visible) { IsVisible = visible; return this; }
		public IMenuItem SetTitle(string title) { Title = title; return this; }
	}

	public class MenuInflater : Java.Lang.Object
	{
		/// <summary>Adds the items of the app's menu file (Resources/menu/name.xml) to the menu.</summary>
		public void Inflate(int menuRes, IMenu menu)
		{
			var res = Android.App.Phone.Res;
			var ns = Resources.AndroidNs;
			// Items of submenus join the same flat list; Android nests them in submenus.
			foreach (var item in res.Load("menu", menuRes).Descendants("item")) {
				var id = (string)item.Attribute(ns + "id") ?? "@+id/none";
				((Menu)menu).Items.Add(new MenuItem {
					ItemId = res.IdOf(id), IdName = id.Substring(id.IndexOf('/') + 1),
					Title = res.Text((string)item.Attribute(ns + "title")) ?? id,
					IsVisible = (string)item.Attribute(ns + "visible") != "false"
				});
			}
		}
	}
}

namespace Android.Views.InputMethods
{
	public enum HideSoftInputFlags { None = 0 }
	public enum ImeAction { ImeNull = 0, Done = 6 }

	/// <summary>There is no on-screen keyboard here, so hiding it always succeeds.</summary>
	public class InputMethodManager : Java.Lang.Object
	{
		public bool HideSoftInputFromWindow(Android.OS.IBinder windowToken, HideSoftInputFlags flags) { return true; }
	}
}

namespace Android.OS
{
	public interface IBinder { }
}

namespace Android.Util
{
	public interface IAttributeSet { }
	public enum ComplexUnitType { Px = 0, Dip = 1, Sp = 2 }
}
