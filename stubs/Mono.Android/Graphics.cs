// Stand-in for the Android/Java libraries (Mono.Android): Android.Graphics, Android.Graphics.Drawables and Android.Text.
// A Canvas keeps its draw calls (a host lists the text and the drawable resources drawn); Paint measures text at a plausible average glyph width.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace Android.Graphics
{
	public enum Format { }

	[Flags]
	public enum PaintFlags { UnderlineText = 8 }

	public struct Color
	{
		readonly int argb;

		public Color(int argb)
		{
			this.argb = argb;
		}

		public byte A { get { return (byte)(argb >> 24); } }

		public int ToArgb()
		{
			return argb;
		}

		public static int Argb(int alpha, int red, int green, int blue)
		{
			return (alpha & 255) << 24 | (red & 255) << 16 | (green & 255) << 8 | (blue & 255);
		}

		public static int Rgb(int red, int green, int blue)
		{
			return Argb(255, red, green, blue);
		}

		public static implicit operator int(Color color)
		{
			return color.argb;
		}

		public override string ToString()
		{
			return "#" + ((uint)argb).ToString("X8");
		}

		public static Color Transparent { get { return new Color(0); } }
		public static Color Black { get { return new Color(Rgb(0, 0, 0)); } }
		public static Color White { get { return new Color(Rgb(255, 255, 255)); } }
		public static Color Red { get { return new Color(Rgb(255, 0, 0)); } }
		public static Color Yellow { get { return new Color(Rgb(255, 255, 0)); } }
		public static Color Orange { get { return new Color(Rgb(255, 165, 0)); } }
		public static Color YellowGreen { get { return new Color(Rgb(154, 205, 50)); } }
		public static Color DarkGreen { get { return new Color(Rgb(0, 100, 0)); } }
		public static Color DarkGray { get { return new Color(Rgb(169, 169, 169)); } }
		public static Color DimGray { get { return new Color(Rgb(105, 105, 105)); } }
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

		public int Left;
		public int Top;
		public int Right;
		public int Bottom;

		public int Width() { return Right - Left; }
		public int Height() { return Bottom - Top; }
		public int CenterX() { return (Left + Right) >> 1; }
		public int CenterY() { return (Top + Bottom) >> 1; }

		public void Set(int left, int top, int right, int bottom)
		{
			Left = left;
			Top = top;
			Right = right;
			Bottom = bottom;
		}
	}

	public class RectF : Java.Lang.Object
	{
		public RectF()
		{
		}

		public RectF(float left, float top, float right, float bottom)
		{
			Left = left;
			Top = top;
			Right = right;
			Bottom = bottom;
		}

		public RectF(Rect r)
			: this(r.Left, r.Top, r.Right, r.Bottom)
		{
		}

		public float Left;
		public float Top;
		public float Right;
		public float Bottom;

		public float CenterX() { return (Left + Right) * 0.5f; }
		public float CenterY() { return (Top + Bottom) * 0.5f; }

		public bool Contains(float x, float y)
		{
			return Left < Right && Top < Bottom && x >= Left && x < Right && y >= Top && y < Bottom;
		}
	}

	public class Point : Java.Lang.Object
	{
		public int X;
		public int Y;
	}

	public class Path : Java.Lang.Object
	{
		internal readonly List<PointF> Points = new List<PointF>();

		public void MoveTo(float x, float y) { Points.Add(new PointF { X = x, Y = y }); }
		public void LineTo(float x, float y) { Points.Add(new PointF { X = x, Y = y }); }
		/// <summary>
		/// Does nothing, whereas Android closes the current contour; DrawPath below ignores the
		/// points anyway.
		/// </summary>
		public void Close() { }

		internal struct PointF
		{
			public float X;
			public float Y;
		}
	}

	public class Shader : Java.Lang.Object
	{
		public sealed class TileMode : Java.Lang.Object
		{
			public static readonly TileMode Clamp = new TileMode();
		}
	}

	public class LinearGradient : Shader
	{
		/// <summary>
		/// All arguments are ignored and nothing is stored, unlike Android, which builds a gradient
		/// shader from them.
		/// </summary>
		public LinearGradient(float x0, float y0, float x1, float y1, Color color0, Color color1, Shader.TileMode tile)
		{
		}
	}

	public class ColorFilter : Java.Lang.Object
	{
	}

	public class PorterDuff : Java.Lang.Object
	{
		public sealed class Mode : Java.Lang.Object
		{
			public static readonly Mode Multiply = new Mode();
		}
	}

	public class PorterDuffColorFilter : ColorFilter
	{
		/// <summary>
		/// The mode is ignored and nothing is applied to any drawing; the filter only keeps its
		/// color.
		/// </summary>
		public PorterDuffColorFilter(Color color, PorterDuff.Mode mode)
		{
			Color = color;
		}

		public Color Color { get; private set; }
	}

	public class Paint : Java.Lang.Object
	{
		public Paint()
		{
		}

		public bool AntiAlias { get; set; }
		public bool FilterBitmap { get; set; }
		public bool Dither { get; set; }
		public Color Color { get; set; } = Color.Black;
		public float TextSize { get; set; } = 12f;
		public float StrokeWidth { get; set; }
		public Align TextAlign { get; set; } = Align.Left;
		public Shader Shader { get; private set; }
		public ColorFilter ColorFilter { get; private set; }
		public Style CurrentStyle { get; private set; } = Style.Fill;

		public int Alpha
		{
			get { return Color.A; }
			set { Color = new Color((Color.ToArgb() & 0x00ffffff) | (value & 255) << 24); }
		}

		public void SetStyle(Style style)
		{
			CurrentStyle = style;
		}

		public Shader SetShader(Shader shader)
		{
			Shader = shader;
			return shader;
		}

		public ColorFilter SetColorFilter(ColorFilter filter)
		{
			ColorFilter = filter;
			return filter;
		}

		/// <summary>Text is as wide as 0.55 of the text size per character, capitals 0.7 of it high, sitting on the baseline.</summary>
		public float MeasureText(string text)
		{
			return text == null ? 0 : text.Length * TextSize * 0.55f;
		}

		public void GetTextBounds(string text, int start, int end, Rect bounds)
		{
			// Uses only end - start and ignores the characters themselves, whereas Android
			// measures the actual glyphs of that range.
			bounds.Set(0, -(int)Math.Ceiling(TextSize * 0.7f), (int)Math.Ceiling((end - start) * TextSize * 0.55f), (int)Math.Ceiling(TextSize * 0.2f));
		}

		public sealed class Style : Java.Lang.Object
		{
			public static readonly Style Fill = new Style();
			public static readonly Style Stroke = new Style();
			public static readonly Style FillAndStroke = new Style();
		}

		public sealed class Align : Java.Lang.Object
		{
			public static readonly Align Left = new Align();
			public static readonly Align Center = new Align();
		}
	}

	/// <summary>One draw call on a Canvas.</summary>
	public class DrawOp
	{
		public string Kind;
		public string Text;
		public float X;
		public float Y;
		public float Right;
		public float Bottom;
		public Color Color;

		public override string ToString()
		{
			return Text != null ? Kind + " \"" + Text + "\" at " + X + "," + Y : Kind + " " + X + "," + Y + "-" + Right + "," + Bottom;
		}
	}

	public class Canvas : Java.Lang.Object
	{
		int saves;

		public Canvas()
		{
		}

		/// <summary>Every draw call so far, in order.</summary>
		public readonly List<DrawOp> Ops = new List<DrawOp>();

		void Add(string kind, float x, float y, float right, float bottom, Paint paint, string text = null)
		{
			lock (Ops)
				Ops.Add(new DrawOp { Kind = kind, X = x, Y = y, Right = right, Bottom = bottom, Color = paint != null ? paint.Color : Color.Transparent, Text = text });
		}

		public int Save() { return ++saves; }

		public void DrawRect(RectF rect, Paint paint) { Add("rect", rect.Left, rect.Top, rect.Right, rect.Bottom, paint); }
		public void DrawRect(Rect rect, Paint paint) { Add("rect", rect.Left, rect.Top, rect.Right, rect.Bottom, paint); }
		public void DrawRect(float left, float top, float right, float bottom, Paint paint) { Add("rect", left, top, right, bottom, paint); }
		/// <summary>
		/// The corner radii are ignored; the op is recorded as a plain box.
		/// </summary>
		public void DrawRoundRect(RectF rect, float rx, float ry, Paint paint) { Add("roundrect", rect.Left, rect.Top, rect.Right, rect.Bottom, paint); }
		public void DrawLine(float startX, float startY, float stopX, float stopY, Paint paint) { Add("line", startX, startY, stopX, stopY, paint); }
		public void DrawCircle(float cx, float cy, float radius, Paint paint) { Add("circle", cx - radius, cy - radius, cx + radius, cy + radius, paint); }
		/// <summary>
		/// Records only the kind and the paint color with zero coordinates, not the path's points.
		/// </summary>
		public void DrawPath(Path path, Paint paint) { Add("path", 0, 0, 0, 0, paint); }
		public void DrawText(string text, float x, float y, Paint paint) { Add("text", x, y, x + paint.MeasureText(text), y, paint, text); }
		public void DrawText(string text, int start, int end, float x, float y, Paint paint) { DrawText(text.Substring(start, end - start), x, y, paint); }

		/// <summary>A drawable resource of the app drawn at its bounds, recorded by its name.</summary>
		internal void DrawResource(string name, Rect bounds, int alpha) { Add("image", bounds.Left, bounds.Top, bounds.Right, bounds.Bottom, new Paint { Color = new Color(alpha << 24) }, name); }
	}

	public class Bitmap : Java.Lang.Object
	{
		public int Width { get; internal set; }
		public int Height { get; internal set; }
		public string Path { get; internal set; }
	}

	public static class BitmapFactory
	{
		public class Options : Java.Lang.Object
		{
			public bool InJustDecodeBounds;
			public int InSampleSize;
			public int OutWidth;
			public int OutHeight;
		}

		/// <summary>Reads the size from a PNG or JPEG header (no pixels); null when the file is not an image.</summary>
		public static Bitmap DecodeFile(string pathName, Options opts)
		{
			int width, height;
			if (!File.Exists(pathName) || !ReadSize(File.ReadAllBytes(pathName), out width, out height))
				return null;
			// Any sample size of 1 or more divides the size as given, whereas Android rounds it
			// down to a power of two. For example, a size of 3 turns a 1200-pixel width into
			// 1200/3 = 400 here, but into 1200/2 = 600 on Android.
			var sample = opts == null || opts.InSampleSize < 1 ? 1 : opts.InSampleSize;
			if (opts != null)
			{
				opts.OutWidth = width / sample;
				opts.OutHeight = height / sample;
				if (opts.InJustDecodeBounds)
					return null;
			}
			return new Bitmap { Width = width / sample, Height = height / sample, Path = pathName };
		}

		public static Bitmap DecodeFile(string pathName)
		{
			return DecodeFile(pathName, null);
		}

		public static Task<Bitmap> DecodeFileAsync(string pathName, Options opts)
		{
			return Task.Run(() => DecodeFile(pathName, opts));
		}

		static bool ReadSize(byte[] b, out int width, out int height)
		{
			width = height = 0;
			if (b.Length > 24 && b[0] == 0x89 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G')
			{
				width = b[16] << 24 | b[17] << 16 | b[18] << 8 | b[19];
				height = b[20] << 24 | b[21] << 16 | b[22] << 8 | b[23];
				return true;
			}
			if (b.Length < 4 || b[0] != 0xff || b[1] != 0xd8)
				return false;
			for (int i = 2; i + 9 < b.Length;)
			{
				if (b[i] != 0xff)
					return false;
				int marker = b[i + 1], length = b[i + 2] << 8 | b[i + 3];
				if (marker >= 0xc0 && marker <= 0xcf && marker != 0xc4 && marker != 0xc8 && marker != 0xcc)
				{
					height = b[i + 5] << 8 | b[i + 6];
					width = b[i + 7] << 8 | b[i + 8];
					return true;
				}
				i += 2 + length;
			}
			return false;
		}
	}
}

namespace Android.Graphics.Drawables
{
	public abstract class Drawable : Java.Lang.Object
	{
		Rect bounds = new Rect();

		/// <summary>The live bounds: changing the returned Rect changes the drawable's bounds.</summary>
		public Rect Bounds
		{
			get { return bounds; }
			set { bounds = value ?? new Rect(); }
		}

		public virtual int Alpha { get; set; } = 255;

		public void SetBounds(int left, int top, int right, int bottom)
		{
			bounds.Set(left, top, right, bottom);
		}

		public abstract void Draw(Canvas canvas);
		public abstract void SetAlpha(int alpha);
		public abstract void SetColorFilter(ColorFilter colorFilter);
		public abstract int Opacity { get; }
	}

	public class ColorDrawable : Drawable
	{
		public ColorDrawable(Color color)
		{
			Color = color;
		}

		public Color Color { get; set; }

		public override void Draw(Canvas canvas)
		{
			// Draws with the color as set and ignores Alpha, whereas Android's ColorDrawable
			// scales the color's alpha by it.
			canvas.DrawRect(Bounds, new Paint { Color = Color });
		}

		public override void SetAlpha(int alpha)
		{
			Alpha = alpha;
		}

		/// <summary>
		/// Empty, so the filter is ignored, unlike Android's ColorDrawable, which applies it when
		/// drawing.
		/// </summary>
		public override void SetColorFilter(ColorFilter colorFilter)
		{
		}

		public override int Opacity
		{
			// Always -3 (translucent), whereas Android's ColorDrawable reports opaque or
			// transparent when its alpha is 255 or 0.
			get { return -3; }
		}
	}

	/// <summary>A drawable resource of the app (an image or an XML drawable), known by its name.</summary>
	internal class ResourceDrawable : Drawable
	{
		public ResourceDrawable(string name)
		{
			Name = name;
		}

		public string Name { get; private set; }

		public override void Draw(Canvas canvas)
		{
			canvas.DrawResource(Name, Bounds, Alpha);
		}

		public override void SetAlpha(int alpha)
		{
			Alpha = alpha;
		}

		public override void SetColorFilter(ColorFilter colorFilter)
		{
		}

		public override int Opacity
		{
			get { return -3; }
		}

		public override string ToString()
		{
			return Name;
		}
	}
}

namespace Android.Graphics.Drawables.Shapes
{
	// HomeActivity imports this namespace and uses none of it; the one type keeps the namespace in being.
	public abstract class Shape : Java.Lang.Object
	{
	}
}

namespace Android.Text
{
	public class TextPaint : Android.Graphics.Paint
	{
	}

	// A using alias names Selection; nothing calls it.
	public static class Selection
	{
	}
}
