// Stand-in for Xamarin's Android.Graphics (Mono.Android): bitmaps, canvases, paints, rects and
// colours, with the members the app calls. Nothing is rendered: a bitmap keeps its pixels and
// the texts drawn over it, and a view's canvas keeps the bitmap drawn on it.
using System.Collections.Generic;

namespace Android.Graphics
{
	public struct Color
	{
		readonly int argb;

		public Color(int argb)
		{
			this.argb = argb;
		}

		public static Color Black
		{
			get { return new Color(unchecked((int)0xFF000000)); }
		}

		public static Color Blue
		{
			get { return new Color(unchecked((int)0xFF0000FF)); }
		}

		public static Color Brown
		{
			get { return new Color(unchecked((int)0xFFA52A2A)); }
		}

		public static Color Red
		{
			get { return new Color(unchecked((int)0xFFFF0000)); }
		}

		public int ToArgb()
		{
			return argb;
		}
	}

	public class Bitmap : Java.Lang.Object
	{
		readonly int[] pixels;

		Bitmap(int width, int height)
		{
			Width = width;
			Height = height;
			pixels = new int[width * height];
		}

		public int Width { get; }
		public int Height { get; }

		// The texts drawn over the pixels since they were last set.
		public List<string> Texts { get; } = new List<string>();

		public static Bitmap CreateBitmap(int width, int height, Config config)
		{
			return new Bitmap(width, height);
		}

		public void SetPixels(int[] pixels, int offset, int stride, int x, int y, int width, int height)
		{
			for (int row = 0; row < height; row++)
				System.Array.Copy(pixels, offset + row * stride, this.pixels, (y + row) * Width + x, width);
			Texts.Clear();
		}

		public int GetPixel(int x, int y)
		{
			return pixels[y * Width + x];
		}

		public Bitmap Copy(Config config, bool isMutable)
		{
			Bitmap copy = new Bitmap(Width, Height);
			pixels.CopyTo(copy.pixels, 0);
			copy.Texts.AddRange(Texts);
			return copy;
		}

		public sealed class Config : Java.Lang.Object
		{
			public static readonly Config Rgb565 = new Config();

			Config()
			{
			}
		}
	}

	public class Canvas : Java.Lang.Object
	{
		readonly Bitmap bitmap;

		public Canvas(Bitmap bitmap)
		{
			this.bitmap = bitmap;
			Width = bitmap.Width;
			Height = bitmap.Height;
		}

		// A view's canvas, of the view's size.
		internal Canvas(int width, int height)
		{
			Width = width;
			Height = height;
		}

		public int Width { get; }
		public int Height { get; }

		// The bitmap last drawn on this canvas, as it was then.
		internal Bitmap Drawn { get; private set; }

		public void DrawText(string text, float x, float y, Paint paint)
		{
			bitmap?.Texts.Add(text);
		}

		public void DrawBitmap(Bitmap bitmap, Rect src, Rect dst, Paint paint)
		{
			Drawn = bitmap.Copy(Bitmap.Config.Rgb565, false);
		}
	}

	public class Paint : Java.Lang.Object
	{
		public float TextSize { get; set; }
		public Color Color { get; set; }
	}

	public class Rect : Java.Lang.Object
	{
		public Rect()
		{
		}

		public Rect(int left, int top, int right, int bottom)
		{
			Left = left;
			Top = top;
			Right = right;
			Bottom = bottom;
		}

		public int Left { get; set; }
		public int Top { get; set; }
		public int Right { get; set; }
		public int Bottom { get; set; }
	}
}
