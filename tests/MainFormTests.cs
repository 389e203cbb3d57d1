using System.IO.Compression;

namespace ZoomixImageViewer.Tests;

public class MainFormTests
{
    private readonly string folder = TestFiles.NewFolder();

    [Fact]
    public void OpenImage_BrowsesItsFolder()
    {
        string a = TestFiles.Png(folder, "a.png", Color.Red);
        string b = TestFiles.Png(folder, "b.png", Color.Green, 60, 30);
        TestFiles.Png(folder, "c.png", Color.Blue);
        File.WriteAllText(Path.Combine(folder, "note.txt"), "no image");
        using var form = new MainForm();

        form.OpenImage(b);
        Assert.Equal("フォルダ", form.viewerUI.LblListType.Text);
        Assert.Equal("2 / 3", form.viewerUI.LblCount.Text);
        Assert.Equal("b.png  60 x 30", form.viewerUI.LblInfo.Text);

        form.prev_img();
        form.prev_img();
        form.UpdateInfoUI();
        Assert.Equal(a, form.currentFilePath);
        Assert.Equal("1 / 3", form.viewerUI.LblCount.Text);
    }
}
