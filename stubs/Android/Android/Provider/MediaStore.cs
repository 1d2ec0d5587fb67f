// Stand-in for Mono.Android's Android.Provider, Android.Net.Uri and the namespaces the app imports
// without using anything from them: the Android host is not on this machine.
namespace Android.Provider
{
	public static class MediaStore
	{
		public const string ActionImageCapture = "android.media.action.IMAGE_CAPTURE";
		public const string ExtraOutput = "output";
	}
}

namespace Android.Net
{
	public class Uri : Java.Lang.Object
	{
		readonly string text;
		Uri(string text) { this.text = text; }
		public static Uri Parse(string uriString) { return new Uri(uriString); }
		public static Uri FromFile(Java.IO.File file) { return new Uri("file://" + file.AbsolutePath); }
		public string Path { get { return text.StartsWith("file://") ? text.Substring(7) : new System.Uri(text).AbsolutePath; } }
		public override string ToString() { return text; }
	}
}

namespace Android.Database { internal static class NamespacePresent { } }
namespace Android.Text { internal static class NamespacePresent { } }
namespace Android.Media { internal static class NamespacePresent { } }
