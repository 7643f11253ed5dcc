// Stands in for Mono.Android's Android.Graphics and Android.Graphics.Drawables: colours, typefaces, bitmaps and drawables the app names, with no pixels.
using System.IO;

namespace Android.Graphics
{
	public struct Color
	{
		readonly int argb;
		public Color (int argb) { this.argb = argb; Name = null; }
		internal Color (Color color, string name) { argb = color.argb; Name = name; }
		/// <summary>The colour resource it was read from, if any.</summary>
		internal string Name { get; }
		public int ToArgb () => argb;
		/// <summary>"#RRGGBB" or "#AARRGGBB".</summary>
		public static Color ParseColor (string colorString) =>
			new Color ((int)(System.Convert.ToUInt32 (colorString.Substring (1), 16) | (colorString.Length == 7 ? 0xFF000000 : 0)));
		public override string ToString () => "#" + argb.ToString ("X8");
	}

	public class Typeface : Java.Lang.Object
	{
		Typeface () { }
		public static Typeface Default { get; } = new Typeface ();
		public static Typeface DefaultBold { get; } = new Typeface ();
	}

	/// <summary>Keeps its size and, when decoded, the encoded bytes it came from.</summary>
	public class Bitmap : Java.Lang.Object
	{
		public int Width { get; private set; }
		public int Height { get; private set; }
		public byte[] Data { get; private set; }

		public static Bitmap CreateBitmap (int width, int height, Config config) => new Bitmap { Width = width, Height = height };
		internal static Bitmap FromData (byte[] data) => new Bitmap { Data = data };

		public sealed class Config : Java.Lang.Object
		{
			Config () { }
			public static Config Argb8888 { get; } = new Config ();
		}
	}

	public static class BitmapFactory
	{
		public static Bitmap DecodeStream (Stream stream)
		{
			var bytes = new MemoryStream ();
			stream.CopyTo (bytes);
			return Bitmap.FromData (bytes.ToArray ());
		}
	}

	public class Rect : Java.Lang.Object
	{
		public Rect (int left, int top, int right, int bottom) { }
	}

	public class RectF : Java.Lang.Object
	{
		public RectF (Rect r) { }
	}

	public class Xfermode : Java.Lang.Object { }

	public static class PorterDuff
	{
		public enum Mode { SrcIn }
	}

	public class PorterDuffXfermode : Xfermode
	{
		public PorterDuffXfermode (PorterDuff.Mode mode) { }
	}

	public class Paint : Java.Lang.Object
	{
		public bool AntiAlias { get; set; }
		public Color Color { get; set; }
		public Xfermode SetXfermode (Xfermode xfermode) => xfermode;
	}

	/// <summary>Draws nothing: the stand-in bitmaps have no pixels.</summary>
	public class Canvas : Java.Lang.Object
	{
		public Canvas (Bitmap bitmap) { }
		public void DrawARGB (int a, int r, int g, int b) { }
		public void DrawRoundRect (RectF rect, float rx, float ry, Paint paint) { }
		public void DrawBitmap (Bitmap bitmap, Rect src, Rect dst, Paint paint) { }
	}
}

namespace Android.Graphics.Drawables
{
	public class Drawable : Java.Lang.Object
	{
		/// <summary>The drawable resource it was made from, or 0.</summary>
		public int ResourceId { get; internal set; }
		/// <summary>The name it was read under (CreateFromStream's srcName, e.g. a URL), or null.</summary>
		public string SourceName { get; private set; }

		/// <summary>A bitmap drawable of the stream's bytes; null when the stream is empty.</summary>
		public static Drawable CreateFromStream (Stream stream, string srcName)
		{
			var bitmap = BitmapFactory.DecodeStream (stream);
			return bitmap.Data.Length == 0 ? null : new BitmapDrawable (bitmap) { SourceName = srcName };
		}
	}

	public class ColorDrawable : Drawable
	{
		public ColorDrawable (Color color) { Color = color; }
		public Color Color { get; }
	}

	public class BitmapDrawable : Drawable
	{
		public BitmapDrawable (Bitmap bitmap) { }
	}
}
