// Replacement of the SignaturePad component: a pad that collects strokes (handed in by the Device
// as the finger would draw them) and renders them into a bitmap through System.Drawing.
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;

namespace SignaturePad
{
	public class SignaturePadView : RelativeLayout
	{
		readonly List<System.Drawing.PointF[]> strokes = new List<System.Drawing.PointF[]>();

		public SignaturePadView(Context context) : base(context)
		{
			Caption = new TextView(context);
			SignaturePrompt = new TextView(context);
			AddView(Caption);
			AddView(SignaturePrompt);
			BackgroundColor = Color.White;
			StrokeColor = Color.Black;
			StrokeWidth = 2f;
		}

		public TextView Caption { get; private set; }
		public TextView SignaturePrompt { get; private set; }
		public Color BackgroundColor { get; set; }
		public Color StrokeColor { get; set; }
		public float StrokeWidth { get; set; }
		public bool IsBlank { get { return strokes.Count == 0; } }
		public int StrokeCount { get { return strokes.Count; } }
		public void SetGravity(GravityFlags gravity) { }

		/// <summary>One finger stroke across the pad, through these points.</summary>
		public void AddStroke(IEnumerable<System.Drawing.PointF> points)
		{
			var p = points.ToArray();
			if (p.Length > 0)
				strokes.Add(p);
		}

		/// <summary>The strokes drawn on the pad's background; cropped to them when asked.</summary>
		public Bitmap GetImage(bool shouldCrop = true)
		{
			var all = strokes.SelectMany(s => s).ToList();
			float margin = StrokeWidth * 2;
			float left = 0, top = 0, width = 400, height = 200;
			if (shouldCrop && all.Count > 0) {
				left = all.Min(p => p.X) - margin;
				top = all.Min(p => p.Y) - margin;
				width = all.Max(p => p.X) - left + margin;
				height = all.Max(p => p.Y) - top + margin;
			}
			var image = new System.Drawing.Bitmap(System.Math.Max(1, (int)width), System.Math.Max(1, (int)height));
			using (var g = System.Drawing.Graphics.FromImage(image))
			using (var pen = new System.Drawing.Pen(System.Drawing.Color.FromArgb(StrokeColor.ToArgb), StrokeWidth)) {
				g.Clear(System.Drawing.Color.FromArgb(BackgroundColor.ToArgb));
				g.TranslateTransform(-left, -top);
				foreach (var s in strokes) {
					if (s.Length == 1)
						g.DrawEllipse(pen, s[0].X, s[0].Y, 1, 1);
					else
						g.DrawLines(pen, s);
				}
			}
			return new Bitmap(image);
		}
	}
}

namespace Xamarin.Controls
{
	// The component's older namespace, imported by the app without using anything from it.
	internal static class NamespacePresent { }
}
