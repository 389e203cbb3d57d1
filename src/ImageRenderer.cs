/*
 * Draws the current image centred in the client area at a given zoom and pan offset. It chooses
 * interpolation by mode and interaction state, and can overlay the mode and zoom in the top-right
 * corner.
 */
namespace ZoomixImageViewer;

using System;
using System.Drawing;
using System.Drawing.Drawing2D;

public class ImageRenderer
{
	public void Render(
		Graphics g,
		Size clientSize,
		Bitmap? image,
		Bitmap? originalImage,
		float zoom,
		float offsetX,
		float offsetY,
		bool isInteracting,
		bool showStatusText,
		ZoomRenderMode renderMode,
		string statusMessage,
		NormalHokanMode hokanMode)
	{
		g.Clear(Color.Black);
		
		if (image == null || originalImage == null)
		{
			return;
		}

		// Zoom is relative to originalImage, so a smaller display image is stretched to match. For
		// example, with an original 4000 wide, an image 1000 wide and zoom 0.5, the scale is 2 and
		// the draw width is 2000.
		float scale = zoom * originalImage.Width / image.Width;
		int dw = (int)Math.Round(image.Width * scale), dh = (int)Math.Round(image.Height * scale);
		int x = (clientSize.Width - dw) / 2 + (int)Math.Round(offsetX), y = (clientSize.Height - dh) / 2 + (int)Math.Round(offsetY);
		// A mode not listed here leaves the Graphics object's current interpolation setting in
		// place.
		switch (hokanMode)
		{
		case NormalHokanMode.Nearest_Bicubic:
			g.InterpolationMode = isInteracting ? InterpolationMode.NearestNeighbor : InterpolationMode.HighQualityBicubic;
			break;
		case NormalHokanMode.Nearest:
			g.InterpolationMode = InterpolationMode.NearestNeighbor;
			break;
		case NormalHokanMode.Bilinear:
			g.InterpolationMode = InterpolationMode.Bilinear;
			break;
		case NormalHokanMode.Bicubic:
			g.InterpolationMode = InterpolationMode.HighQualityBicubic;
			break;
		}
		g.PixelOffsetMode = isInteracting ? PixelOffsetMode.HighSpeed : PixelOffsetMode.HighQuality;
		g.DrawImage(image, x, y, dw, dh);

		if (showStatusText)
		{
			using var font = new Font("Segoe UI", 16);
			string modeText = $"Mode: {renderMode}  Zoom: {zoom:F2}x ";
			var textSize = g.MeasureString(modeText, font);

			float tx = clientSize.Width - textSize.Width - 20;
			float ty = 20;

			g.DrawString(modeText, font, Brushes.White, tx, ty);
		}
	}
}
