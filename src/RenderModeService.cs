/*
 * Turns the edited bitmap into the bitmap shown for a zoom render mode: a clone, an ImageSharp
 * resize followed by sharpening, or a bitmap returned by one of AIProcessor's two upscalers. Every
 * path without AIProcessor returns a new Bitmap rather than editedImage itself, and the AI paths
 * pass AIProcessor a clone. Auto switches to RunUpscaleAsync only from zoom 4 upward.
 */
using System.Drawing;
using System.Drawing.Imaging;

using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Processing;
using SixLabors.ImageSharp.Processing.Processors.Transforms;

namespace ZoomixImageViewer;

public class RenderModeService
{
    private AIProcessor aiProcessor;

    public RenderModeService(
        AIProcessor aiProcessor)
    {
        this.aiProcessor = aiProcessor;
    }

    public async Task<Bitmap?> ApplyRenderModeAsync(
        ZoomRenderMode mode,

        Bitmap? editedImage,
        Bitmap? originalImage,

        string currentImagePath,

        float zoom,
        ImageSharp_HokanMode image_sharp_henkanmode)
    {
        // A null editedImage returns null for every mode.
        if (editedImage == null)
        {
            return null;
        }

        switch (mode)
        {
            case ZoomRenderMode.Normal:

                return (Bitmap)editedImage.Clone();

            case ZoomRenderMode.ImageSharp:

                return CreateLanczosZoom(editedImage, zoom, image_sharp_henkanmode);

            case ZoomRenderMode.RealEsrgan:

                return await ApplyRealEsrganAsync(
                    editedImage,
                    currentImagePath);

            case ZoomRenderMode.Waifu2x:

                return await ApplyWaifu2xAsync(
                    editedImage,
                    currentImagePath);

            case ZoomRenderMode.Auto:

                // The boundary is inclusive: zoom 3.9f gets a plain clone, while 4f and above go
                // through RunUpscaleAsync.
                if (zoom >= 4f)
                {
                    return await ApplyRealEsrganAsync(
                        editedImage,
                        currentImagePath);
                }

                return (Bitmap)editedImage.Clone();
            // Any mode value not listed, including an integer cast to ZoomRenderMode, falls back
            // to a clone.
            default:
                return (Bitmap)editedImage.Clone();
        }
    }

    private async Task<Bitmap> ApplyRealEsrganAsync(
        Bitmap editedImage,
        string currentImagePath)
    {
        // A clone is handed over, so editedImage itself never reaches RunUpscaleAsync.
        return await aiProcessor.RunUpscaleAsync(
            (Bitmap)editedImage.Clone(),
            currentImagePath);
    }

    private async Task<Bitmap> ApplyWaifu2xAsync(
        Bitmap editedImage,
        string currentImagePath)
    {
        return await aiProcessor.RunWaifu2xAsync(
            (Bitmap)editedImage.Clone(),
            currentImagePath);
    }

    private Bitmap CreateLanczosZoom(
        Bitmap src,
        float zoomFactor,
        ImageSharp_HokanMode image_sharp_henkanmode)
    {
        using var ms = new MemoryStream();

        // The GDI+ bitmap reaches ImageSharp as PNG bytes in memory, a lossless format, and
        // Position is rewound because Save leaves it at the end of the stream.
        src.Save(ms, ImageFormat.Png);
        ms.Position = 0;

        using SixLabors.ImageSharp.Image image =
            SixLabors.ImageSharp.Image.Load(ms);

        // Sizes truncate toward zero and never drop below 1: a 1000x3 image at zoom 0.25 gives 250
        // for the width and 0.75, clamped to 1, for the height.
        int w =
            Math.Max(1, (int)(src.Width * zoomFactor));

        int h =
            Math.Max(1, (int)(src.Height * zoomFactor));

        image.Mutate(x =>
        {
            // Each choice is named after the KnownResamplers property that it resizes with.
            x.Resize(w, h, (IResampler)typeof(KnownResamplers).GetProperty(image_sharp_henkanmode.ToString()).GetValue(null));
            // Sharpening runs after the resize in every case.
            x.GaussianSharpen();
        });

        using var output = new MemoryStream();

        // Output is re-encoded as PNG and rewound so the Bitmap constructor reads from the start.
        image.SaveAsPng(output);

        output.Position = 0;

        // The Bitmap is copied out of the decoded one, so it does not depend on the stream that is
        // disposed when this method returns.
        using var decoded = new Bitmap(output);
        return new Bitmap(decoded);
    }


}
