// Stand-in for Mono.Android's Android.App.Application: the Android host is not on this machine.
using System;

namespace Android.App
{
	public class Application : Android.Content.ContextWrapper
	{
		public Application() { }
		public Application(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) { }

		/// <summary>The running application's context, as Application.Context gives on Android.</summary>
		public static Android.Content.Context Context { get; set; }

		public virtual void OnCreate() { }
		public virtual void OnLowMemory() { }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ApplicationAttribute : Attribute
	{
		public string Name { get; set; }
		public string Theme { get; set; }
		public bool Debuggable { get; set; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ServiceAttribute : Attribute { }

	/// <summary>A background component; the push stand-in runs the app's GCM service as one.</summary>
	public class Service : Android.Content.ContextWrapper
	{
	}
}
