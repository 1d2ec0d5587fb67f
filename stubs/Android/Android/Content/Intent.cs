// Stand-in for Mono.Android's Android.Content.Intent: the Android host is not on this machine.
using System;
using System.Collections.Generic;
using Android.OS;

namespace Android.Content
{
	public class Intent : Java.Lang.Object
	{
		public const string ActionMain = "android.intent.action.MAIN";
		public const string ActionView = "android.intent.action.VIEW";
		public const string ActionMediaScannerScanFile = "android.intent.action.MEDIA_SCANNER_SCAN_FILE";
		public const string CategoryHome = "android.intent.category.HOME";

		readonly Bundle extras = new Bundle();

		public Intent() { }
		public Intent(string action) { Action = action; }
		public Intent(string action, Android.Net.Uri uri) { Action = action; Data = uri; }
		/// <summary>
		/// The context is ignored and Component holds only the activity type, whereas Android
		/// builds a ComponentName from the context's package and the class.
		/// </summary>
		public Intent(Context context, Type type) { Component = type; }

		public string Action { get; set; }
		public Android.Net.Uri Data { get; private set; }
		/// <summary>The activity class the intent names, or null for an action meant for another app.</summary>
		public Type Component { get; private set; }
		public ActivityFlags Flags { get; private set; }
		public readonly List<string> Categories = new List<string>();
		public Bundle Extras { get { return extras.Count == 0 ? null : extras; } }

		public Intent SetFlags(ActivityFlags flags) { Flags = flags; return this; }
		public Intent AddCategory(string category) { Categories.Add(category); return this; }
		public Intent SetData(Android.Net.Uri uri) { Data = uri; return this; }
		public Intent PutExtra(string key, string value) { extras.PutString(key, value); return this; }
		public Intent PutExtra(string key, Java.Lang.Object value) { extras.Put(key, value); return this; }
		public Intent PutExtras(Bundle bundle) { extras.PutAll(bundle); return this; }
		public string GetStringExtra(string key) { return extras.GetString(key); }
		public int GetIntExtra(string key, int defaultValue) { return extras.GetInt(key, defaultValue); }
		internal object GetExtra(string key) { return extras.Get(key); }
	}
}
