/*
 * Converts System.Drawing bitmaps to ImageSharp images and back through in-memory BMP or PNG
 * streams. It applies a per-pixel film look, ImageSharp colour, blur and sharpen steps, and a GDI+
 * gamma pass. ApplyPreset runs the film pass before the ImageSharp steps. ApplyAdjustments ends
 * with ApplyGamma, which disposes the bitmap it receives.
 */
namespace ZoomixImageViewer;

using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;
using SixLabors.ImageSharp.Processing;

public static class ImageProcessor
{
	public static Bitmap ApplyPreset(Bitmap original, ImagePreset preset)
	{
		// The film pass edits this converted copy in place, so the caller's bitmap is left
		// unchanged.
		using var imgSharp = ToImageSharp(original);

		// フィルムアーティファクト
		if (preset.Film != null)
		{
			ApplyFilmEffect(imgSharp, preset.Film);
		}

		// Preset補正
		imgSharp.Mutate(x =>
		{
			x.Brightness(preset.Brightness);
			x.Contrast(preset.Contrast);
			x.Saturate(preset.Saturation);
			x.Hue(preset.Hue);
			if (preset.Blur > 0)
			{
				x.GaussianBlur(preset.Blur);
			}
			if (preset.Sharpen > 0)
			{
				x.GaussianSharpen(preset.Sharpen);
			}
		});
		return ToBitmap(imgSharp);
	}

	public static Bitmap ApplyAdjustments(Bitmap original, float brightness, float contrast, float gamma, float saturation, float hue, float sharpen, float blur)
	{
		using var input = new MemoryStream();
		// The non-generic Load keeps the decoded pixel format instead of forcing Rgb24 as
		// ToImageSharp does.
		original.Save(input, ImageFormat.Png);
		input.Position = 0;
		using var image = SixLabors.ImageSharp.Image.Load(input);
		image.Mutate(x =>
		{
			x.Brightness(brightness);
			x.Contrast(contrast);
			x.Saturate(saturation);
			x.Hue(hue);
			if (blur > 0)
			{
				x.GaussianBlur(blur);
			}
			if (sharpen > 0)
			{
				x.GaussianSharpen(sharpen);
			}
		});
		using var ms = new MemoryStream();
		image.SaveAsPng(ms);
		ms.Position = 0;
		// The intermediate bitmap is handed to ApplyGamma, which disposes it after drawing.
		return ApplyGamma(new Bitmap(ms), gamma);
	}

	public static Bitmap ApplyGamma(Bitmap src, float gammaValue)
	{
		int w = src.Width, h = src.Height;
		var dst = new Bitmap(w, h);
		using var g = Graphics.FromImage(dst);
		using var ia = new ImageAttributes();
		// Gamma is floored at 0.1, so a value of 0 or below behaves as 0.1.
		ia.SetGamma(Math.Max(0.1f, gammaValue));
		g.DrawImage(src, new System.Drawing.Rectangle(0, 0, w, h), 0, 0, w, h, GraphicsUnit.Pixel, ia);
		src.Dispose();
		return dst;
	}

	public static void ApplyFilmEffect(Image<Rgb24> img, FilmPreset p)
	{
		var rand = new Random();
		img.ProcessPixelRows(accessor =>
		{
			for (int y = 0; y < accessor.Height; y++)
			{
				var row = accessor.GetRowSpan(y);
				for (int x = 0; x < row.Length; x++)
				{
					ref var pixel = ref row[x];

					double r = pixel.R;
					double g = pixel.G;
					double b = pixel.B;

					// -----------------------------
					// 🎨 1. saturation
					// -----------------------------
					double gray = (r + g + b) / 3.0;
					// Each channel is pulled toward the channel average: r=200, g=100, b=0 gives
					// gray 100, and Saturation 0.5 yields 150, 100, 50.
					r = gray + (r - gray) * p.Saturation;
					g = gray + (g - gray) * p.Saturation;
					b = gray + (b - gray) * p.Saturation;

					// -----------------------------
					// 🎨 2. color intent
					// -----------------------------
					r *= p.Red;
					g *= p.Green;
					b *= p.Blue;

					// -----------------------------
					// 🌗 3. contrast + lift
					// -----------------------------
					r = (r - 128) * p.Contrast + 128 + p.BlackLift;
					g = (g - 128) * p.Contrast + 128 + p.BlackLift;
					b = (b - 128) * p.Contrast + 128 + p.BlackLift;

					// -----------------------------
					// 🎬 4. gamma（トーン変形の核心）
					// -----------------------------
					r = 255.0 * Math.Pow(r / 255.0, p.Gamma);
					g = 255.0 * Math.Pow(g / 255.0, p.Gamma);
					b = 255.0 * Math.Pow(b / 255.0, p.Gamma);

					// -----------------------------
					// 🎞 5. noise（共通）
					// -----------------------------
					int n = rand.Next(-p.Noise, p.Noise + 1);
					r += n;
					g += n;
					b += n;

					// -----------------------------
					// 🔒 6. clamp
					// -----------------------------
					pixel.R = Clamp(r);
					pixel.G = Clamp(g);
					pixel.B = Clamp(b);
				}
			}
		});
	}

	public static Image<Rgb24> ToImageSharp(Bitmap bmp)
	{
		using var ms = new MemoryStream();
		bmp.Save(ms, ImageFormat.Bmp);
		ms.Position = 0;
		return SixLabors.ImageSharp.Image.Load<Rgb24>(ms);
	}

	public static Bitmap ToBitmap(Image<Rgb24> img)
	{
		using var ms = new MemoryStream();
		img.SaveAsBmp(ms);
		ms.Position = 0;
		// A Bitmap read from a stream needs that stream to stay open, so it is copied into a new
		// Bitmap before ms is disposed.
		using var decoded = new Bitmap(ms);
		return new Bitmap(decoded);
	}

	private static byte Clamp(double v)
	{
		if (v < 0) return 0;
		if (v > 255) return 255;
		// The cast truncates, so 164.4 becomes 164.
		return (byte)v;
	}
}
