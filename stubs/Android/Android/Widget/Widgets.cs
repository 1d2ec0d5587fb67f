// Stand-in for Mono.Android's Android.Widget: text fields, buttons, lists and their adapters,
// spinners and popup menus, holding their state so the Device can show and operate them.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Views;
using Android.Views.InputMethods;

namespace Android.Widget
{
	public enum ChoiceMode { None = 0, Single = 1, Multiple = 2 }

	public class TextView : View
	{
		public TextView(Context context) : base(context) { Clickable = false; }
		public TextView(Context context, Android.Util.IAttributeSet attrs) : this(context) { }
		public virtual string Text { get; set; }
		public string Hint { get; set; }
		/// <summary>The error shown beside the field; null when there is none.</summary>
		public string Error { get; set; }
		public event EventHandler<EditorActionEventArgs> EditorAction;

		public void SetText(int resId) { Text = Context.GetString(resId); }
		/// <summary>
		/// This and SetTextSize do nothing here; Android changes how the text is drawn.
		/// </summary>
		public void SetTypeface(Android.Graphics.Typeface typeface, Android.Graphics.TypefaceStyle style) { }
		public void SetTextSize(Android.Util.ComplexUnitType unit, float size) { }

		/// <summary>The keyboard's action key (Enter on a hardware keyboard reports ImeNull).</summary>
		internal bool PerformEditorAction(ImeAction action)
		{
			var args = new EditorActionEventArgs(false, action, null);
			EditorAction?.Invoke(this, args);
			return args.Handled;
		}

		public class EditorActionEventArgs : EventArgs
		{
			public EditorActionEventArgs(bool handled, ImeAction actionId, KeyEvent e) { Handled = handled; ActionId = actionId; Event = e; }
			public bool Handled { get; set; }
			public ImeAction ActionId { get; private set; }
			public KeyEvent Event { get; private set; }
		}
	}

	public class EditText : TextView
	{
		public EditText(Context context) : base(context) { Clickable = true; }
		public EditText(Context context, Android.Util.IAttributeSet attrs) : this(context) { }
	}

	public class Button : TextView
	{
		public Button(Context context) : base(context) { Clickable = true; }
		public Button(Context context, Android.Util.IAttributeSet attrs) : this(context) { }
	}

	public class CheckBox : Button
	{
		public CheckBox(Context context) : base(context) { }
		public CheckBox(Context context, Android.Util.IAttributeSet attrs) : this(context) { }
		public bool Checked { get; set; }
		internal override void PerformClick() { Checked = !Checked; base.PerformClick(); }
	}

	public class ImageView : View
	{
		public ImageView(Context context) : base(context) { Clickable = false; }
		public ImageView(Context context, Android.Util.IAttributeSet attrs) : this(context) { }
		internal Android.Graphics.Drawables.Drawable Drawable;
		public void SetImageDrawable(Android.Graphics.Drawables.Drawable drawable) { Drawable = drawable; }
	}

	public class ProgressBar : View
	{
		public ProgressBar(Context context) : base(context) { Clickable = false; Indeterminate = true; }
		public ProgressBar(Context context, Android.Util.IAttributeSet attrs) : this(context) { }
		public bool Indeterminate { get; set; }
		public int Max { get; set; }
		public int Progress { get; set; }
	}

	public class FrameLayout : ViewGroup
	{
		public FrameLayout(Context context) : base(context) { }
		public FrameLayout(Context context, Android.Util.IAttributeSet attrs) : this(context) { }
	}

	public class LinearLayout : ViewGroup
	{
		public LinearLayout(Context context) : base(context) { }
		public LinearLayout(Context context, Android.Util.IAttributeSet attrs) : this(context) { }
	}

	public class RelativeLayout : ViewGroup
	{
		public RelativeLayout(Context context) : base(context) { }
		public RelativeLayout(Context context, Android.Util.IAttributeSet attrs) : this(context) { }
	}

	public class ScrollView : FrameLayout
	{
		public ScrollView(Context context) : base(context) { }
		public ScrollView(Context context, Android.Util.IAttributeSet attrs) : this(context) { }
	}

	public abstract class BaseAdapter : Java.Lang.Object
	{
		public abstract int Count { get; }
		public abstract long GetItemId(int position);
		public abstract View GetView(int position, View convertView, ViewGroup parent);
		public virtual int GetItemViewType(int position) { return 0; }
		public virtual int ViewTypeCount { get { return 1; } }
		public virtual bool IsEnabled(int position) { return true; }
		/// <summary>Lists ask their adapter again each time they are shown, so there is nothing to do.</summary>
		public void NotifyDataSetChanged() { }
		internal virtual object ItemAt(int position) { return null; }
	}

	public class ArrayAdapter<T> : BaseAdapter
	{
		readonly IList<T> items;
		readonly int resource;

		public ArrayAdapter(Context context, int textViewResourceId, IList<T> objects)
		{
			Context = context;
			resource = textViewResourceId;
			items = objects;
		}

		public Context Context { get; private set; }
		public override int Count { get { return items.Count; } }
		public virtual T GetItem(int position) { return items[position]; }
		public int GetPosition(T item) { return items.IndexOf(item); }
		public override long GetItemId(int position) { return position; }
		/// <summary>
		/// Ignored here; Android inflates drop-down rows from this layout.
		/// </summary>
		public void SetDropDownViewResource(int resource) { }
		internal override object ItemAt(int position) { return GetItem(position); }

		/// <summary>A row of the given layout whose text view shows the item's ToString.</summary>
		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			var view = convertView ?? new LayoutInflater(Context).Inflate(resource, parent, false);
			// A layout whose root is not a TextView falls back to its text1 child, and failing
			// that the text is left unset; Android's ArrayAdapter built this way throws.
			var text = view as TextView ?? view.FindViewById<TextView>(Android.Resource.Id.Text1);
			if (text != null)
				text.Text = items[position] == null ? "" : items[position].ToString();
			return view;
		}
	}

	public class AdapterView : ViewGroup
	{
		public AdapterView(Context context) : base(context) { }

		internal BaseAdapter adapter;
		readonly List<View> rows = new List<View>();
		readonly List<int> rowTypes = new List<int>();

		/// <summary>Asks the adapter for every row, handing back the row view it made last time (recycling).</summary>
		internal List<View> LayoutRows()
		{
			int count = adapter == null ? 0 : adapter.Count;
			for (int i = 0; i < count; i++) {
				int type = adapter.GetItemViewType(i);
				View old = i < rows.Count && rowTypes[i] == type ? rows[i] : null;
				var row = adapter.GetView(i, old, this);
				row.Parent = this;
				if (i < rows.Count) {
					rows[i] = row;
					rowTypes[i] = type;
				} else {
					rows.Add(row);
					rowTypes.Add(type);
				}
			}
			return rows.Take(count).ToList();
		}

		public class ItemSelectedEventArgs : EventArgs
		{
			public ItemSelectedEventArgs(AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; }
			public AdapterView Parent { get; private set; }
			public View View { get; private set; }
			public int Position { get; private set; }
			public long Id { get; private set; }
		}
	}

	public class ListView : AdapterView
	{
		public ListView(Context context) : base(context) { }
		public ListView(Context context, Android.Util.IAttributeSet attrs) : this(context) { }
		public BaseAdapter Adapter { get { return adapter; } set { adapter = value; } }
		public ChoiceMode ChoiceMode { get; set; }
		internal string EmptyText;
		/// <summary>
		/// This and SmoothScrollToPosition do nothing, as nothing is drawn or scrolled here.
		/// </summary>
		public void SetSelector(int resId) { }
		public void SmoothScrollToPosition(int position) { }

		/// <summary>A tap on row N: the row's own click listener, as the app's adapters set one.</summary>
		internal void PerformRowClick(int position)
		{
			var rows = LayoutRows();
			if (adapter.IsEnabled(position))
				rows[position].PerformClick();
		}
	}

	public class Spinner : AdapterView
	{
		public Spinner(Context context) : base(context) { SelectedItemPosition = -1; }
		public Spinner(Context context, Android.Util.IAttributeSet attrs) : this(context) { }
		public event EventHandler<ItemSelectedEventArgs> ItemSelected;
		public int SelectedItemPosition { get; private set; }
		public Java.Lang.Object SelectedItem { get { return SelectedItemPosition < 0 ? null : adapter.ItemAt(SelectedItemPosition) as Java.Lang.Object; } }

		/// <summary>Like Android, a spinner given items selects the first and reports it once laid out.</summary>
		public BaseAdapter Adapter {
			get { return adapter; }
			set {
				adapter = value;
				SelectedItemPosition = -1;
				if (value != null && value.Count > 0)
					SetSelection(0);
			}
		}

		/// <summary>
		/// Reports the selection on every call, even when the position is unchanged; Android
		/// reports only a change.
		/// </summary>
		public void SetSelection(int position)
		{
			SelectedItemPosition = position;
			Android.App.Phone.Post(() => ItemSelected?.Invoke(this, new ItemSelectedEventArgs(this, null, position, adapter.GetItemId(position))));
		}
	}

	public class PopupMenu : Java.Lang.Object
	{
		readonly Context context;
		public PopupMenu(Context context, View anchor) { this.context = context; Menu = new Menu(); }
		public IMenu Menu { get; private set; }
		public event EventHandler<MenuItemClickEventArgs> MenuItemClick;
		public void Inflate(int menuRes) { new MenuInflater().Inflate(menuRes, Menu); }
		public void Show() { Android.App.Phone.Popup = this; }
		public void Dismiss() { if (Android.App.Phone.Popup == this) Android.App.Phone.Popup = null; }

		internal void Choose(IMenuItem item)
		{
			Dismiss();
			MenuItemClick?.Invoke(this, new MenuItemClickEventArgs(true, item));
		}

		public class MenuItemClickEventArgs : EventArgs
		{
			public MenuItemClickEventArgs(bool handled, IMenuItem item) { Handled = handled; Item = item; }
			public bool Handled { get; set; }
			public IMenuItem Item { get; private set; }
		}
	}
}
