// Stand-in for Mono.Android's Android.OS: the Android host is not on this machine.
using System.Collections.Generic;

namespace Android.OS
{
	public class Bundle : Java.Lang.Object
	{
		readonly Dictionary<string, object> values = new Dictionary<string, object>();
		internal int Count { get { return values.Count; } }
		internal void Put(string key, object value) { values[key] = value; }
		internal void PutAll(Bundle other) { foreach (var kv in other.values) values[kv.Key] = kv.Value; }
		public void PutString(string key, string value) { values[key] = value; }
		public string GetString(string key) { object v; return values.TryGetValue(key, out v) ? v as string : null; }
		public void PutInt(string key, int value) { values[key] = value; }
		public int GetInt(string key) { return GetInt(key, 0); }
		public int GetInt(string key, int defaultValue) { object v; return values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
		public void PutBoolean(string key, bool value) { values[key] = value; }
		public bool GetBoolean(string key) { return GetBoolean(key, false); }
		public bool GetBoolean(string key, bool defaultValue) { object v; return values.TryGetValue(key, out v) && v is bool ? (bool)v : defaultValue; }
		public bool ContainsKey(string key) { return values.ContainsKey(key); }
		public ICollection<string> KeySet() { return values.Keys; }
		public object Get(string key) { object v; return values.TryGetValue(key, out v) ? v : null; }
	}

	/// <summary>
	/// Only two of Android's version codes exist here.
	/// </summary>
	public enum BuildVersionCodes { IceCreamSandwich = 14, Kitkat = 19 }

	public static class Build
	{
		public static class VERSION
		{
			/// <summary>The phone this stand-in plays runs Android 4.4.</summary>
			public static BuildVersionCodes SdkInt { get { return BuildVersionCodes.Kitkat; } }
		}
	}

	public static class Environment
	{
		public const string DirectoryPictures = "Pictures";

		/// <summary>The phone's shared storage is the folder "sdcard" in the app's home folder.</summary>
		public static Java.IO.File GetExternalStoragePublicDirectory(string type)
		{
			var home = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
			return new Java.IO.File(System.IO.Path.Combine(home, "sdcard", type));
		}
	}
}
