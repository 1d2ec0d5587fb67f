// Replacement of the AndroidHUD component: a progress message over the screen. Here the message is
// kept on the Phone (the Android stand-in) and shown on the Device until dismissed or timed out.
using System;
using Android.App;
using Android.Content;

namespace AndroidHUD
{
	public enum MaskType { None = 1, Clear = 2, Black = 3 }

	public class AndHUD
	{
		public static readonly AndHUD Shared = new AndHUD();

		public void Show(Context context, string status = null, int progress = -1, MaskType maskType = MaskType.Black, TimeSpan? timeout = null, Action clickCallback = null, bool centered = true, Action cancelCallback = null)
		{
			Phone.Hud = status ?? "";
			Phone.HudUntil = timeout.HasValue ? DateTime.Now + timeout.Value : DateTime.MaxValue;
		}

		public void Dismiss(Context context = null)
		{
			Phone.Hud = null;
		}
	}

	/// <summary>The component's resource ids, set by the app's Resource.UpdateIdValues.</summary>
	public class Resource
	{
		public class Attribute
		{
			public static int ahBarColor, ahBarLength, ahBarWidth, ahCircleColor, ahDelayMillis, ahRadius, ahRimColor, ahRimWidth, ahSpinSpeed, ahText, ahTextColor, ahTextSize;
		}

		public class Drawable
		{
			public static int ic_errorstatus, ic_successstatus, roundedbg, roundedbgdark;
		}

		public class Id
		{
			public static int loadingImage, loadingProgressBar, loadingProgressWheel, textViewStatus;
		}

		public class Layout
		{
			public static int loading, loadingimage, loadingprogress;
		}

		public class String
		{
			public static int library_name;
		}

		public class Styleable
		{
			public static int[] ProgressWheel;
			public static int ProgressWheel_ahBarColor, ProgressWheel_ahBarLength, ProgressWheel_ahBarWidth, ProgressWheel_ahCircleColor, ProgressWheel_ahDelayMillis, ProgressWheel_ahRadius,
				ProgressWheel_ahRimColor, ProgressWheel_ahRimWidth, ProgressWheel_ahSpinSpeed, ProgressWheel_ahText, ProgressWheel_ahTextColor, ProgressWheel_ahTextSize;
		}
	}
}
