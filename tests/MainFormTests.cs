/*
 * Drives MainForm through folder and ZIP browsing, delete and the drag-and-drop window, checking
 * the labels and currentFilePath after each step. It then checks ZoomPanController and
 * ImageRenderer on their own. Each test makes its PNGs in its own new folder, and one made without
 * a size is 40 x 20, as the labels show.
 */
using System.IO.Compression;
using System.Reflection;

namespace ZoomixImageViewer.Tests;

/// <summary>
/// The main window's jobs: a folder, a ZIP, delete and the D＆D window, and the zoom rules beneath.
/// </summary>
public class MainFormTests
{
    private readonly string folder = TestFiles.NewFolder();

    [Fact]
    public void OpenImage_BrowsesItsFolder()
    {
        string a = TestFiles.Png(folder, "a.png", Color.Red);
        // b is 60 x 30, so its label differs from the others.
        string b = TestFiles.Png(folder, "b.png", Color.Green, 60, 30);
        string c = TestFiles.Png(folder, "c.png", Color.Blue);
        string note = Path.Combine(folder, "note.txt");
        File.WriteAllText(note, "no image");
        string empty = Path.Combine(folder, "empty");
        Directory.CreateDirectory(empty);
        using var form = new MainForm();

        // The folder's images sort a, b, c; note.txt and the subfolder are left out, so b reads "2
        // / 3".
        form.OpenImage(b);
        Assert.Equal("フォルダ", form.viewerUI.LblListType.Text);
        Assert.Equal("2 / 3", form.viewerUI.LblCount.Text);
        Assert.Equal("b.png  60 x 30", form.viewerUI.LblInfo.Text);

        form.next_img();
        // The second step is at the end and does nothing.
        form.next_img();
        // Stepping does not refresh the labels, so this call does.
        form.UpdateInfoUI();
        Assert.Equal(c, form.currentFilePath);
        Assert.Equal("3 / 3", form.viewerUI.LblCount.Text);

        form.viewerUI.Img_List.Value = 0;
        // Slider value 0 moves to a; stepping back from the first item then does nothing.
        form.Img_List_Scroll_Force();
        Assert.Equal(a, form.currentFilePath);
        form.prev_img();
        Assert.Equal(a, form.currentFilePath);

        // Neither a file that is no image nor a folder without images changes what is shown.
        form.OpenImage(note);
        form.OpenFolderList(empty);
        Assert.Equal(a, form.currentFilePath);
        Assert.Equal("a.png  40 x 20", form.viewerUI.LblInfo.Text);
        Assert.Equal("1 / 3", form.viewerUI.LblCount.Text);
    }

    [Fact]
    public void OpenZip_BrowsesItsImageEntries()
    {
        string zip = Path.Combine(folder, "a.zip");
        using (var archive = ZipFile.Open(zip, ZipArchiveMode.Create))
        {
            // The entries are written out of order, with a text entry; the list sorts to z1.png,
            // z2.png and drops note.txt. The PNGs also stay in the folder beside the ZIP.
            archive.CreateEntryFromFile(TestFiles.Png(folder, "z2.png", Color.Blue, 30, 15), "z2.png");
            archive.CreateEntryFromFile(TestFiles.Png(folder, "z1.png", Color.Red), "z1.png");
            archive.CreateEntry("note.txt");
        }
        using var form = new MainForm();

        form.OpenZip(zip);
        Assert.Equal("ZIP", form.viewerUI.LblListType.Text);
        Assert.Equal("1 / 2", form.viewerUI.LblCount.Text);
        form.next_img();
        form.UpdateInfoUI();
        Assert.Equal("z2.png  30 x 15", form.viewerUI.LblInfo.Text);

        // currentFilePath is the ZIP, which is not in its folder's list, so the first image there,
        // z1.png, is loaded from disk.
        form.listFolder();
        Assert.Equal("フォルダ", form.viewerUI.LblListType.Text);
        Assert.Equal(Path.Combine(folder, "z1.png"), form.currentFilePath);
        // zip_path is kept, so list_zip reopens the ZIP at z1.png.
        form.list_zip();
        Assert.Equal("ZIP", form.viewerUI.LblListType.Text);
        Assert.Equal("z1.png  40 x 20", form.viewerUI.LblInfo.Text);
    }

    [Fact]
    public void Delete_RemovesTheFileAndMovesOn()
    {
        string a = TestFiles.Png(folder, "a.png", Color.Red);
        string b = TestFiles.Png(folder, "b.png", Color.Green);
        string c = TestFiles.Png(folder, "c.png", Color.Blue);
        using var form = new MainForm();
        form.OpenImage(b);

        // From a, b, c at b: c takes b's place, then a is the only one left, then the list is
        // empty.
        form.delete();
        Assert.False(File.Exists(b));
        Assert.Equal(c, form.currentFilePath);
        Assert.Equal("2 / 2", form.viewerUI.LblCount.Text);

        form.delete();
        Assert.Equal(a, form.currentFilePath);
        Assert.Equal("1 / 1", form.viewerUI.LblCount.Text);

        form.delete();
        Assert.Empty(Directory.GetFiles(folder, "*.png"));
        Assert.Null(form.originalImage);
    }

    [Fact]
    public void DragDropWindow_OpensADroppedImage()
    {
        string png = TestFiles.Png(folder, "a.png", Color.Red);
        string note = Path.Combine(folder, "note.txt");
        File.WriteAllText(note, "no image");
        using var form = new MainForm();
        form.Drag_drop_window_open();
        // Setting Owner makes it the form's single owned form.
        var window = Assert.Single(form.OwnedForms);
        // OnDragDrop is protected; calling it raises DragDrop as a real drop would.
        var onDragDrop = typeof(Control).GetMethod("OnDragDrop", BindingFlags.NonPublic | BindingFlags.Instance)!;
        void Drop(string path) => onDragDrop.Invoke(window, new object[]
        {
            new DragEventArgs(new DataObject(DataFormats.FileDrop, new[] { path }), 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy)
        });

        // A text file leaves nothing shown; the PNG is opened, and its folder holds one image.
        Drop(note);
        Assert.Null(form.originalImage);
        Drop(png);
        Assert.Equal(png, form.currentFilePath);
        Assert.Equal("1 / 1", form.viewerUI.LblCount.Text);
    }

    [Fact]
    public void ZoomAt_KeepsThePointUnderTheCursor()
    {
        var zoomPan = new ZoomPanController { OffsetX = 30, OffsetY = -10 };
        var client = new Size(800, 600);
        // The image pixel under the cursor, with the image centred and then moved by the offset.
        float UnderCursor(int x) => (x - client.Width / 2f - zoomPan.OffsetX) / zoomPan.Zoom;
        // If the starting zoom is 1, before is (650 - 400 - 30) / 1 = 220; keeping 220 at zoom
        // 1.15 means the offset becomes 250 - 1.15 × 220 = -3.
        float before = UnderCursor(650);

        zoomPan.ZoomAt(650, 100, 120, client);
        // One wheel delta of 120 gives zoom 1.15.
        Assert.Equal(1.15f, zoomPan.Zoom, 3);
        Assert.Equal(before, UnderCursor(650), 3);
    }

    [Fact]
    public void Clamp_LimitsThePanToTheOverflow()
    {
        using var large = new Bitmap(1000, 800);
        using var small = new Bitmap(100, 100);
        var client = new Size(800, 600);
        var zoomPan = new ZoomPanController();

        // The 1000 x 800 image overflows the 800 x 600 client by 200 each way, so, centred, it can
        // move 100 in either direction; the pan of 500 and -500 is cut to 100 and -100.
        zoomPan.Pan(500, -500);
        zoomPan.Clamp(client, large, large);
        Assert.Equal(100f, zoomPan.OffsetX);
        Assert.Equal(-100f, zoomPan.OffsetY);

        // An image that fits has no overflow, so the offset goes back to 0.
        zoomPan.Clamp(client, small, small);
        Assert.Equal(0f, zoomPan.OffsetX);
        Assert.Equal(0f, zoomPan.OffsetY);
    }

    [Fact]
    public void ResetTo1x_DrawsTheImageCentred()
    {
        using var image = new Bitmap(20, 20);
        using (var g = Graphics.FromImage(image)) g.Clear(Color.Red);
        var zoomPan = new ZoomPanController { Zoom = 3f, OffsetX = 40, OffsetY = 40 };
        // Centred at 1x, the 20 x 20 image covers 40 to 59 in the 100 x 100 screen.
        zoomPan.ResetTo1x(new Size(100, 100), image);

        using var screen = new Bitmap(100, 100);
        using (var g = Graphics.FromImage(screen))
        {
            new ImageRenderer().Render(g, screen.Size, image, image, zoomPan.Zoom, zoomPan.OffsetX, zoomPan.OffsetY,
                false, false, ZoomRenderMode.Normal, "", NormalHokanMode.Nearest);
        }
        // Pixels just inside the image are red, and one just outside is the black background.
        Assert.Equal(Color.Red.ToArgb(), screen.GetPixel(41, 41).ToArgb());
        Assert.Equal(Color.Red.ToArgb(), screen.GetPixel(58, 58).ToArgb());
        Assert.Equal(Color.Black.ToArgb(), screen.GetPixel(62, 62).ToArgb());
    }
}
