/*
 * Drives the viewer's editing pipeline through MainForm and RenderModeService. Each test opens a
 * solid-color PNG that it generates in its own temporary folder, then applies a preset, a slider,
 * a render mode or an AI effect, and checks the pixels or widths of editedImage, displayedImage
 * and originalImage. The upscaler is expected to make the image four times wider, so a width of 40
 * becomes 160. The final test changes PATH and restores it afterwards.
 */
namespace ZoomixImageViewer.Tests;

/// <summary>
/// Presets, sliders, render modes and AI effects, with the stand-ins in stubs/ on PATH as the
/// README's test command puts them, and the rules beneath them.
/// </summary>
public class RenderTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so every test gets a fresh folder along with its
    /// own DB and settings paths.
    /// </summary>
    private readonly string folder = TestFiles.NewFolder();

    /// <summary>
    /// Without explicit sizes, the image is 40 by 20 pixels.
    /// </summary>
    private MainForm OpenForm(Color color)
    {
        var form = new MainForm();
        form.OpenImage(TestFiles.Png(folder, "a.png", color));
        return form;
    }

    [Fact]
    public async Task ApplyPreset_GradesTheEditedImage()
    {
        using var form = OpenForm(Color.FromArgb(200, 100, 50));
        var edited = form.editedImage;
        // An unknown preset name leaves the very same bitmap instance in place.
        await form.ApplyPreset("no such preset");
        Assert.Same(edited, form.editedImage);

        await form.ApplyPreset("ノーマル白黒");
        var pixel = form.editedImage!.GetPixel(5, 5);
        Assert.Equal(pixel.R, pixel.G);
        Assert.Equal(pixel.G, pixel.B);
        // The displayed image must show the graded result too.
        Assert.Equal(pixel.ToArgb(), form.displayedImage!.GetPixel(5, 5).ToArgb());
    }

    [Fact]
    public async Task Sliders_AdjustTheImage_AndFlatSetsThemBack()
    {
        using var form = OpenForm(Color.FromArgb(100, 100, 100));
        var ui = form.viewerUI;
        ui.TbBrightness.Value = 150;
        ui.SliderValueLabels[ui.TbBrightness].Text = "150";
        await form.ApplyAdjustments();
        Assert.True(form.editedImage!.GetPixel(5, 5).R > 120);

        // Button.PerformClick does nothing unless the button can be selected, so the form and
        // panel must be visible first.
        form.Show();
        ui.BottomPanel.Visible = true;
        ui.BtnFlat.PerformClick();
        Assert.Equal(100, ui.TbBrightness.Value);
        Assert.Equal("100", ui.SliderValueLabels[ui.TbBrightness].Text);
        // After Flat, the pixel is back to the original gray of 100.
        Assert.Equal(Color.FromArgb(100, 100, 100).ToArgb(), form.editedImage!.GetPixel(5, 5).ToArgb());
    }

    [Fact]
    public async Task RenderMode_RunsTheUpscaler()
    {
        using var form = OpenForm(Color.Red);
        form.renderMode = ZoomRenderMode.RealEsrgan;
        await form.ApplyRenderModeAsync();
        // The upscale multiplies the displayed width by four (40 × 4 = 160) and leaves the
        // original untouched.
        Assert.Equal(160, form.displayedImage!.Width);
        Assert.Equal(40, form.originalImage!.Width);

        // A render that ends after the next image is shown does not replace it.
        var stale = form.ApplyRenderModeAsync();
        // With Normal mode, b.png is shown at its own width of 30, and the later await checks that
        // the stale upscale does not overwrite it.
        form.renderMode = ZoomRenderMode.Normal;
        form.OpenImage(TestFiles.Png(folder, "b.png", Color.Blue, 30, 15));
        await stale;
        Assert.Equal(30, form.displayedImage!.Width);
    }

    [Fact]
    public async Task AIColorize_TintsTheEditedImage()
    {
        using var form = OpenForm(Color.FromArgb(128, 128, 128));
        await form.ApplyAIColorizeAsync();
        var pixel = form.editedImage!.GetPixel(5, 5);
        Assert.True(pixel.R > pixel.B);
    }

    [Fact]
    public async Task RenderModes_FollowZoomAndResampler()
    {
        using var image = new Bitmap(40, 20);
        var service = new RenderModeService(new AIProcessor());

        // In Auto mode, a zoom of 3.9 keeps the width at 40, while a zoom of 4 upscales it to 160.
        using (var below = await service.ApplyRenderModeAsync(ZoomRenderMode.Auto, image, image, "", 3.9f, ImageSharp_HokanMode.Lanczos3))
            Assert.Equal(40, below!.Width);
        using (var at4 = await service.ApplyRenderModeAsync(ZoomRenderMode.Auto, image, image, "", 4f, ImageSharp_HokanMode.Lanczos3))
            Assert.Equal(160, at4!.Width);
        // The ImageSharp mode scales by the zoom, so 40 × 2 gives 80.
        using (var box = await service.ApplyRenderModeAsync(ZoomRenderMode.ImageSharp, image, image, "", 2f, ImageSharp_HokanMode.Box))
            Assert.Equal(80, box!.Width);
    }

    [Fact]
    public async Task FailingTool_RaisesAnErrorNamingIt()
    {
        string path = Environment.GetEnvironmentVariable("PATH")!;
        string failing = Path.Combine(folder, "realesrgan-ncnn-vulkan");
        // The stub tool always exits with status 3, and chmod makes it executable.
        File.WriteAllText(failing, "#!/bin/sh\nexit 3\n");
        System.Diagnostics.Process.Start("chmod", $"+x \"{failing}\"").WaitForExit();
        try
        {
            // PATH points at a folder that does not exist, so the tool cannot be found.
            Environment.SetEnvironmentVariable("PATH", Path.Combine(folder, "none"));
            var missing = await Assert.ThrowsAsync<InvalidOperationException>(() => new AIProcessor().RunUpscaleAsync(new Bitmap(4, 4), ""));
            Assert.Contains("realesrgan-ncnn-vulkan", missing.Message);

            Environment.SetEnvironmentVariable("PATH", folder);
            var exit = await Assert.ThrowsAsync<InvalidOperationException>(() => new AIProcessor().RunUpscaleAsync(new Bitmap(4, 4), ""));
            Assert.Contains("realesrgan-ncnn-vulkan", exit.Message);
        }
        finally
        {
            // Restoring PATH lets later tests find the stubs again.
            Environment.SetEnvironmentVariable("PATH", path);
        }
    }
}
