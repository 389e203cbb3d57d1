using ZoomixImageViewer;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ZoomixImageViewer.Tests;

/// <summary>
/// Each test works in a new temporary folder, which also holds its image DB and settings file.
/// </summary>
internal static class TestFiles
{
    public static string NewFolder()
    {
        // Awaits inside the form then go on without a running message loop.
        WindowsFormsSynchronizationContext.AutoInstall = false;
        string folder = Path.Combine(Path.GetTempPath(), "zoomix-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        sql_class.db_path = Path.Combine(folder, "test.db");
        config_class.config_path = Path.Combine(folder, "settings.ini");
        return folder;
    }

    public static string Png(string folder, string name, Color color, int width = 40, int height = 20)
    {
        string path = Path.Combine(folder, name);
        using var bitmap = new Bitmap(width, height);
        using (var g = Graphics.FromImage(bitmap))
        {
            g.Clear(color);
        }
        bitmap.Save(path, System.Drawing.Imaging.ImageFormat.Png);
        return path;
    }
}
