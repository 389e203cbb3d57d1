namespace ZoomixImageViewer.Properties;

/// <summary>
/// Blank placeholder images for the Flat, previous and next buttons: the original button art is
/// missing, so each property returns an empty transparent bitmap.
/// </summary>
internal static class Resources
{
    internal static Bitmap bt_stop => new Bitmap(24, 24);

    internal static Bitmap bt_prev => new Bitmap(24, 24);

    internal static Bitmap bt_next => new Bitmap(24, 24);
}
