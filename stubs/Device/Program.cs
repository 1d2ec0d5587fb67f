// Stand-in for an Android phone (the Device), its console: starts the app on the phone stand-in and reads one command per line from
// standard input, printing the screen after each. Options: --pref KEY=VALUE (stored before the app
// starts, repeatable), --home DIR (the app's home/Personal folder: databases, preferences, pictures),
// --wait SECONDS (how long a command may take to settle).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;

namespace AndroidDevice
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			var prefs = new List<KeyValuePair<string, string>>();
			string home = null;
			double wait = 30;
			for (int i = 0; i < args.Length; i++) {
				if (args[i] == "--pref" && i + 1 < args.Length) {
					var kv = args[++i];
					int eq = kv.IndexOf('=');
					prefs.Add(new KeyValuePair<string, string>(eq < 0 ? kv : kv.Substring(0, eq), eq < 0 ? "" : kv.Substring(eq + 1)));
				} else if (args[i] == "--home" && i + 1 < args.Length) {
					home = Path.GetFullPath(args[++i]);
				} else if (args[i] == "--wait" && i + 1 < args.Length) {
					wait = double.Parse(args[++i], CultureInfo.InvariantCulture);
				} else {
					Console.Error.WriteLine("usage: Device.exe [--home DIR] [--pref KEY=VALUE]... [--wait SECONDS]");
					return 2;
				}
			}
			// Mono reads HOME once at start-up, so another home folder needs a fresh process.
			if (home != null && Environment.GetFolderPath(Environment.SpecialFolder.Personal) != home)
				return Restart(home, args);

			var device = new Device { SettleLimit = TimeSpan.FromSeconds(wait) };
			Console.Write(device.Start(prefs));
			Console.WriteLine(Device.Help);
			string line;
			while ((line = Console.ReadLine()) != null) {
				if (line.Trim() == "quit")
					break;
				Console.WriteLine("> " + line);
				Console.Write(device.Run(line));
			}
			// The app's own threads (reachability monitor, queues) never end; the phone is switched off.
			Console.Out.Flush();
			Process.GetCurrentProcess().Kill();
			return 0;
		}

		static int Restart(string home, string[] args)
		{
			Directory.CreateDirectory(home);
			var exe = typeof(Program).Assembly.Location;
			var start = new ProcessStartInfo("mono", "\"" + exe + "\" " + string.Join(" ", args.Select(a => "\"" + a.Replace("\"", "\\\"") + "\""))) { UseShellExecute = false };
			start.EnvironmentVariables["HOME"] = home;
			using (var p = Process.Start(start)) {
				p.WaitForExit();
				return p.ExitCode;
			}
		}
	}
}
