// Replacement of the Refractored.Xam.Settings plugin (CrossSettings): on Android the plugin keeps
// its values in the default shared preferences, so this does the same over the Android stand-in.
using System;
using Android.Content;
using Android.Preferences;

namespace Refractored.Xam.Settings.Abstractions
{
	public interface ISettings
	{
		/// <summary>The stored value, or defaultValue when the key has none.</summary>
		T GetValueOrDefault<T>(string key, T defaultValue = default(T));
		/// <summary>Stores the value at once; true when it was written.</summary>
		bool AddOrUpdateValue<T>(string key, T value);
	}
}

namespace Refractored.Xam.Settings
{
	using Refractored.Xam.Settings.Abstractions;

	public static class CrossSettings
	{
		static readonly ISettings current = new SharedPreferencesSettings();

		public static ISettings Current { get { return current; } }

		/// <summary>Reads and writes the default shared preferences of the running application on every call.</summary>
		class SharedPreferencesSettings : ISettings
		{
			static ISharedPreferences Preferences {
				get { return PreferenceManager.GetDefaultSharedPreferences(Android.App.Application.Context); }
			}

			public T GetValueOrDefault<T>(string key, T defaultValue = default(T))
			{
				var preferences = Preferences;
				object value;
				if (typeof(T) == typeof(string))
					value = preferences.GetString(key, (string)(object)defaultValue);
				else if (typeof(T) == typeof(bool))
					value = preferences.GetBoolean(key, (bool)(object)defaultValue);
				else if (typeof(T) == typeof(int))
					value = preferences.GetInt(key, (int)(object)defaultValue);
				else if (typeof(T) == typeof(float))
					value = preferences.GetFloat(key, (float)(object)defaultValue);
				else
					throw new ArgumentException("Settings of type " + typeof(T).Name + " are not supported");
				return (T)value;
			}

			public bool AddOrUpdateValue<T>(string key, T value)
			{
				var editor = Preferences.Edit();
				object boxed = value;
				if (boxed == null || boxed is string)
					editor.PutString(key, (string)boxed);
				else if (boxed is bool)
					editor.PutBoolean(key, (bool)boxed);
				else if (boxed is int)
					editor.PutInt(key, (int)boxed);
				else if (boxed is float)
					editor.PutFloat(key, (float)boxed);
				else
					throw new ArgumentException("Settings of type " + typeof(T).Name + " are not supported");
				return editor.Commit();
			}
		}
	}
}
