/*
 * Shows one image at a time from a list and keeps three bitmaps for it: the image as read, an
 * edited copy, and the copy drawn on screen. Loading goes through ReadBitmap and SetImage, which
 * replace all three and start a render of the edited copy into the displayed one. An edit replaces
 * the edited copy and renders again, and a render that finishes after a newer one has started is
 * dropped. The list fields track a folder, ZIP entries, the image DB or search results, and
 * ShowItem is the one path by which stepping, the slider and delete pick an image.
 */
using System.Diagnostics;
using System.IO.Compression;
using System.Reflection;
using Microsoft.VisualBasic;

namespace ZoomixImageViewer;

/// <summary>
/// The main window. It holds the shown image in three stages: the original as read, the edited
/// copy (presets, sliders, effects) and the displayed one that the render mode makes from it. The
/// image list is a folder, a ZIP's entries, the image DB or the search results.
/// </summary>
public class MainForm : Form
{
    /// <summary>
    /// Compared against a lowercased extension, so these must stay lowercase; the open dialog's
    /// filter is built from the same list.
    /// </summary>
    private static readonly string[] image_extensions = { ".bmp", ".gif", ".jpg", ".jpeg", ".png", ".tif", ".tiff" };

    private readonly PresetManager presetManager = new PresetManager();
    private readonly ImageTransformService transformService = new ImageTransformService();
    private readonly AIProcessor aiProcessor = new AIProcessor();
    private readonly RenderModeService renderModeService;
    private readonly ZoomPanController zoomPan = new ZoomPanController();
    private readonly ImageRenderer imageRenderer = new ImageRenderer();
    internal readonly ViewerUI viewerUI;
    /// <summary>
    /// Hides the info text two seconds after ShowInfoText last ran, since each call restarts it.
    /// </summary>
    private readonly System.Windows.Forms.Timer infoTimer = new System.Windows.Forms.Timer { Interval = 2000 };

    /// <summary>
    /// While this timer runs, every tick steps one image back and refreshes the labels; at the
    /// list's start the step does nothing, so it stops moving there.
    /// </summary>
    public System.Windows.Forms.Timer _prev_img_Timer;
    /// <summary>
    /// While this timer runs, every tick steps one image forward and refreshes the labels; at the
    /// list's end the step does nothing.
    /// </summary>
    public System.Windows.Forms.Timer _next_img_Timer;

    /// <summary>
    /// The file last read from disk, or the ZIP's path while its entries are browsed; emptied when
    /// delete removes the last item. delete, OpenFolder and listFolder act on it.
    /// </summary>
    public string currentFilePath = "";
    public string SearchWord = "";
    /// <summary>
    /// The paths list_search shows; BuildSearchMenu fills it for SearchWord.
    /// </summary>
    public List<string> search_lists = new List<string>();
    public ZoomRenderMode renderMode = ZoomRenderMode.Normal;
    public NormalHokanMode hokanMode = NormalHokanMode.Nearest_Bicubic;
    public ImageSharp_HokanMode image_sharp_henkanmode = ImageSharp_HokanMode.Lanczos3;

    /// <summary>
    /// The form owns all three bitmaps and disposes each before replacing it; each is a separate
    /// copy, so disposing one never touches another.
    /// </summary>
    internal Bitmap? originalImage;
    internal Bitmap? editedImage;
    internal Bitmap? displayedImage;
    private string shownName = "";

    /// <summary>
    /// Full file paths for a folder, the DB or search results, but entry names inside zip_path for
    /// a ZIP; img_index is the shown item's position, and list_type is both the label text and, as
    /// "ZIP", the switch in ShowItem.
    /// </summary>
    private List<string> img_list = new List<string>();
    private int img_index;
    private string list_type = "";
    private string? zip_path;

    private bool isDragging;
    private Point lastMouse;
    private bool showInfoText;

    public MainForm()
    {
        Text = "Zoomix Image Viewer";
        BackColor = Color.Black;
        DoubleBuffered = true;
        ResizeRedraw = true;
        ClientSize = new Size(1280, 800);

        // The render modes get the same AIProcessor instance as the AI effects.
        renderModeService = new RenderModeService(aiProcessor);
        // viewerUI must exist before its menu is hooked below.
        viewerUI = new ViewerUI(this);
        viewerUI.Initialize();
        // Rebuilding on every opening lets the history and ranking menus include images viewed
        // since the menu last opened.
        viewerUI.ViewerMenu.Opening += (s, e) =>
        {
            viewerUI.BuildHistoryMenu();
            viewerUI.BuildRankingMenu();
        };

        _prev_img_Timer = new System.Windows.Forms.Timer { Interval = 150 };
        _prev_img_Timer.Tick += (s, e) =>
        {
            prev_img();
            UpdateInfoUI();
        };
        _next_img_Timer = new System.Windows.Forms.Timer { Interval = 150 };
        _next_img_Timer.Tick += (s, e) =>
        {
            next_img();
            UpdateInfoUI();
        };
        infoTimer.Tick += (s, e) =>
        {
            infoTimer.Stop();
            showInfoText = false;
            Invalidate();
        };
    }

    // -------------------------
    // 描画とマウス
    // -------------------------
    protected override void OnPaint(PaintEventArgs e)
    {
        imageRenderer.Render(e.Graphics, ClientSize, displayedImage, originalImage, zoomPan.Zoom, zoomPan.OffsetX, zoomPan.OffsetY,
            isDragging, showInfoText, renderMode, string.Empty, hokanMode);
    }

    protected override void OnMouseWheel(MouseEventArgs e)
    {
        base.OnMouseWheel(e);
        // ZoomAt keeps the image point under the cursor in place, and Clamp then pulls the offset
        // back inside the image's overflow.
        zoomPan.ZoomAt(e.X, e.Y, e.Delta, ClientSize);
        zoomPan.Clamp(ClientSize, displayedImage!, originalImage!);
        // Only these two modes give a result that depends on the zoom.
        if (renderMode == ZoomRenderMode.ImageSharp || renderMode == ZoomRenderMode.Auto)
        {
            // Not awaited: the wheel stays responsive and the result is swapped in when it
            // arrives, with older results dropped by ApplyRenderModeAsync.
            _ = ApplyRenderModeAsync();
        }
        Invalidate();
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
        base.OnMouseDown(e);
        if (e.Button == MouseButtons.Left)
        {
            isDragging = true;
            lastMouse = e.Location;
        }
    }

    protected override void OnMouseMove(MouseEventArgs e)
    {
        base.OnMouseMove(e);
        if (isDragging)
        {
            // Pans by the movement since the previous event; updating lastMouse after it keeps
            // each step relative.
            zoomPan.Pan(e.X - lastMouse.X, e.Y - lastMouse.Y);
            zoomPan.Clamp(ClientSize, displayedImage!, originalImage!);
            lastMouse = e.Location;
            Invalidate();
        }
        // The bottom strip as tall as the panel; the panel is shown only while the pointer is
        // inside it.
        bool overPanel = e.Y >= ClientSize.Height - viewerUI.BottomPanel.Height;
        if (!overPanel && viewerUI.BottomPanel.Visible)
        {
            // The wheel goes to the focused control, so the window takes the focus back from the
            // panel's buttons and sliders.
            Focus();
        }
        viewerUI.BottomPanel.Visible = overPanel;
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
        base.OnMouseUp(e);
        if (e.Button == MouseButtons.Left)
        {
            isDragging = false;
            Invalidate();
        }
    }

    public void FitImage()
    {
        // Fits by the original's size and does not redraw; callers invalidate afterwards.
        zoomPan.Fit(ClientSize, originalImage!);
    }

    public void ZoomResetTo1x()
    {
        zoomPan.ResetTo1x(ClientSize, originalImage!);
        zoomPan.Clamp(ClientSize, displayedImage!, originalImage!);
        Invalidate();
    }

    public void ToggleFullscreen()
    {
        // Going to Normal first means leaving fullscreen ends in an ordinary window, and entering
        // maximizes only after the border is gone.
        WindowState = FormWindowState.Normal;
        if (FormBorderStyle == FormBorderStyle.None)
        {
            FormBorderStyle = FormBorderStyle.Sizable;
        }
        else
        {
            FormBorderStyle = FormBorderStyle.None;
            WindowState = FormWindowState.Maximized;
        }
    }

    /// <summary>
    /// The message box in which a failed load, render or effect tells its error.
    /// </summary>
    public void ShowError(Exception e)
    {
        MessageBox.Show(this, e.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
    }

    public void ShowInfoText()
    {
        showInfoText = true;
        // Stop then Start restarts the two-second count, so repeated calls keep the text up.
        infoTimer.Stop();
        infoTimer.Start();
        Invalidate();
    }

    // -------------------------
    // 画像の読み込み
    // -------------------------

    /// <summary>
    /// Copies the stream into memory and the decoded image into a new Bitmap, so that neither the
    /// stream nor the file behind it has to stay open.
    /// </summary>
    internal static Bitmap ReadBitmap(Stream stream)
    {
        using var memory = new MemoryStream();
        stream.CopyTo(memory);
        // Image.FromStream throws for data that is no image; OpenImage ignores that failure and
        // ShowItem reports it.
        using var image = Image.FromStream(memory);
        return new Bitmap(image);
    }

    public void LoadImage(string path)
    {
        // The image is read and set before currentFilePath and the DB change, so a file that fails
        // to load leaves both as they were and counts no view.
        using (var stream = File.OpenRead(path))
        {
            SetImage(ReadBitmap(stream), Path.GetFileName(path));
        }
        currentFilePath = path;
        sql_class.sql_view(path);
    }

    private void SetImage(Bitmap image, string name)
    {
        // Old bitmaps are disposed first; the new one becomes the original and gets its own copies
        // for the edited and displayed stages, so later edits never alter it.
        originalImage?.Dispose();
        editedImage?.Dispose();
        originalImage = image;
        editedImage = (Bitmap)image.Clone();
        shownName = name;
        // Until the render mode's result is there (or if the mode fails), the plain image is shown.
        displayedImage?.Dispose();
        displayedImage = (Bitmap)image.Clone();
        // Not awaited; the render replaces displayedImage when done.
        _ = ApplyRenderModeAsync();
    }

    /// <summary>
    /// The steps of a history item in ViewerUI.BuildMenu; a file that is no image changes nothing.
    /// </summary>
    public void OpenImage(string path)
    {
        try
        {
            // LoadImage sets currentFilePath once the file has been read as an image.
            LoadImage(path);
            // Fits, labels and redraws the loaded image, then builds its folder's list around it.
            FitImage();
            UpdateInfoUI();
            Invalidate();
            start_list_update(path);
        }
        catch (Exception)
        {
        }
    }

    public void OpenImageDialog()
    {
        // The filter puts every extension as "*.ext" under one entry, joined by semicolons, plus
        // an entry for all files.
        using var dialog = new OpenFileDialog
        {
            Filter = "画像|" + string.Join(";", image_extensions.Select(x => "*" + x)) + "|すべてのファイル|*.*"
        };
        if (dialog.ShowDialog(this) == DialogResult.OK)
        {
            OpenImage(dialog.FileName);
        }
    }

    // -------------------------
    // 画像リスト
    // -------------------------
    private static bool IsImage(string path)
    {
        // Case is ignored, so "A.PNG" counts as ".png".
        return image_extensions.Contains(Path.GetExtension(path).ToLowerInvariant());
    }

    private static List<string> SortByName(IEnumerable<string> names)
    {
        // Ordinal, case-insensitive order, so "B.png" sorts between "a.png" and "c.png"; names
        // that are not images are dropped.
        return names.Where(IsImage).OrderBy(x => x, StringComparer.OrdinalIgnoreCase).ToList();
    }

    private bool SetList(List<string> list, string type)
    {
        // An empty list keeps the current list, position and type, which is how a folder or ZIP
        // without images changes nothing.
        if (list.Count == 0) return false;
        img_list = list;
        list_type = type;
        img_index = 0;
        return true;
    }

    private void ShowList(List<string> list, string type)
    {
        if (!SetList(list, type)) return;
        ShowItem(0);
        UpdateInfoUI();
    }

    /// <summary>
    /// index must be within img_list, and every caller checks it. A ZIP entry is read straight from
    /// the archive, reopened for each item, and leaves currentFilePath on the ZIP with no DB view;
    /// any other item goes through LoadImage.
    /// </summary>
    private void ShowItem(int index)
    {
        img_index = index;
        try
        {
            if (list_type == "ZIP")
            {
                using var zip = new ZipArchive(File.OpenRead(zip_path!));
                using var stream = zip.GetEntry(img_list[index])!.Open();
                SetImage(ReadBitmap(stream), img_list[index]);
            }
            else
            {
                LoadImage(img_list[index]);
            }
        }
        catch (Exception e)
        {
            // A damaged entry keeps the shown image; the next step moves on past it.
            ShowError(e);
            return;
        }
        FitImage();
        Invalidate();
    }

    public void start_list_update(string path)
    {
        // The full path matches the entries Directory.GetFiles returns for a full folder, so
        // IndexOf can find the shown file. Example: b.png in a folder of a, b, c gives index 1 and
        // the label "2 / 3".
        string full = Path.GetFullPath(path);
        var list = SortByName(Directory.GetFiles(Path.GetDirectoryName(full)!));
        if (!SetList(list, "フォルダ")) return;
        // The caller has already shown the file, so a match only sets the position.
        img_index = list.IndexOf(full);
        // From a ZIP entry the current file is the ZIP itself, which the folder's list does not hold.
        if (img_index < 0) ShowItem(0);
        UpdateInfoUI();
    }

    public void listFolder()
    {
        // After a ZIP, currentFilePath is the ZIP, so this lists the ZIP's folder and shows its
        // first image.
        if (currentFilePath != "") start_list_update(currentFilePath);
    }

    public void open_folder_func()
    {
        using var dialog = new FolderBrowserDialog();
        if (dialog.ShowDialog(this) == DialogResult.OK)
        {
            OpenFolderList(dialog.SelectedPath);
        }
    }

    public void OpenFolderList(string folder)
    {
        // Shows the first image in name order; a folder without images changes nothing.
        ShowList(SortByName(Directory.GetFiles(folder)), "フォルダ");
    }

    public void OpenZipDialog()
    {
        using var dialog = new OpenFileDialog { Filter = "ZIP|*.zip" };
        if (dialog.ShowDialog(this) == DialogResult.OK)
        {
            OpenZip(dialog.FileName);
        }
    }

    /// <summary>
    /// The ZIP's image entries become the list; they are read from the ZIP, not extracted.
    /// </summary>
    public void OpenZip(string path)
    {
        List<string> entries;
        // Only the names are kept and the archive is closed; ShowItem reopens it for each entry.
        // Directory entries and non-image entries fail the extension check and are dropped.
        using (var zip = new ZipArchive(File.OpenRead(path)))
        {
            entries = SortByName(zip.Entries.Select(x => x.FullName));
        }
        // A ZIP without images leaves zip_path and the current list as they were.
        if (entries.Count == 0) return;
        zip_path = path;
        currentFilePath = path;
        ShowList(entries, "ZIP");
    }

    public void list_zip()
    {
        // Reopens the last ZIP at its first entry.
        if (zip_path != null) OpenZip(zip_path);
    }

    public void list_db()
    {
        // The empty word selects every path, in the saved sort and order, with -1 for no limit;
        // files that no longer exist are left out. Example: pear shown 4 times, apple2 twice and
        // apple1 once, sorted by times shown descending, gives pear first as "1 / 3".
        var paths = sql_class.sql_kensaku("", config_class.config_int_read("画像DBのソート"), config_class.config_int_read("画像DBのソートの順序"), -1, 0);
        ShowList(paths.Where(File.Exists).ToList(), "DB");
    }

    public void list_search()
    {
        // Search results whose files are gone are left out.
        ShowList(search_lists.Where(File.Exists).ToList(), "検索結果");
    }

    public void prev_img()
    {
        // At either end nothing happens.
        if (img_index > 0) ShowItem(img_index - 1);
    }

    public void next_img()
    {
        if (img_index < img_list.Count - 1) ShowItem(img_index + 1);
    }

    public void Img_List_Scroll_Force()
    {
        // The slider value is an index into img_list; the shown index is not reloaded.
        int index = viewerUI.Img_List.Value;
        if (index < img_list.Count && index != img_index) ShowItem(index);
        UpdateInfoUI();
    }

    public void UpdateInfoUI()
    {
        viewerUI.LblListType.Text = list_type;
        viewerUI.LblInfo.Text = originalImage == null ? "" : $"{shownName}  {originalImage.Width} x {originalImage.Height}";
        // Positions are shown one-based: index 2 of 3 reads "3 / 3".
        viewerUI.LblCount.Text = img_list.Count == 0 ? "" : $"{img_index + 1} / {img_list.Count}";
        // An empty list gives Maximum 0, and Value is kept at or below Maximum so setting it
        // cannot go out of range.
        viewerUI.Img_List.Maximum = Math.Max(0, img_list.Count - 1);
        viewerUI.Img_List.Value = Math.Min(img_index, viewerUI.Img_List.Maximum);
    }

    public void search()
    {
        // Cancelling returns an empty string, so cancelling and an empty answer both leave the
        // previous word and results.
        string word = Interaction.InputBox("検索する文字列", "検索", SearchWord);
        if (word == "") return;
        SearchWord = word;
        // BuildSearchMenu fills search_lists for the new word, which list_search then shows.
        viewerUI.BuildSearchMenu();
        list_search();
    }

    // -------------------------
    // 加工とモード
    // -------------------------
    public async Task ApplyRenderModeAsync()
    {
        try
        {
            // The edited bitmap this render started from; comparing it by reference after the
            // await tells whether the render is still current.
            var source = editedImage;
            var result = await renderModeService.ApplyRenderModeAsync(renderMode, source, originalImage, currentFilePath, zoomPan.Zoom, image_sharp_henkanmode);
            if (source != editedImage)
            {
                // A newer image or edit has started its own render; this result is for the old one.
                result?.Dispose();
                return;
            }
            // The new bitmap is stored before the old one is disposed, so the field never refers
            // to a disposed image.
            var old = displayedImage;
            displayedImage = result;
            old?.Dispose();
        }
        catch (Exception e)
        {
            // displayedImage is left as it was.
            ShowError(e);
        }
    }

    private async Task SetEditedAsync(Bitmap edited)
    {
        // Replacing editedImage also makes any render still running for the old one stale, so that
        // render's result is dropped.
        editedImage?.Dispose();
        editedImage = edited;
        await ApplyRenderModeAsync();
        Invalidate();
    }

    public async Task ApplyPreset(string name)
    {
        var preset = presetManager.Get(name);
        if (preset == null || originalImage == null) return;
        // Presets and sliders always start from the original, so each one replaces the earlier
        // edit instead of adding to it.
        await SetEditedAsync(transformService.ApplyPreset(originalImage, preset));
    }

    public async Task ApplyAdjustments()
    {
        if (originalImage == null) return;
        // The sliders hold integers: brightness, contrast, gamma and saturation are in hundredths
        // (150 gives 1.5), sharpen and blur are in tenths, and hue is passed as is.
        await SetEditedAsync(transformService.ApplyAdjustments(originalImage,
            viewerUI.TbBrightness.Value / 100f, viewerUI.TbContrast.Value / 100f, viewerUI.TbGamma.Value / 100f,
            viewerUI.TbSaturation.Value / 100f, viewerUI.TbHue.Value, viewerUI.TbSharpen.Value / 10f, viewerUI.TbBlur.Value / 10f));
    }

    public Task ApplyAIDemosaicAsync() => ApplyAIEffectAsync(aiProcessor.RunDemosaicAsync);

    public Task ApplyAIColorizeAsync() => ApplyAIEffectAsync(aiProcessor.RunColorizeAsync);

    private async Task ApplyAIEffectAsync(Func<Bitmap, Task<Bitmap>> effect)
    {
        if (editedImage == null) return;
        Bitmap result;
        try
        {
            // AIProcessor disposes the bitmap it is given, so it gets a clone and editedImage
            // stays usable. AI effects build on the current edit, and a failure leaves the edit
            // unchanged.
            result = await effect((Bitmap)editedImage.Clone());
        }
        catch (Exception e)
        {
            ShowError(e);
            return;
        }
        await SetEditedAsync(result);
    }

    // -------------------------
    // ウインドウ
    // -------------------------
    public void Setting_window_open()
    {
        using var window = new Form
        {
            Text = "設定",
            FormBorderStyle = FormBorderStyle.FixedDialog,
            MaximizeBox = false,
            MinimizeBox = false,
            StartPosition = FormStartPosition.CenterParent,
            ClientSize = new Size(300, 120)
        };
        // The item order matches sql_kensaku's numbers: 0 path, 1 times shown, 2 last shown; and 0
        // ascending, 1 descending. A setting never saved reads 0.
        var sort = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(150, 10), Width = 130 };
        sort.Items.AddRange(new object[] { "パス", "表示回数", "最終表示日時" });
        sort.SelectedIndex = config_class.config_int_read("画像DBのソート");
        var order = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(150, 45), Width = 130 };
        order.Items.AddRange(new object[] { "昇順", "降順" });
        order.SelectedIndex = config_class.config_int_read("画像DBのソートの順序");
        var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(120, 85) };
        var cancel = new Button { Text = "キャンセル", DialogResult = DialogResult.Cancel, Location = new Point(205, 85) };
        window.Controls.AddRange(new Control[]
        {
            new Label { Text = "画像DBのソート", Location = new Point(10, 13), AutoSize = true }, sort,
            new Label { Text = "画像DBのソートの順序", Location = new Point(10, 48), AutoSize = true }, order,
            ok, cancel
        });
        // Enter and Escape answer the dialog; the values are saved only on OK.
        window.AcceptButton = ok;
        window.CancelButton = cancel;
        if (window.ShowDialog(this) == DialogResult.OK)
        {
            config_class.config_int_write("画像DBのソート", sort.SelectedIndex);
            config_class.config_int_write("画像DBのソートの順序", order.SelectedIndex);
        }
    }

    public void Drag_drop_window_open()
    {
        // Modeless and not disposed here; as an owned form it appears in OwnedForms and closes
        // with this one.
        var window = new Form
        {
            Text = "D＆D",
            TopMost = true,
            AllowDrop = true,
            ClientSize = new Size(240, 160),
            Owner = this
        };
        window.Controls.Add(new Label { Text = "ここに画像をドロップ", Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter });
        window.DragEnter += (s, e) =>
        {
            // Only file drops are accepted.
            e.Effect = e.Data.GetDataPresent(DataFormats.FileDrop) ? DragDropEffects.Copy : DragDropEffects.None;
        };
        window.DragDrop += (s, e) =>
        {
            // Only the first dropped file is opened; OpenImage ignores one that is no image.
            if (e.Data.GetData(DataFormats.FileDrop) is string[] files && files.Length > 0)
            {
                OpenImage(files[0]);
            }
        };
        window.Show();
    }

    public void Ver_windows()
    {
        var assembly = typeof(MainForm).Assembly;
        // Falls back to the assembly name when no product attribute is set.
        string product = assembly.GetCustomAttribute<AssemblyProductAttribute>()?.Product ?? assembly.GetName().Name;
        MessageBox.Show(this, $"{product}\nVersion {assembly.GetName().Version}", "ver");
    }

    // -------------------------
    // ファイル
    // -------------------------
    public void OpenFolder()
    {
        if (originalImage == null) return;
        // For a ZIP this is the ZIP's own folder.
        string folder = Path.GetDirectoryName(Path.GetFullPath(currentFilePath))!;
        // Mono's shell execute does not hand folders on to a file manager, so it is named here.
        Process.Start(Environment.OSVersion.Platform == PlatformID.Unix ? "xdg-open" : "explorer.exe", $"\"{folder}\"");
    }

    /// <summary>
    /// Sends the shown file to the recycle bin and moves on to the next image, or to the previous
    /// one at the list's end. ZIP entries are not deleted.
    /// </summary>
    public void delete()
    {
        // Entries inside a ZIP cannot be deleted, so delete does nothing there.
        if (originalImage == null || list_type == "ZIP") return;
        Microsoft.VisualBasic.FileIO.FileSystem.DeleteFile(currentFilePath, Microsoft.VisualBasic.FileIO.UIOption.OnlyErrorDialogs, Microsoft.VisualBasic.FileIO.RecycleOption.SendToRecycleBin);
        // The list is not re-read; the removed path is dropped and the same index now holds the
        // next item. Example: in a, b, c at b (index 1), deleting shows c as "2 / 2"; deleting c
        // then gives Math.Min(1, 0) = 0, which is a as "1 / 1".
        img_list.RemoveAt(img_index);
        if (img_list.Count > 0)
        {
            ShowItem(Math.Min(img_index, img_list.Count - 1));
        }
        else
        {
            // With the last item gone nothing is shown: every stage is cleared and currentFilePath
            // is emptied.
            originalImage.Dispose();
            originalImage = null;
            editedImage?.Dispose();
            editedImage = null;
            displayedImage?.Dispose();
            displayedImage = null;
            currentFilePath = "";
            Invalidate();
        }
        UpdateInfoUI();
    }
}
