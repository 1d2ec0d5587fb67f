// Stand-in for the Android system itself (not an API of Mono.Android): the one UI thread with its
// message queue, the activity stack with its lifecycle, the app's resources, and what the screen
// shows beside the views (dialogs, popup, notifications, HUD, things opened outside the app).
// The Device drives it; the app's code reaches it through Activity, Context and the widgets.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace Android.App
{
	public static class Phone
	{
		static readonly Queue<Action> queue = new Queue<Action>();
		static readonly TrackingScheduler scheduler = new TrackingScheduler();

		public static Thread UiThread { get; private set; }
		public static Application App { get; private set; }
		public static readonly List<Activity> Activities = new List<Activity>();
		public static readonly List<Dialog> Dialogs = new List<Dialog>();
		public static readonly List<KeyValuePair<int, Notification>> Notifications = new List<KeyValuePair<int, Notification>>();
		/// <summary>Lines telling what happened outside the app (URLs opened, camera, crashes).</summary>
		public static readonly List<string> Events = new List<string>();
		public static PopupMenu Popup { get; set; }
		/// <summary>The dialogs of the activity on top, the last one in front.</summary>
		public static List<Dialog> OpenDialogs { get { var top = Top; return Dialogs.Where(d => d.Owner == top).ToList(); } }
		public static string Hud { get; set; }
		public static DateTime HudUntil { get; set; }
		public static Activity Top { get { return Activities.LastOrDefault(a => !a.IsFinishing); } }
		internal static Android.Content.Res.Resources Res;

		/// <summary>Background tasks started from UI work that have not finished yet.</summary>
		public static int RunningTasks { get { return scheduler.Running; } }
		public static int QueuedUiWork { get { lock (queue) return queue.Count; } }
		public static bool HudShowing { get { return Hud != null && DateTime.Now < HudUntil; } }

		/// <summary>Turns the phone on: the calling thread becomes the UI thread, everything shown is cleared.</summary>
		public static void Boot()
		{
			// The app parks endless loops (queues, clean-up) on pool threads; a phone never runs short
			// of threads for the work behind them.
			int workers, ports;
			ThreadPool.GetMinThreads(out workers, out ports);
			ThreadPool.SetMinThreads(Math.Max(workers, 64), Math.Max(ports, 64));
			UiThread = Thread.CurrentThread;
			lock (queue) queue.Clear();
			Activities.Clear(); Dialogs.Clear(); Notifications.Clear(); Events.Clear();
			Popup = null; Hud = null; App = null; Res = null;
		}

		/// <summary>Creates the app's [Application] class (or a plain one) and calls OnCreate, as Android does at process start.</summary>
		public static Application StartApplication(Type appType)
		{
			if (Res == null)
				LoadResources(appType.Assembly);
			Application app = null;
			RunOnUi(() => {
				var ctor = appType.GetConstructor(new[] { typeof(IntPtr), typeof(Android.Runtime.JniHandleOwnership) });
				app = ctor != null ? (Application)ctor.Invoke(new object[] { IntPtr.Zero, Android.Runtime.JniHandleOwnership.DoNotTransfer })
					: (Application)Activator.CreateInstance(appType);
				App = app;
				Application.Context = app;
				app.OnCreate();
			});
			return app;
		}

		/// <summary>Reads the resource ids of the app's assembly (its class Resource) and finds its resource files.</summary>
		public static void LoadResources(System.Reflection.Assembly app)
		{
			Res = new Android.Content.Res.Resources(app);
		}

		/// <summary>Stores a preference as the settings screen would (typed as the app's preference files declare it; else text or true/false).</summary>
		public static void SetPreference(string key, string value)
		{
			var context = App ?? new Application();
			foreach (var id in Res.Ids("xml")) {
				Android.Preferences.Preference p;
				try {
					p = Android.Preferences.Preference.Inflate(context, id).FirstOrDefault(x => x.Key == key);
				} catch (System.IO.FileNotFoundException) {
					continue;
				}
				if (p != null) {
					p.SetValue(value);
					return;
				}
			}
			var edit = Android.Preferences.PreferenceManager.GetDefaultSharedPreferences(context).Edit();
			if (value == "true" || value == "false")
				edit.PutBoolean(key, value == "true");
			else
				edit.PutString(key, value);
			edit.Commit();
		}

		/// <summary>Runs UI work on the calling (UI) thread; tasks it starts are tracked so the Device can wait for them.</summary>
		public static void RunOnUi(Action action)
		{
			var task = new Task(action);
			try {
				task.RunSynchronously(scheduler);
				task.Wait();
			} catch (AggregateException e) {
				Crash(e.InnerException);
			}
		}

		public static void Crash(Exception e)
		{
			Events.Add("CRASH: " + e);
		}

		/// <summary>Posts work to the UI thread's queue (Handler.post).</summary>
		public static void Post(Action action)
		{
			lock (queue) queue.Enqueue(action);
		}

		/// <summary>Runs the queued UI work, including work queued meanwhile; false when there was none.</summary>
		public static bool RunPending()
		{
			bool any = false;
			for (;;) {
				Action next;
				lock (queue) {
					if (queue.Count == 0)
						return any;
					next = queue.Dequeue();
				}
				any = true;
				RunOnUi(next);
			}
		}

		/// <summary>Drains the UI queue until it and the tracked background work stay quiet, or the time is up.</summary>
		public static void Settle(TimeSpan limit)
		{
			var end = DateTime.Now + limit;
			int quiet = 0;
			while (DateTime.Now < end) {
				if (RunPending() || RunningTasks > 0 || HudShowing)
					quiet = 0;
				else if (++quiet >= 4)
					return;
				Thread.Sleep(50);
			}
		}

		// ~~~~ activities

		internal static void StartActivity(Context from, Intent intent, int requestCode, Fragment resultFragment)
		{
			if (intent.Component == null) {
				Outside(intent, requestCode, resultFragment);
				return;
			}
			Post(() => Launch(intent));
		}

		static void Launch(Intent intent)
		{
			var attr = (ActivityAttribute)Attribute.GetCustomAttribute(intent.Component, typeof(ActivityAttribute));
			if (attr != null && attr.LaunchMode == Android.Content.PM.LaunchMode.SingleTask) {
				var existing = Activities.FirstOrDefault(a => a.GetType() == intent.Component && !a.IsFinishing);
				if (existing != null) {
					foreach (var above in Activities.Skip(Activities.IndexOf(existing) + 1).ToList())
						Destroy(above);
					existing.Intent = intent;
					existing.DoNewIntent(intent);
					existing.PerformResume();
					return;
				}
			}
			var top = Top;
			if (top != null)
				top.PerformPause();
			Popup = null;
			var activity = (Activity)Activator.CreateInstance(intent.Component);
			activity.Intent = intent;
			activity.Title = attr != null && attr.Label != null ? attr.Label : intent.Component.Name;
			Activities.Add(activity);
			activity.PerformCreate();
			if (!activity.IsFinishing)
				activity.PerformResume();
			if (top != null && top.NoHistory)
				Destroy(top);
		}

		internal static void Finish(Activity activity)
		{
			if (activity.IsFinishing || !Activities.Contains(activity))
				return;
			bool wasTop = activity == Top;
			activity.IsFinishing = true;
			Post(() => {
				Destroy(activity);
				var top = Top;
				if (wasTop && top != null)
					top.PerformResume();
				if (Activities.Count == 0)
					Events.Add("app closed");
			});
		}

		static void Destroy(Activity activity)
		{
			activity.IsFinishing = true;
			activity.PerformPause();
			activity.PerformDestroy();
			Activities.Remove(activity);
			Dialogs.RemoveAll(d => d.Owner == activity);
		}

		/// <summary>Intents for other apps: the camera writes a blank picture, anything else is shown as opened.</summary>
		static void Outside(Intent intent, int requestCode, Fragment resultFragment)
		{
			if (intent.Action == Android.Provider.MediaStore.ActionImageCapture) {
				var uri = intent.GetExtra(Android.Provider.MediaStore.ExtraOutput) as Android.Net.Uri;
				if (uri != null) {
					var dir = System.IO.Path.GetDirectoryName(uri.Path);
					if (!string.IsNullOrEmpty(dir))
						System.IO.Directory.CreateDirectory(dir);
					using (var bmp = new System.Drawing.Bitmap(640, 480)) {
						using (var g = System.Drawing.Graphics.FromImage(bmp))
							g.Clear(System.Drawing.Color.White);
						bmp.Save(uri.Path, System.Drawing.Imaging.ImageFormat.Png);
					}
					Events.Add("camera: picture taken to " + uri.Path);
				}
				if (resultFragment != null)
					Post(() => resultFragment.OnActivityResult(requestCode, Result.Ok, null));
				return;
			}
			if (intent.Action == Intent.ActionMain && intent.Categories.Contains(Intent.CategoryHome))
				Events.Add("opened: home screen");
			else
				Events.Add("opened: " + (intent.Data != null ? intent.Data.ToString() : intent.Action));
		}

		/// <summary>The key sequence a barcode scanner types: one ACTION_MULTIPLE event with the characters.</summary>
		public static void KeyMultiple(string characters)
		{
			var top = Top;
			if (top != null)
				top.OnKeyMultiple(Keycode.Unknown, characters.Length, new KeyEvent(KeyEventActions.Multiple, Keycode.Unknown) { Characters = characters });
		}

		/// <summary>The back key: closes the popup or dialog on top, else goes to the activity.</summary>
		public static void Back()
		{
			if (Popup != null) {
				Popup = null;
				return;
			}
			var dialogs = OpenDialogs;
			if (dialogs.Count > 0) {
				dialogs[dialogs.Count - 1].Cancel();
				return;
			}
			var top = Top;
			if (top != null)
				top.OnKeyUp(Keycode.Back, new KeyEvent(KeyEventActions.Up, Keycode.Back));
		}

		class TrackingScheduler : TaskScheduler
		{
			int running;
			public int Running { get { return running; } }

			protected override void QueueTask(Task task)
			{
				Interlocked.Increment(ref running);
				ThreadPool.UnsafeQueueUserWorkItem(_ => {
					try {
						TryExecuteTask(task);
					} finally {
						Interlocked.Decrement(ref running);
					}
				}, null);
			}

			protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued)
			{
				return TryExecuteTask(task);
			}

			protected override IEnumerable<Task> GetScheduledTasks() { return new Task[0]; }
		}
	}
}
