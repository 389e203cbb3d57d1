/*
 * Defines the option sets for how zoomed images are drawn: a rendering path, an interpolation
 * method for normal drawing and a resampling filter for ImageSharp.
 */
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;


namespace ZoomixImageViewer
{
    public enum ZoomRenderMode
    {
        Auto = 0,
        Normal = 1,
        ImageSharp = 2,
        RealEsrgan = 3,
        Waifu2x = 4,
    }

    public enum NormalHokanMode
    {
        /// <summary>
        /// Combines two methods in one choice: ImageRenderer uses nearest while dragging and bicubic
        /// otherwise.
        /// </summary>
        Nearest_Bicubic = 0,
        Nearest = 1,
        Bilinear = 2,
        Bicubic = 3,
    }

    /// <summary>
    /// Lanczos3 has value 0, so a default value of this type means Lanczos3.
    /// </summary>
    public enum ImageSharp_HokanMode
    {
        Lanczos3 = 0,
        Lanczos2 = 1,
        Lanczos5 = 2,
        Lanczos8 = 3,
        Box = 4,
        NearestNeighbor = 5,
        Triangle = 6,
        Hermite = 7,
        RobidouxSharp = 8,
        Bicubic = 9,
        CatmullRom = 10,
        MitchellNetravali = 11,
        Spline = 12,
        Welch = 13,
        Robidoux = 14,
    }
}
