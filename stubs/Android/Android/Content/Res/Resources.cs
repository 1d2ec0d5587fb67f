// Stand-in for Mono.Android's Android.Content.Res.Resources: maps the app's generated resource ids
// (its class "Resource", read by reflection) to the resource files copied beside the program as
// Resources/<type>/<name>.xml and Resources/values/strings.xml.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace Android.Content.Res
{
	public class Resources : Java.Lang.Object
	{
		public static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";
		static readonly Dictionary<string, string> systemStrings = new Dictionary<string, string> { { "Ok", "OK" }, { "Cancel", "Cancel" } };

		readonly Dictionary<string, Dictionary<int, string>> byId = new Dictionary<string, Dictionary<int, string>>();
		readonly Dictionary<string, Dictionary<string, int>> byName = new Dictionary<string, Dictionary<string, int>>();
		readonly Dictionary<string, string> strings = new Dictionary<string, string>();
		readonly string root;

		internal Resources(Assembly app)
		{
			var resource = app.GetTypes().FirstOrDefault(t => t.Name == "Resource" && !t.IsNested && t.GetNestedType("Layout") != null);
			if (resource != null)
				Index(resource, "");
			Index(typeof(Android.Resource), "android:");
			var places = new List<string> { AppDomain.CurrentDomain.BaseDirectory };
			try {
				places.Insert(0, Path.GetDirectoryName(app.Location));
				places.Add(Path.GetDirectoryName(new Uri(app.CodeBase).LocalPath));
			} catch (Exception) {
			}
			root = places.Select(p => Path.Combine(p ?? "", "Resources")).FirstOrDefault(Directory.Exists) ?? "Resources";
			var values = Path.Combine(root, "values", "strings.xml");
			if (File.Exists(values))
				foreach (var s in XDocument.Load(values).Root.Elements("string"))
					strings[(string)s.Attribute("name")] = s.Value;
		}

		void Index(Type resource, string prefix)
		{
			foreach (var nested in resource.GetNestedTypes()) {
				string type = prefix + nested.Name.ToLowerInvariant();
				Dictionary<int, string> ids;
				if (!byId.TryGetValue(type, out ids)) {
					byId[type] = ids = new Dictionary<int, string>();
					byName[type] = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
				}
				foreach (var f in nested.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(int))) {
					int id = (int)f.GetValue(null);
					ids[id] = f.Name;
					byName[type][f.Name] = id;
				}
			}
		}

		/// <summary>The name of a resource id of the given type ("layout", "id", ...), or null.</summary>
		internal string NameOf(string type, int id)
		{
			string name;
			Dictionary<int, string> ids;
			if (byId.TryGetValue(type, out ids) && ids.TryGetValue(id, out name))
				return name;
			if (byId.TryGetValue("android:" + type, out ids) && ids.TryGetValue(id, out name))
				return "android:" + name;
			return null;
		}

		internal IEnumerable<int> Ids(string type)
		{
			Dictionary<int, string> ids;
			return byId.TryGetValue(type, out ids) ? ids.Keys.ToList() : new List<int>();
		}

		/// <summary>The id of a reference such as "@+id/name", "@id/name" or "@android:id/list"; 0 when unknown.</summary>
		internal int IdOf(string reference)
		{
			var r = reference.TrimStart('@').Replace("+", "");
			var type = r.Substring(0, r.IndexOf('/'));
			var name = r.Substring(r.IndexOf('/') + 1);
			Dictionary<string, int> names;
			int id;
			return byName.TryGetValue(type, out names) && names.TryGetValue(name, out id) ? id : 0;
		}

		/// <summary>The XML file behind a layout, menu or xml resource id.</summary>
		internal XElement Load(string type, int id)
		{
			var name = NameOf(type, id);
			if (name == null)
				throw new InvalidOperationException("No " + type + " resource with id " + id);
			var file = Path.Combine(root, type, name + ".xml");
			if (!File.Exists(file))
				throw new FileNotFoundException("Resource file missing: " + file);
			return XDocument.Load(file).Root;
		}

		/// <summary>Resolves text from a resource file: "@string/x" (or "@android:string/x") or literal text.</summary>
		internal string Text(string raw)
		{
			if (raw == null || !raw.StartsWith("@"))
				return raw;
			var name = raw.Substring(raw.IndexOf('/') + 1);
			string s;
			if (raw.StartsWith("@android:"))
				return systemStrings.TryGetValue(name, out s) ? s : name;
			return strings.TryGetValue(name, out s) ? s : raw;
		}

		public string GetString(int id)
		{
			var name = NameOf("string", id);
			if (name == null)
				throw new InvalidOperationException("No string resource with id " + id);
			return name.StartsWith("android:") ? Text("@android:string/" + name.Substring(8)) : Text("@string/" + name);
		}

		public Android.Graphics.Drawables.Drawable GetDrawable(int id)
		{
			// An unknown id still yields a drawable, named by the id's digits, unlike Android,
			// which throws Resources.NotFoundException.
			return new Android.Graphics.Drawables.Drawable(NameOf("drawable", id) ?? id.ToString());
		}
	}
}

namespace Android
{
	/// <summary>Android's own resource ids the app names (android.R).</summary>
	public sealed class Resource
	{
		public sealed class Id
		{
			public const int Content = 16908290;
			public const int Edit = 16908291;
			public const int Empty = 16908292;
			public const int List = 16908298;
			public const int Text1 = 16908308;
			public const int Home = 16908332;
		}

		public sealed class String
		{
			public const int Cancel = 17039360;
			public const int Ok = 17039370;
		}

		public sealed class Drawable
		{
			public const int IcMenuHelp = 17301568;
		}

		public sealed class Layout
		{
			public const int SimpleSpinnerItem = 17367048;
			public const int SimpleSpinnerDropDownItem = 17367049;
		}
	}
}
