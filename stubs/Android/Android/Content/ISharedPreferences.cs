// Stand-in for Mono.Android's Android.Content.ISharedPreferences: the Android host is not on this
// machine. Typed key/value pairs, changed through an editor and kept in a file.
using System.Collections.Generic;

namespace Android.Content
{
	public interface ISharedPreferences
	{
		IDictionary<string, object> All { get; }
		bool Contains(string key);
		string GetString(string key, string defValue);
		bool GetBoolean(string key, bool defValue);
		int GetInt(string key, int defValue);
		float GetFloat(string key, float defValue);
		ISharedPreferencesEditor Edit();
	}

	public interface ISharedPreferencesEditor
	{
		ISharedPreferencesEditor PutString(string key, string value);
		ISharedPreferencesEditor PutBoolean(string key, bool value);
		ISharedPreferencesEditor PutInt(string key, int value);
		ISharedPreferencesEditor PutFloat(string key, float value);
		ISharedPreferencesEditor Remove(string key);
		/// <summary>Writes the changes to memory and to the file; false when the file could not be written.</summary>
		bool Commit();
		void Apply();
	}
}
