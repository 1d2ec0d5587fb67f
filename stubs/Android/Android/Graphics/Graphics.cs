// Stand-in for Mono.Android's Android.Graphics: bitmaps do their image work through System.Drawing
// (libgdiplus under Mono); colours, typefaces and drawables are plain values.
using System;
using System.IO;

namespace Android.Graphics
{
	public enum TypefaceStyle { Normal = 0, Bold = 1, Italic = 2, BoldItalic = 3 }

	public class Typeface : Java.Lang.Object
	{
		public static readonly Typeface Serif = new Typeface(), SansSerif = new Typeface();
	}

	public struct Color
	{
		public Color(int argb) { ToArgb = argb; }
		public int ToArgb { get; private set; }
		public static Color Rgb(int r, int g, int b) { return new Color(unchecked((int)0xFF000000) | (r << 16) | (g << 8) | b); }
		public static Color Black { get { return Rgb(0, 0, 0); } }
		public static Color White { get { return Rgb(255, 255, 255); } }
	}

	public class Bitmap : Java.Lang.Object
	{
		public Bitmap(System.Drawing.Bitmap image) { Image = image; }
		/// <summary>The picture itself, for the components that draw into it.</summary>
		public System.Drawing.Bitmap Image { get; private set; }

		public bool Compress(CompressFormat format, int quality, Stream stream)
		{
			Image.Save(stream, format == CompressFormat.Png ? System.Drawing.Imaging.ImageFormat.Png : System.Drawing.Imaging.ImageFormat.Jpeg);
			return true;
		}

		public enum CompressFormat { Jpeg = 0, Png = 1 }
	}

	public static class BitmapFactory
	{
		/// <summary>Reads a picture file; with InJustDecodeBounds only its size, else scaled down by InSampleSize.</summary>
		public static Bitmap DecodeFile(string pathName, Options opts)
		{
			if (!File.Exists(pathName))
				return null;
			using (var image = new System.Drawing.Bitmap(pathName)) {
				opts.OutWidth = image.Width;
				opts.OutHeight = image.Height;
				if (opts.InJustDecodeBounds)
					return null;
				int sample = Math.Max(1, opts.InSampleSize);
				return new Bitmap(new System.Drawing.Bitmap(image, Math.Max(1, image.Width / sample), Math.Max(1, image.Height / sample)));
			}
		}

		public class Options : Java.Lang.Object
		{
			public bool InJustDecodeBounds { get; set; }
			public int InSampleSize { get; set; }
			public int OutWidth { get; set; }
			public int OutHeight { get; set; }
		}
	}
}

namespace Android.Graphics.Drawables
{
	/// <summary>A drawable is known here only by its resource name.</summary>
	public class Drawable : Java.Lang.Object
	{
		internal Drawable(string name) { Name = name; }
		internal string Name;
		public override string ToString() { return Name; }
	}
}
