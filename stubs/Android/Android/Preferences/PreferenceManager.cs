// Stand-in for Mono.Android's Android.Preferences.PreferenceManager (default shared preferences):
// the Android host is not on this machine. Each preference file is XML under Folder, in the form
// Android writes (<map><string name="k">v</string><int name="k" value="1" />...</map>).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.Content;

namespace Android.Preferences
{
	public partial class PreferenceManager
	{
		static readonly Dictionary<string, SharedPreferences> opened = new Dictionary<string, SharedPreferences>();

		/// <summary>Where the host keeps preference files: shared_prefs in the Personal folder unless the host points it elsewhere.</summary>
		public static string Folder { get; set; } = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "shared_prefs");

		public static ISharedPreferences GetDefaultSharedPreferences(Context context)
		{
			// The context is ignored and the file name is fixed; Android names the default file
			// after the app's package.
			return Open("default_preferences");
		}

		internal static ISharedPreferences Open(string name)
		{
			string path = Path.Combine(Folder, name + ".xml");
			lock (opened) {
				SharedPreferences preferences;
				if (!opened.TryGetValue(path, out preferences))
					opened[path] = preferences = new SharedPreferences(path);
				return preferences;
			}
		}

		class SharedPreferences : ISharedPreferences
		{
			readonly string path;
			readonly Dictionary<string, object> values = new Dictionary<string, object>();

			public SharedPreferences(string path)
			{
				this.path = path;
				if (!File.Exists(path))
					return;
				foreach (var e in XDocument.Load(path).Root.Elements()) {
					string name = (string)e.Attribute("name"), value = (string)e.Attribute("value");
					// Entries of other kinds, such as Android's long and string-set entries, are
					// skipped, so those keys read as absent.
					switch (e.Name.LocalName) {
					case "string": values[name] = e.Value; break;
					case "boolean": values[name] = bool.Parse(value); break;
					case "int": values[name] = int.Parse(value, CultureInfo.InvariantCulture); break;
					case "float": values[name] = float.Parse(value, CultureInfo.InvariantCulture); break;
					}
				}
			}

			public IDictionary<string, object> All {
				get { lock (values) return new Dictionary<string, object>(values); }
			}

			public bool Contains(string key) { lock (values) return values.ContainsKey(key); }

			/// <summary>A value stored under another type throws, as Android's ClassCastException.</summary>
			T Get<T>(string key, T defValue)
			{
				object value;
				lock (values)
					if (!values.TryGetValue(key, out value))
						return defValue;
				if (value != null && !(value is T))
					throw new InvalidCastException(value.GetType().Name + " stored under " + key + " cannot be read as " + typeof(T).Name);
				return (T)value;
			}

			public string GetString(string key, string defValue) { return Get(key, defValue); }
			public bool GetBoolean(string key, bool defValue) { return Get(key, defValue); }
			public int GetInt(string key, int defValue) { return Get(key, defValue); }
			public float GetFloat(string key, float defValue) { return Get(key, defValue); }

			public ISharedPreferencesEditor Edit() { return new Editor(this); }

			bool Write(Dictionary<string, object> changes)
			{
				lock (values) {
					foreach (var change in changes) {
						if (change.Value == null)
							values.Remove(change.Key);
						else
							values[change.Key] = change.Value;
					}
					var map = new XElement("map", values.Select(v => v.Value is string
						? new XElement("string", new XAttribute("name", v.Key), v.Value)
						: new XElement(v.Value is bool ? "boolean" : v.Value is int ? "int" : "float",
							new XAttribute("name", v.Key), new XAttribute("value", string.Format(CultureInfo.InvariantCulture, "{0}", v.Value).ToLowerInvariant()))));
					try {
						Directory.CreateDirectory(Path.GetDirectoryName(path));
						File.WriteAllText(path + ".tmp", new XDocument(map).ToString());
						if (File.Exists(path))
							File.Delete(path);
						File.Move(path + ".tmp", path);
						return true;
					} catch (IOException) {
						return false;
					} catch (UnauthorizedAccessException) {
						return false;
					}
				}
			}

			class Editor : ISharedPreferencesEditor
			{
				readonly SharedPreferences owner;
				readonly Dictionary<string, object> changes = new Dictionary<string, object>();

				public Editor(SharedPreferences owner) { this.owner = owner; }

				ISharedPreferencesEditor Put(string key, object value) { changes[key] = value; return this; }

				public ISharedPreferencesEditor PutString(string key, string value) { return Put(key, value); }
				public ISharedPreferencesEditor PutBoolean(string key, bool value) { return Put(key, value); }
				public ISharedPreferencesEditor PutInt(string key, int value) { return Put(key, value); }
				public ISharedPreferencesEditor PutFloat(string key, float value) { return Put(key, value); }
				public ISharedPreferencesEditor Remove(string key) { return Put(key, null); }
				public bool Commit() { return owner.Write(changes); }
				/// <summary>
				/// Writes to disk before returning, like Commit; Android's Apply updates memory at
				/// once and writes in the background.
				/// </summary>
				public void Apply() { Commit(); }
			}
		}
	}
}
