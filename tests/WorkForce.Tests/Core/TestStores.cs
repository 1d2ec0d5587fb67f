using System;
using System.IO;
using Android.Preferences;

namespace System.Runtime.CompilerServices
{
	[AttributeUsage(AttributeTargets.Method)]
	sealed class ModuleInitializerAttribute : Attribute { }
}

namespace WorkForce.Tests.Core
{
	/// <summary>
	/// Before any test runs, the settings store (the default shared preferences) moves to a temp
	/// folder of this test run, so no test reads or writes the user's own settings.
	/// </summary>
	static class TestStores
	{
		static readonly string Folder = Path.Combine(Path.GetTempPath(), "workforce-tests-prefs-" + Guid.NewGuid().ToString("N"));

		[System.Runtime.CompilerServices.ModuleInitializer]
		internal static void UseTempSettingsStore()
		{
			PreferenceManager.Folder = Folder;
			AppDomain.CurrentDomain.DomainUnload += RemoveFolder;
			AppDomain.CurrentDomain.ProcessExit += RemoveFolder;
		}

		static void RemoveFolder(object sender, EventArgs e)
		{
			try {
				Directory.Delete(Folder, true);
			} catch (IOException) {
			}
		}
	}
}
