/*
 * Keeps a zoom factor and offsets from the viewport centre that place an image on screen. Fit,
 * ResetTo1x and Reset set a starting state, ZoomAt scales around the cursor and Pan shifts by a
 * mouse delta. Clamp then limits the offsets using the current Zoom, so it is meant to run after
 * the calls that change Zoom or the offsets.
 */
using System;
using System.Drawing;

namespace ZoomixImageViewer
{
    public class ZoomPanController
    {
        public float Zoom { get; set; } = 1f;
        public float OffsetX { get; set; } = 0f;
        public float OffsetY { get; set; } = 0f;

        public const float MinZoom = 0.05f;
        public const float MaxZoom = 20f;

        public void ResetTo1x(Size viewport, Bitmap image)
        {
            if (image == null) return;

            Zoom = 1.0f;

            // Offsets are centre-relative, as in ZoomAt and Clamp, so 0 centres the image.
            OffsetX = 0f;
            OffsetY = 0f;
        }

        public void Fit(Size clientSize, Bitmap originalImage)
        {
            if (originalImage == null) return;

            float fitZoomX = (float)clientSize.Width / originalImage.Width;
            float fitZoomY = (float)clientSize.Height / originalImage.Height;
            // Outer Math.Min caps at 1 so Fit only shrinks: for an 800x600 client and a 1600x900
            // image, min(0.5, 0.667) gives 0.5, while a small image stays at 1.
            Zoom = Math.Min(1f, Math.Min(fitZoomX, fitZoomY));

            OffsetX = 0f;
            OffsetY = 0f;
        }

        public void ZoomAt(int mouseX, int mouseY, int delta, Size clientSize)
        {
            float oldZoom = Zoom;
            // A delta of zero counts as zooming out, and 0.87 is not the exact inverse of 1.15.
            float zoomFactor = delta > 0 ? 1.15f : 0.87f;
            Zoom *= zoomFactor;
            // Clamping before the ratio below makes the offsets follow the real change; at a limit
            // the ratio is 1 and the offsets stay put.
            Zoom = Math.Clamp(Zoom, MinZoom, MaxZoom);

            float centerX = mouseX - clientSize.Width / 2f;
            float centerY = mouseY - clientSize.Height / 2f;
            // Keeps the image point under the cursor fixed: with offset 0, cursor 100 px right of
            // centre and zoom 1 to 1.15, OffsetX becomes -100*1.15+100 = -15.
            OffsetX = (OffsetX - centerX) * (Zoom / oldZoom) + centerX;
            OffsetY = (OffsetY - centerY) * (Zoom / oldZoom) + centerY;
        }

        public void Pan(int dx, int dy)
        {
            OffsetX += dx;
            OffsetY += dy;
        }

        public void Clamp(Size clientSize, Bitmap image, Bitmap originalImage)
        {
            if (image == null || originalImage == null) return;

            // Works when image is a scaled copy of originalImage; scaledWidth below comes to
            // originalImage.Width * Zoom, and the height uses the same width ratio.
            float effectiveZoom = Zoom * originalImage.Width / image.Width;

            float scaledWidth = image.Width * effectiveZoom;
            float scaledHeight = image.Height * effectiveZoom;

            // Half the overflow on each side: a 1000 px wide image in an 800 px client allows
            // offsets from -100 to 100, and an image smaller than the client gets 0, so it stays
            // centred.
            float maxX = Math.Max(0f, (scaledWidth - clientSize.Width) / 2f);
            float maxY = Math.Max(0f, (scaledHeight - clientSize.Height) / 2f);

            OffsetX = Math.Max(-maxX, Math.Min(maxX, OffsetX));
            OffsetY = Math.Max(-maxY, Math.Min(maxY, OffsetY));
        }

        public void Reset()
        {
            Zoom = 1.0f;
            OffsetX = 0f;
            OffsetY = 0f;
        }
    }
}
