// Stand-in for Mono.Android's Dialog and AlertDialog (with its Builder): a shown dialog stays on
// the Phone's screen until one of its buttons is pressed, back cancels it, or the app dismisses it.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Views;

namespace Android.App
{
	public class Dialog : Java.Lang.Object
	{
		public Dialog(Context context) { Context = context; }
		public Context Context { get; private set; }
		internal string Title;
		internal View ContentView;
		/// <summary>The activity whose window the dialog belongs to: the one on top when it was shown.</summary>
		internal Activity Owner;
		public void SetTitle(string title) { Title = title; }

		public void Show()
		{
			if (Phone.Dialogs.Contains(this))
				return;
			Owner = Phone.Top;
			Phone.Dialogs.Add(this);
		}

		public void Dismiss() { Phone.Dialogs.Remove(this); }
		internal virtual void Cancel() { Dismiss(); }
	}

	public class AlertDialog : Dialog
	{
		public const int ThemeDeviceDefaultDark = 4;
		internal string Message;
		internal readonly List<KeyValuePair<string, EventHandler<DialogClickEventArgs>>> Buttons = new List<KeyValuePair<string, EventHandler<DialogClickEventArgs>>>();

		AlertDialog(Context context) : base(context) { }

		/// <summary>A button press closes the dialog and then calls the button's handler.</summary>
		internal void Press(int index)
		{
			Dismiss();
			var handler = Buttons[index].Value;
			if (handler != null)
				handler(this, new DialogClickEventArgs(-1 - index));
		}

		public class Builder : Java.Lang.Object
		{
			readonly AlertDialog dialog;
			readonly string[] buttons = new string[3];
			readonly EventHandler<DialogClickEventArgs>[] handlers = new EventHandler<DialogClickEventArgs>[3];

			public Builder(Context context) { dialog = new AlertDialog(context); }
			/// <summary>
			/// The theme is ignored in this stub, unlike Android, where it styles the dialog.
			/// </summary>
			public Builder(Context context, int theme) : this(context) { }

			public Builder SetTitle(string title) { dialog.Title = title; return this; }
			public Builder SetMessage(string message) { dialog.Message = message; return this; }
			/// <summary>
			/// The icon is dropped in this stub, unlike Android, which shows it beside the title.
			/// </summary>
			public Builder SetIcon(int iconId) { return this; }
			public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) { return Button(0, text, handler); }
			public Builder SetPositiveButton(int textId, EventHandler<DialogClickEventArgs> handler) { return Button(0, dialog.Context.GetString(textId), handler); }
			public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) { return Button(1, text, handler); }
			public Builder SetNegativeButton(int textId, EventHandler<DialogClickEventArgs> handler) { return Button(1, dialog.Context.GetString(textId), handler); }
			public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) { return Button(2, text, handler); }
			public Builder SetNeutralButton(int textId, EventHandler<DialogClickEventArgs> handler) { return Button(2, dialog.Context.GetString(textId), handler); }
			internal Builder SetView(View view) { dialog.ContentView = view; return this; }

			Builder Button(int which, string text, EventHandler<DialogClickEventArgs> handler)
			{
				buttons[which] = text;
				handlers[which] = handler;
				return this;
			}

			public AlertDialog Create()
			{
				// Create returns the same dialog on every call in this stub, clearing and
				// refilling its buttons, unlike Android, where each call builds a new dialog.
				dialog.Buttons.Clear();
				foreach (int i in new[] { 0, 2, 1 })
					if (buttons[i] != null)
						dialog.Buttons.Add(new KeyValuePair<string, EventHandler<DialogClickEventArgs>>(buttons[i], handlers[i]));
				return dialog;
			}

			public AlertDialog Show()
			{
				var d = Create();
				d.Show();
				return d;
			}
		}
	}
}
