// The Device: plays the phone for the WorkForce app (a stand-in for an Android handset). It starts
// the app as Android would, carries out one typed command at a time on the UI thread (tap, type,
// list row, menu item, dialog or popup button, back, barcode scan, GPS fix, push message, signature
// stroke, notification), lets the app's queued UI work and background tasks settle, and prints the
// screen. Tests drive this class in-process; Program.Main is a thin console loop over it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace AndroidDevice
{
	/// <summary>A command that cannot be carried out on the current screen.</summary>
	public class CommandException : Exception
	{
		public CommandException(string message) : base(message) { }
	}

	public class Device
	{
		readonly Assembly app;

		/// <summary>How long a command may take to settle (UI queue empty, background tasks done, HUD gone).</summary>
		public TimeSpan SettleLimit = TimeSpan.FromSeconds(30);

		public Device() : this(typeof(WorkForce.Android.WorkForceApplication).Assembly) { }
		public Device(Assembly app) { this.app = app; }

		/// <summary>Boots the phone, stores the given preferences, starts the app and shows its first screen.</summary>
		public string Start(IEnumerable<KeyValuePair<string, string>> preferences = null)
		{
			Phone.Boot();
			Phone.LoadResources(app);
			foreach (var p in preferences ?? Enumerable.Empty<KeyValuePair<string, string>>())
				Phone.SetPreference(p.Key, p.Value);
			var appType = app.GetTypes().FirstOrDefault(t => typeof(Application).IsAssignableFrom(t) && Attribute.IsDefined(t, typeof(ApplicationAttribute))) ?? typeof(Application);
			var launcher = app.GetTypes().First(t => typeof(Activity).IsAssignableFrom(t)
				&& ((ActivityAttribute)Attribute.GetCustomAttribute(t, typeof(ActivityAttribute)) ?? new ActivityAttribute()).MainLauncher);
			var application = Phone.StartApplication(appType);
			Phone.RunOnUi(() => application.StartActivity(new Intent(application, launcher).SetFlags(ActivityFlags.NewTask)));
			Phone.Settle(SettleLimit);
			return Screen();
		}

		/// <summary>Carries out one command line and returns the screen after it has settled.</summary>
		public string Run(string line)
		{
			var words = Split(line);
			if (words.Count > 0)
				Phone.RunOnUi(() => {
					try {
						Do(words);
					} catch (Exception e) when (e is CommandException || e is FormatException || e is IndexOutOfRangeException) {
						Phone.Events.Add("?? " + e.Message);
					}
				});
			// "wait N": N seconds pass (the app's UI work and background tasks run meanwhile), then it settles.
			if (words.Count > 1 && words[0] == "wait")
				for (var until = DateTime.Now.AddSeconds(Double.Parse(words[1], CultureInfo.InvariantCulture)); DateTime.Now < until; )
					Phone.Settle(until - DateTime.Now);
			Phone.Settle(SettleLimit);
			return Screen();
		}

		public static readonly string Help = "commands: tap X | type X TEXT | enter X | row N [LIST|X] | menu X | press X | back | scan CODE | gps LAT LON [SPEED BEARING ACCURACY]"
			+ " | push KEY=VALUE... | sign X,Y X,Y... | notification [N] | wait SECONDS | screen";

		void Do(List<string> w)
		{
			string arg = w.Count > 1 ? w[1] : null, rest = string.Join(" ", w.Skip(1));
			switch (w[0]) {
			case "tap": Tap(rest); break;
			// Key input hides the field's error, as Android's TextView does.
			case "type": { var f = Field(arg); f.Text = string.Join(" ", w.Skip(2)); f.Error = null; } break;
			case "enter": Enter(Field(arg)); break;
			case "row": Row(int.Parse(arg), w.Count > 2 ? w[2] : null); break;
			case "menu": Menu(rest); break;
			case "press": Press(rest); break;
			case "back": Phone.Back(); break;
			case "scan": Modeless(); Phone.KeyMultiple(rest); break;
			case "gps": Gps(w.Skip(1).Select(s => double.Parse(s, CultureInfo.InvariantCulture)).ToArray()); break;
			case "push": Push(w.Skip(1)); break;
			case "sign": Sign(w.Skip(1)); break;
			case "notification": OpenNotification(arg == null ? 0 : int.Parse(arg)); break;
			case "wait": case "screen": break;
			default: throw new CommandException("Unknown command '" + w[0] + "'. " + Help);
			}
		}

		static List<string> Split(string line)
		{
			var words = new List<string>();
			var sb = new StringBuilder();
			bool quoted = false, any = false;
			foreach (char c in (line ?? "").Trim()) {
				if (c == '"') {
					quoted = !quoted;
					any = true;
				} else if (c == ' ' && !quoted) {
					if (any)
						words.Add(sb.ToString());
					sb.Clear();
					any = false;
				} else {
					sb.Append(c);
					any = true;
				}
			}
			if (any)
				words.Add(sb.ToString());
			return words;
		}

		// ~~~~ finding things on the screen

		static Activity Top { get { var a = Phone.Top; if (a == null) throw new CommandException("No activity on screen"); return a; } }

		/// <summary>The visible views, depth first, with the rows of visible lists.</summary>
		static IEnumerable<View> Visible(View v)
		{
			if (v.Visibility != ViewStates.Visible)
				yield break;
			yield return v;
			var children = v is ListView ? ((ListView)v).LayoutRows() : v is AdapterView ? new List<View>() : v.Children;
			foreach (var c in children.ToList())
				foreach (var d in Visible(c))
					yield return d;
		}

		/// <summary>The views that take input: those of the open dialog (it is modal), else the activity's.</summary>
		static IEnumerable<View> ScreenViews()
		{
			var dialog = Phone.OpenDialogs.LastOrDefault();
			if (dialog == null)
				return Visible(Top.Decor);
			if (dialog.ContentView == null)
				throw new CommandException("A dialog is open: press one of its buttons or back");
			return Visible(dialog.ContentView);
		}

		static bool Matches(View v, string name)
		{
			if (v.IdName != null && v.IdName.Equals(name, StringComparison.OrdinalIgnoreCase))
				return true;
			var t = v as TextView;
			return t != null && t.Text != null && t.Text.Trim().Equals(name, StringComparison.OrdinalIgnoreCase);
		}

		static View Find(string name)
		{
			var views = ScreenViews().ToList();
			return views.FirstOrDefault(v => v.IdName != null && v.IdName.Equals(name, StringComparison.OrdinalIgnoreCase))
				?? views.FirstOrDefault(v => Matches(v, name));
		}

		static TextView Field(string name)
		{
			var v = Find(name) as TextView;
			if (v == null)
				throw new CommandException("No text field '" + name + "' on screen");
			return v;
		}

		// ~~~~ commands

		/// <summary>Taps a view (by id or text, the nearest clickable view holding it), else an action bar tab.</summary>
		static void Tap(string name)
		{
			var v = Find(name);
			if (v == null) {
				var tab = Top.ActionBar.Tabs.FirstOrDefault(t => string.Equals(t.Text, name, StringComparison.OrdinalIgnoreCase));
				if (tab == null)
					throw new CommandException("Nothing called '" + name + "' on screen");
				Top.ActionBar.SelectTab(tab);
				return;
			}
			while (!v.HasClickHandler && !(v is CheckBox) && v.Parent != null && !(v.Parent is AdapterView))
				v = v.Parent;
			v.PerformClick();
		}

		/// <summary>The Enter key in a field: its key listeners first, then the editor action a hardware Enter reports.</summary>
		static void Enter(TextView field)
		{
			// Only a key-down event is dispatched here, whereas a real Android key press delivers
			// a key-up after it, so a key listener that acts on the up event never sees Enter in
			// this stub.
			if (!field.DispatchKey(new KeyEvent(KeyEventActions.Down, Keycode.Enter)))
				field.PerformEditorAction(Android.Views.InputMethods.ImeAction.ImeNull);
		}

		static void Row(int n, string name)
		{
			var views = ScreenViews().ToList();
			var list = name == null ? null : views.OfType<AdapterView>().FirstOrDefault(v => Matches(v, name));
			string inside = list == null ? name : null;
			list = list ?? views.OfType<AdapterView>().FirstOrDefault();
			if (list == null)
				throw new CommandException("No list on screen");
			var spinner = list as Spinner;
			if (spinner != null) {
				if (n < 0 || n >= spinner.Adapter.Count)
					throw new CommandException("There is no item " + n);
				spinner.SetSelection(n);
				return;
			}
			var lv = (ListView)list;
			var rows = lv.LayoutRows();
			if (n < 0 || n >= rows.Count)
				throw new CommandException("There is no row " + n + " (" + rows.Count + " rows)");
			if (inside == null) {
				lv.PerformRowClick(n);
				return;
			}
			var target = Visible(rows[n]).FirstOrDefault(v => Matches(v, inside));
			if (target == null)
				throw new CommandException("No '" + inside + "' in row " + n);
			target.PerformClick();
		}

		static bool Named(IMenuItem item, string name)
		{
			var i = (Android.Views.MenuItem)item;
			return name.Equals(i.IdName, StringComparison.OrdinalIgnoreCase) || name.Equals(i.Title, StringComparison.OrdinalIgnoreCase)
				|| (i.Title != null && i.Title.StartsWith(name, StringComparison.OrdinalIgnoreCase));
		}

		static void Modeless()
		{
			if (Phone.OpenDialogs.Count > 0)
				throw new CommandException("A dialog is open: press one of its buttons or back");
		}

		static void Menu(string name)
		{
			Modeless();
			var top = Top;
			if (name.Equals("up", StringComparison.OrdinalIgnoreCase) && top.ActionBar.HomeAsUp) {
				top.PerformOptionsItemSelected(new Android.Views.MenuItem { ItemId = Android.Resource.Id.Home, IdName = "home", Title = "Up", IsVisible = true });
				return;
			}
			var menu = (Android.Views.Menu)top.BuildOptionsMenu();
			var item = menu.Items.FirstOrDefault(i => i.IsVisible && Named(i, name));
			if (item == null)
				throw new CommandException("No menu item '" + name + "'");
			top.PerformOptionsItemSelected(item);
		}

		static void Press(string name)
		{
			var dialog = Phone.OpenDialogs.LastOrDefault() as AlertDialog;
			if (dialog != null) {
				int i = dialog.Buttons.FindIndex(b => b.Key.Equals(name, StringComparison.OrdinalIgnoreCase));
				if (i < 0)
					throw new CommandException("No button '" + name + "' in the dialog");
				dialog.Press(i);
				return;
			}
			var popup = Phone.Popup;
			if (popup == null)
				throw new CommandException("No dialog or popup open");
			var item = ((Android.Views.Menu)popup.Menu).Items.FirstOrDefault(x => x.IsVisible && Named(x, name));
			if (item == null)
				throw new CommandException("No popup item '" + name + "'");
			popup.Choose(item);
		}

		static void Gps(double[] v)
		{
			if (v.Length < 2)
				throw new CommandException("gps LAT LON [SPEED BEARING ACCURACY]");
			var manager = (Android.Locations.LocationManager)Application.Context.GetSystemService(Context.LocationService);
			manager.ReportLocation(new Android.Locations.Location(Android.Locations.LocationManager.GpsProvider) {
				Latitude = v[0], Longitude = v[1], Speed = v.Length > 2 ? (float)v[2] : 0, Bearing = v.Length > 3 ? (float)v[3] : 0, Accuracy = v.Length > 4 ? (float)v[4] : 5
			});
		}

		/// <summary>A GCM message: broadcast to the app's receiver registered for it.</summary>
		void Push(IEnumerable<string> pairs)
		{
			var intent = new Intent(Gcm.Client.Constants.INTENT_FROM_GCM_MESSAGE);
			foreach (var p in pairs) {
				int eq = p.IndexOf('=');
				intent.PutExtra(eq < 0 ? p : p.Substring(0, eq), eq < 0 ? "" : p.Substring(eq + 1));
			}
			var receiver = app.GetTypes().FirstOrDefault(t => !t.IsAbstract && typeof(BroadcastReceiver).IsAssignableFrom(t)
				&& Attribute.GetCustomAttributes(t, typeof(IntentFilterAttribute)).Cast<IntentFilterAttribute>().Any(f => f.Actions.Contains(intent.Action)));
			if (receiver == null)
				throw new CommandException("The app has no receiver for push messages");
			((BroadcastReceiver)Activator.CreateInstance(receiver)).OnReceive(Application.Context, intent);
		}

		static void Sign(IEnumerable<string> points)
		{
			var pad = ScreenViews().OfType<SignaturePad.SignaturePadView>().FirstOrDefault();
			if (pad == null)
				throw new CommandException("No signature pad on screen");
			pad.AddStroke(points.Select(p => p.Split(',')).Select(p => new System.Drawing.PointF(float.Parse(p[0], CultureInfo.InvariantCulture), float.Parse(p[1], CultureInfo.InvariantCulture))));
		}

		static void OpenNotification(int n)
		{
			KeyValuePair<int, Notification> entry;
			lock (Phone.Notifications) {
				if (n < 0 || n >= Phone.Notifications.Count)
					throw new CommandException("There is no notification " + n);
				entry = Phone.Notifications[n];
				if (entry.Value.AutoCancel)
					Phone.Notifications.RemoveAt(n);
			}
			if (entry.Value.ContentIntent != null)
				entry.Value.ContentIntent.Send();
		}

		// ~~~~ the screen

		/// <summary>What the phone shows: activity and title, tabs, menu, views, lists, dialog, popup, notifications, HUD, and what happened outside the app.</summary>
		public string Screen()
		{
			var sb = new StringBuilder();
			Phone.RunOnUi(() => Render(sb));
			foreach (var e in Phone.Events)
				sb.AppendLine("! " + e);
			Phone.Events.Clear();
			return sb.ToString();
		}

		static void Render(StringBuilder sb)
		{
			var top = Phone.Top;
			if (top == null) {
				sb.AppendLine("== (no activity)");
			} else {
				sb.AppendLine("== " + top.GetType().Name + ": " + top.Title);
				var bar = top.ActionBar;
				if (bar.Tabs.Count > 0)
					sb.AppendLine("tabs: " + string.Join(" | ", bar.Tabs.Select(t => t == bar.Selected ? "[" + t.Text + "]" : t.Text)));
				var menu = (Android.Views.Menu)top.BuildOptionsMenu();
				var items = menu.Items.Where(i => i.IsVisible).Select(i => i.Title).ToList();
				if (bar.HomeAsUp)
					items.Insert(0, "up");
				if (items.Count > 0)
					sb.AppendLine("menu: " + string.Join(" | ", items));
				Views(sb, top.Decor, 0);
			}
			foreach (var d in Phone.OpenDialogs) {
				var alert = d as AlertDialog;
				sb.AppendLine("dialog" + (d.Title != null ? " \"" + d.Title + "\"" : "") + (alert != null && alert.Message != null ? ": " + alert.Message.Replace("\r\n", " ").Replace("\n", " ") : ""));
				if (d.ContentView != null)
					Views(sb, d.ContentView, 1);
				if (alert != null && alert.Buttons.Count > 0)
					sb.AppendLine("  buttons: " + string.Join(" ", alert.Buttons.Select(b => "[" + b.Key + "]")));
			}
			if (Phone.Popup != null)
				sb.AppendLine("popup: " + string.Join(" | ", ((Android.Views.Menu)Phone.Popup.Menu).Items.Where(i => i.IsVisible).Select(i => i.Title)));
			lock (Phone.Notifications)
				for (int i = 0; i < Phone.Notifications.Count; i++) {
					var n = Phone.Notifications[i].Value;
					sb.AppendLine("notification " + i + ": \"" + n.Title + "\" " + n.Text);
				}
			if (Phone.HudShowing)
				sb.AppendLine("HUD: " + Phone.Hud);
		}

		static void Views(StringBuilder sb, View v, int depth)
		{
			if (v.Visibility != ViewStates.Visible)
				return;
			var line = Describe(v);
			if (line != null) {
				sb.Append(' ', depth * 2).AppendLine(line);
				depth++;
			}
			var list = v as ListView;
			if (list != null) {
				var rows = list.LayoutRows();
				if (rows.Count == 0 && list.EmptyText != null)
					sb.Append(' ', depth * 2).AppendLine("(" + list.EmptyText + ")");
				for (int i = 0; i < rows.Count; i++)
					sb.Append(' ', depth * 2).AppendLine("row " + i + ": " + string.Join("  ", Visible(rows[i]).Select(Describe).Where(s => s != null)));
				return;
			}
			if (v is SignaturePad.SignaturePadView || v is AdapterView)
				return;
			foreach (var c in v.Children.ToList())
				Views(sb, c, depth);
		}

		static string Describe(View v)
		{
			string id = v.IdName != null && v.Id != Android.Resource.Id.Content ? "#" + v.IdName + " " : "";
			var pad = v as SignaturePad.SignaturePadView;
			if (pad != null)
				return id + "[signature pad, " + pad.StrokeCount + " strokes] \"" + pad.Caption.Text + "\"";
			var text = v as TextView;
			if (text != null) {
				string kind = v is CheckBox ? (((CheckBox)v).Checked ? "[x] " : "[ ] ") : v is EditText ? "[edit] " : v is Button ? "[button] " : "";
				if (kind == "" && string.IsNullOrEmpty(text.Text) && text.Error == null)
					return null;
				return id + kind + "\"" + text.Text + "\"" + (text.Hint != null && v is EditText ? " hint \"" + text.Hint + "\"" : "")
					+ (text.Error != null ? " error \"" + text.Error + "\"" : "");
			}
			var spinner = v as Spinner;
			if (spinner != null) {
				var items = Enumerable.Range(0, spinner.Adapter == null ? 0 : spinner.Adapter.Count).Select(i => spinner.Adapter.ItemAt(i)).ToList();
				return id + "[spinner] " + string.Join(" | ", items.Select((x, i) => (i == spinner.SelectedItemPosition ? "*" : "") + x));
			}
			if (v is ListView)
				return id + "[list]";
			var web = v as Android.Webkit.WebView;
			if (web != null)
				return id + "[web " + web.Url + "]";
			var progress = v as ProgressBar;
			if (progress != null)
				return id + (progress.Indeterminate ? "[progress]" : "[progress " + progress.Progress + "/" + progress.Max + "]");
			var image = v as ImageView;
			if (image != null)
				return v.IdName == null && image.Drawable == null ? null : id + "[image " + image.Drawable + "]";
			return id == "" ? null : id.TrimEnd();
		}
	}
}
