using System.ComponentModel;
using System.Diagnostics;
using System.Drawing.Imaging;

namespace ZoomixImageViewer;

/// <summary>
/// Runs the AI tools as command-line programs found on PATH. Each call saves the bitmap it is given
/// to a temporary PNG, runs the tool on it and returns the tool's output PNG as a new Bitmap. The
/// given bitmap is the caller's own copy and is disposed here.
/// </summary>
public class AIProcessor
{
    public Task<Bitmap> RunUpscaleAsync(Bitmap image, string currentImagePath)
    {
        return RunToolAsync(image, "realesrgan-ncnn-vulkan", "-s 4");
    }

    public Task<Bitmap> RunWaifu2xAsync(Bitmap image, string currentImagePath)
    {
        return RunToolAsync(image, "waifu2x-ncnn-vulkan", "-n 1 -s 2");
    }

    public Task<Bitmap> RunDemosaicAsync(Bitmap image)
    {
        return RunToolAsync(image, "ai-demosaic", "");
    }

    public Task<Bitmap> RunColorizeAsync(Bitmap image)
    {
        return RunToolAsync(image, "ai-colorize", "");
    }

    /// <summary>
    /// A tool that is missing, exits non-zero or writes no output raises an error naming it.
    /// </summary>
    private async Task<Bitmap> RunToolAsync(Bitmap image, string tool, string options)
    {
        string input = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + "_in.png");
        string output = Path.ChangeExtension(input, ".out.png");
        try
        {
            using (image)
            {
                image.Save(input, ImageFormat.Png);
            }

            var info = new ProcessStartInfo(tool, $"-i \"{input}\" -o \"{output}\" {options}")
            {
                UseShellExecute = false,
                CreateNoWindow = true
            };
            Process process;
            try
            {
                process = Process.Start(info);
            }
            catch (Win32Exception e)
            {
                throw new InvalidOperationException($"{tool} が見つかりません", e);
            }
            using (process)
            {
                await Task.Run(() => process.WaitForExit());
                if (process.ExitCode != 0)
                {
                    throw new InvalidOperationException($"{tool} が失敗しました (終了コード {process.ExitCode})");
                }
            }
            if (!File.Exists(output))
            {
                throw new InvalidOperationException($"{tool} が画像を出力しませんでした");
            }
            using var stream = File.OpenRead(output);
            return MainForm.ReadBitmap(stream);
        }
        finally
        {
            File.Delete(input);
            File.Delete(output);
        }
    }
}
