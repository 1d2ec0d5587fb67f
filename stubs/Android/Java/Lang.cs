// Stand-in for Mono.Android's Java.Lang and Java.Net: the Android host is not on this machine.
using System;
using System.Net;

namespace Java.Lang
{
	/// <summary>Base of the objects that Android hands to Java; a plain object here.</summary>
	public class Object : IDisposable
	{
		public IntPtr Handle { get { return IntPtr.Zero; } }
		public virtual void Dispose() { }
	}

	/// <summary>A piece of work handed to Java; runs the given action.</summary>
	public class Runnable : Object
	{
		readonly Action action;
		public Runnable(Action action) { this.action = action; }
		public void Run() { action(); }
	}
}

namespace Java.IO
{
	/// <summary>A path on this machine's disk.</summary>
	public class File : Java.Lang.Object
	{
		public File(string path) { Path = path; }
		public File(File dir, string name) { Path = dir == null ? name : System.IO.Path.Combine(dir.Path, name); }
		public string Path { get; private set; }
		public string AbsolutePath { get { return System.IO.Path.GetFullPath(Path); } }
		public bool Exists() { return System.IO.File.Exists(Path) || System.IO.Directory.Exists(Path); }
		public bool Mkdirs() { System.IO.Directory.CreateDirectory(Path); return true; }
		public override string ToString() { return Path; }
	}
}

namespace Java.Util
{
	// Java.Util is imported by the app but nothing of it is used; this keeps the namespace present.
	internal static class NamespacePresent { }
}

namespace Java.Net
{
	public class UnknownHostException : Exception
	{
		public UnknownHostException(string host) : base("Unable to resolve host \"" + host + "\"") { }
	}

	/// <summary>Resolves names through this machine's resolver.</summary>
	public class InetAddress : Java.Lang.Object
	{
		readonly IPAddress address;
		InetAddress(IPAddress address) { this.address = address; }
		public string HostAddress { get { return address.ToString(); } }

		public static InetAddress GetByName(string host)
		{
			IPAddress ip;
			if (IPAddress.TryParse(host, out ip))
				return new InetAddress(ip);
			try {
				var list = Dns.GetHostAddresses(host);
				if (list.Length > 0)
					return new InetAddress(list[0]);
			} catch (Exception) {
			}
			throw new UnknownHostException(host);
		}
	}
}
