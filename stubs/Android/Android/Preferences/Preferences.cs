// Stand-in for Mono.Android's preference screens: PreferenceActivity, PreferenceFragment and the
// preferences built from the app's Resources/xml file, read and written through the default shared
// preferences (PreferenceManager); PreferenceManager.SetDefaultValues applies the file's defaults.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Android.Preferences
{
	public partial class PreferenceManager
	{
		/// <summary>Writes each default of the preferences file whose key holds no value yet; without readAgain only the first time.</summary>
		public static void SetDefaultValues(Context context, int resId, bool readAgain)
		{
			var flags = Open("_has_set_default_values");
			if (!readAgain && flags.GetBoolean("_has_set_default_values", false))
				return;
			var prefs = GetDefaultSharedPreferences(context);
			foreach (var p in Preference.Inflate(context, resId))
				if (p.DefaultValue != null && !prefs.Contains(p.Key))
					p.SetValue(p.DefaultValue);
			flags.Edit().PutBoolean("_has_set_default_values", true).Commit();
		}
	}

	/// <summary>
	/// Empty here, unlike Android's, which can load and show preference screens itself through
	/// AddPreferencesFromResource.
	/// </summary>
	public class PreferenceActivity : Activity
	{
	}

	public class PreferenceScreen : Java.Lang.Object
	{
		internal readonly List<Preference> Preferences = new List<Preference>();
		public Preference FindPreference(string key) { return Preferences.FirstOrDefault(p => p.Key == key); }
	}

	/// <summary>Shows its preferences as a list; tapping one edits it.</summary>
	public class PreferenceFragment : Fragment
	{
		public PreferenceScreen PreferenceScreen { get; private set; }

		public void AddPreferencesFromResource(int preferencesResId)
		{
			if (PreferenceScreen == null)
				PreferenceScreen = new PreferenceScreen();
			PreferenceScreen.Preferences.AddRange(Preference.Inflate(Activity, preferencesResId));
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			var list = new ListView(Activity) { Id = Android.Resource.Id.List, IdName = "list" };
			list.Adapter = new Rows(PreferenceScreen);
			return list;
		}

		class Rows : BaseAdapter
		{
			readonly PreferenceScreen screen;
			public Rows(PreferenceScreen screen) { this.screen = screen; }
			public override int Count { get { return screen == null ? 0 : screen.Preferences.Count; } }
			public override long GetItemId(int position) { return position; }

			public override View GetView(int position, View convertView, ViewGroup parent)
			{
				var p = screen.Preferences[position];
				var row = new LinearLayout(parent.Context);
				row.AddView(new TextView(parent.Context) { Text = p.Title, IdName = "title" });
				row.AddView(new TextView(parent.Context) { Text = p.Summary, IdName = "summary" });
				row.AddView(new TextView(parent.Context) { Text = p.ValueText(), IdName = p.Key });
				row.Click += (s, e) => p.PerformClick();
				return row;
			}
		}
	}

	public class Preference : Java.Lang.Object
	{
		public Preference(Context context) { Context = context; }
		/// <summary>
		/// The attributes are ignored; Inflate sets key, title, summary and default afterwards,
		/// where Android reads them from the attributes in the constructor.
		/// </summary>
		public Preference(Context context, Android.Util.IAttributeSet attrs) : this(context) { }

		public Context Context { get; private set; }
		public string Key { get; set; }
		public string Title { get; set; }
		public string Summary { get; set; }
		internal string DefaultValue;
		public event EventHandler<PreferenceChangeEventArgs> PreferenceChange;

		protected ISharedPreferences SharedPreferences { get { return PreferenceManager.GetDefaultSharedPreferences(Context); } }

		protected internal virtual string GetPersistedString(string defaultReturnValue) { return SharedPreferences.GetString(Key, defaultReturnValue); }
		protected internal virtual bool PersistString(string value) { return SharedPreferences.Edit().PutString(Key, value).Commit(); }
		protected int GetPersistedInt(int defaultReturnValue) { return SharedPreferences.GetInt(Key, defaultReturnValue); }
		protected bool PersistInt(int value) { return SharedPreferences.Edit().PutInt(Key, value).Commit(); }

		/// <summary>The stored value as text, for the screen.</summary>
		internal virtual string ValueText() { return SharedPreferences.Contains(Key) ? GetPersistedString(null) : null; }
		internal virtual void SetValue(string value) { PersistString(value); }
		internal virtual void PerformClick() { }

		/// <summary>Asks the change listeners; the new value is kept unless one of them refuses it.</summary>
		internal bool CallChangeListener(string newValue)
		{
			var args = new PreferenceChangeEventArgs(true, this, new Boxed(newValue));
			PreferenceChange?.Invoke(this, args);
			return args.Handled;
		}

		/// <summary>Builds the preferences of a Resources/xml file, categories flattened.</summary>
		internal static List<Preference> Inflate(Context context, int resId)
		{
			var ns = Resources.AndroidNs;
			var list = new List<Preference>();
			// Only elements with an android:key become preferences; Android also builds categories
			// and keyless preferences.
			foreach (var e in Android.App.Phone.Res.Load("xml", resId).Descendants().Where(d => (string)d.Attribute(ns + "key") != null)) {
				var name = e.Name.LocalName;
				var type = name.Contains('.') ? AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).FirstOrDefault(t => t != null)
					: typeof(Preference).Assembly.GetType("Android.Preferences." + name);
				// An unknown element name falls back to a text preference; Android's inflater
				// throws instead.
				if (type == null || !typeof(Preference).IsAssignableFrom(type))
					type = typeof(EditTextPreference);
				var ctor = type.GetConstructor(new[] { typeof(Context), typeof(Android.Util.IAttributeSet) });
				var p = ctor != null ? (Preference)ctor.Invoke(new object[] { context, null }) : (Preference)Activator.CreateInstance(type, context);
				p.Key = (string)e.Attribute(ns + "key");
				p.Title = Android.App.Phone.Res.Text((string)e.Attribute(ns + "title"));
				p.Summary = Android.App.Phone.Res.Text((string)e.Attribute(ns + "summary"));
				p.DefaultValue = Android.App.Phone.Res.Text((string)e.Attribute(ns + "defaultValue"));
				list.Add(p);
			}
			return list;
		}

		public class PreferenceChangeEventArgs : EventArgs
		{
			public PreferenceChangeEventArgs(bool handled, Preference preference, Java.Lang.Object newValue) { Handled = handled; Preference = preference; NewValue = newValue; }
			public bool Handled { get; set; }
			public Preference Preference { get; private set; }
			public Java.Lang.Object NewValue { get; private set; }
		}

		class Boxed : Java.Lang.Object
		{
			readonly string value;
			public Boxed(string value) { this.value = value; }
			public override string ToString() { return value; }
		}
	}

	/// <summary>Edited in a dialog holding a text field (id android:id/edit).</summary>
	public class EditTextPreference : Preference
	{
		public EditTextPreference(Context context) : base(context) { }
		public EditTextPreference(Context context, Android.Util.IAttributeSet attrs) : base(context) { }
		public EditTextPreference(Context context, Android.Util.IAttributeSet attrs, int defStyle) : base(context) { }

		internal override void PerformClick()
		{
			var edit = new EditText(Context) { Id = Android.Resource.Id.Edit, IdName = "edit", Text = GetPersistedString(DefaultValue) };
			new AlertDialog.Builder(Context).SetTitle(Title).SetView(edit)
				.SetPositiveButton(Android.Resource.String.Ok, (s, e) => {
					if (CallChangeListener(edit.Text))
						PersistString(edit.Text);
				})
				.SetNegativeButton(Android.Resource.String.Cancel, null)
				.Show();
		}
	}

	/// <summary>
	/// Edited as free text like its base class; Android offers the entries of a list to choose
	/// from.
	/// </summary>
	public class ListPreference : EditTextPreference
	{
		public ListPreference(Context context) : base(context) { }
		public ListPreference(Context context, Android.Util.IAttributeSet attrs) : base(context) { }
	}

	/// <summary>A tap toggles it.</summary>
	public class CheckBoxPreference : Preference
	{
		public CheckBoxPreference(Context context) : base(context) { }
		public CheckBoxPreference(Context context, Android.Util.IAttributeSet attrs) : base(context) { }

		bool Checked { get { return SharedPreferences.GetBoolean(Key, DefaultValue == "true"); } }
		internal override string ValueText() { return Checked ? "[x]" : "[ ]"; }
		internal override void SetValue(string value) { SharedPreferences.Edit().PutBoolean(Key, bool.Parse(value)).Commit(); }

		internal override void PerformClick()
		{
			var value = (!Checked).ToString().ToLowerInvariant();
			if (CallChangeListener(value))
				SetValue(value);
		}
	}
}
