/*
 * Wraps ImageProcessor with null guards and adds a rotate or flip on a clone. It also has a gamma
 * pass that leaves its source to the caller, and a 3x3 box blur over locked 24-bit pixel buffers.
 * ApplyPreset, ApplyAdjustments and Rotate return null for a null bitmap, while ApplyGamma and
 * ApplySimpleBlur do not check.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using SixLabors.ImageSharp.Processing;

namespace ZoomixImageViewer;

public class ImageTransformService
{
	// -------------------------
	// 自力実装
	// -------------------------
	public System.Drawing.Bitmap ApplyPreset(System.Drawing.Bitmap originalImage, ImagePreset preset)
	{
		if (originalImage == null) return null;
		return ImageProcessor.ApplyPreset(originalImage, preset);
	}

	public System.Drawing.Bitmap ApplyAdjustments(
		System.Drawing.Bitmap originalImage, float brightness, float contrast, float gamma, float saturation, float hue, float sharpen, float blur)
	{
		if (originalImage == null) return null;

		using var imgSharp = ImageProcessor.ToImageSharp(originalImage);
		imgSharp.Mutate(x =>
		{
			x.Brightness(brightness);
			x.Contrast(contrast);
			x.Saturate(saturation);
			x.Hue(hue);
			// Here sharpen runs before blur, the reverse order of ImageProcessor.ApplyAdjustments.
			if (sharpen > 0) x.GaussianSharpen(sharpen);
			if (blur > 0) x.GaussianBlur(blur);
		});

		using var adjusted = ImageProcessor.ToBitmap(imgSharp);
		// Unlike ImageProcessor.ApplyGamma, this version does not dispose src, so the intermediate
		// bitmap from ToBitmap is disposed here.
		return ApplyGamma(adjusted, gamma);
	}

	public System.Drawing.Bitmap Rotate(System.Drawing.Bitmap src, RotateFlipType type)
	{
		if (src == null) return null;
		// Rotating a clone leaves the caller's bitmap untouched.
		var clone = (Bitmap)src.Clone();
		clone.RotateFlip(type);
		return clone;
	}

	public System.Drawing.Bitmap ApplyGamma(System.Drawing.Bitmap src, float gammaValue)
	{
		int w = src.Width, h = src.Height;
		var dst = new Bitmap(w, h);
		using var g = Graphics.FromImage(dst);
		using var ia = new ImageAttributes();
		ia.SetGamma(Math.Max(0.1f, gammaValue));
		g.DrawImage(src, new Rectangle(0, 0, w, h), 0, 0, w, h, GraphicsUnit.Pixel, ia);
		return dst;
	}

	public unsafe System.Drawing.Bitmap ApplySimpleBlur(System.Drawing.Bitmap src)
	{
		int w = src.Width;
		int h = src.Height;

		// 出力画像
		Bitmap dst = new Bitmap(w, h, PixelFormat.Format24bppRgb);

		Rectangle rect = new Rectangle(0, 0, w, h);

		// Locking both as Format24bppRgb gives three bytes per pixel in B, G, R order. Because
		// both bitmaps share width and format, the source stride also addresses the output rows.
		BitmapData srcData = src.LockBits(rect, ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
		BitmapData dstData = dst.LockBits(rect, ImageLockMode.WriteOnly, PixelFormat.Format24bppRgb);

		int stride = srcData.Stride;

		byte* srcPtr = (byte*)srcData.Scan0;
		byte* dstPtr = (byte*)dstData.Scan0;

		// The loops start at 1 and stop one short of each edge so the 3x3 window stays inside the
		// image, which means the one-pixel border of dst is never written.
		for (int y = 1; y < h - 1; y++)
		{
			for (int x = 1; x < w - 1; x++)
			{
				int r = 0, g = 0, b = 0;

				for (int dy = -1; dy <= 1; dy++)
				{
					byte* row = srcPtr + (y + dy) * stride;

					for (int dx = -1; dx <= 1; dx++)
					{
						int p = (x + dx) * 3;

						r += row[p + 2];
						g += row[p + 1];
						b += row[p + 0];
					}
				}

				byte* outRow = dstPtr + y * stride;
				int i = x * 3;

				// Integer division averages the nine samples and truncates, so a sum of 800 gives
				// 88.
				outRow[i + 0] = (byte)(b / 9);
				outRow[i + 1] = (byte)(g / 9);
				outRow[i + 2] = (byte)(r / 9);
			}
		}

		src.UnlockBits(srcData);
		dst.UnlockBits(dstData);

		return dst;
	}
}
