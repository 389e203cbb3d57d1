/*
 * Checks that viewing images feeds the image DB, and that history, ranking, search and the DB list
 * read it back in the saved order. It also calls sql_kensaku and config_class directly. Each test
 * makes its PNGs in its own new folder, views are recorded through LoadImage, and a timer answers
 * the settings window.
 */
using System.ComponentModel;
using System.Reflection;

namespace ZoomixImageViewer.Tests;

/// <summary>
/// History, ranking, search and the settings window over the image DB, and the rules beneath them.
/// </summary>
public class ImageDbTests
{
    /// <summary>
    /// xUnit makes a new instance for each test, so each test gets its own folder.
    /// </summary>
    private readonly string folder = TestFiles.NewFolder();

    [Fact]
    public void HistoryAndRanking_FollowTheShownImages()
    {
        string a = TestFiles.Png(folder, "a.png", Color.Red);
        string b = TestFiles.Png(folder, "b.png", Color.Green);
        string c = TestFiles.Png(folder, "c.png", Color.Blue);
        string d = TestFiles.Png(folder, "d.png", Color.White);
        using var form = new MainForm();
        // b is shown three times and last; c is deleted below, so the history by last view reads
        // b, d, a.
        foreach (string path in new[] { a, b, c, b, d, b })
        {
            form.LoadImage(path);
        }
        File.Delete(c);

        // The menu is rebuilt from the DB when it opens.
        var onOpening = typeof(ToolStripDropDown).GetMethod("OnOpening", BindingFlags.NonPublic | BindingFlags.Instance)!;
        onOpening.Invoke(form.viewerUI.ViewerMenu, new object[] { new CancelEventArgs() });
        string[] Entries(string menu) => form.viewerUI.ViewerMenu.Items.OfType<ToolStripMenuItem>().Single(x => x.Text == menu)
            .DropDownItems.Cast<ToolStripItem>().Select(x => x.Text).ToArray();
        Assert.Equal(new[] { "b.png", "d.png", "a.png" }, Entries("履歴"));
        // The ranking is by times shown, and b has three.
        Assert.Equal("b.png", Entries("ランキング")[0]);
    }

    [Fact]
    public void Search_AndTheDbList_FollowTheSavedSort()
    {
        string apple1 = TestFiles.Png(folder, "apple1.png", Color.Red);
        string apple2 = TestFiles.Png(folder, "apple2.png", Color.Green);
        string pear = TestFiles.Png(folder, "pear.png", Color.Blue);
        using var form = new MainForm();
        foreach (string path in new[] { apple1, apple2, apple2, pear, pear, pear, pear })
        {
            form.LoadImage(path);
        }

        // The settings window is answered from its own message loop: 表示回数, 降順, OK.
        var timer = new System.Windows.Forms.Timer { Interval = 200 };
        timer.Tick += (s, e) =>
        {
            timer.Stop();
            var window = Application.OpenForms.Cast<Form>().Single(x => x.Text == "設定");
            var choices = window.Controls.OfType<ComboBox>().ToArray();
            choices[0].SelectedIndex = 1;
            choices[1].SelectedIndex = 1;
            ((Button)window.AcceptButton).PerformClick();
        };
        timer.Start();
        form.Setting_window_open();
        Assert.Equal(1, config_class.config_int_read("画像DBのソート"));
        Assert.Equal(1, config_class.config_int_read("画像DBのソートの順序"));

        form.SearchWord = "apple";
        form.viewerUI.BuildSearchMenu();
        form.list_search();
        // apple2 has two views and apple1 one, so by times shown descending apple2 comes first and
        // is shown.
        Assert.Equal(new[] { apple2, apple1 }, form.search_lists);
        Assert.Equal("検索結果", form.viewerUI.LblListType.Text);
        Assert.Equal(apple2, form.currentFilePath);

        form.list_db();
        Assert.Equal("DB", form.viewerUI.LblListType.Text);
        // pear, with four views, heads the DB list.
        Assert.Equal(pear, form.currentFilePath);
        Assert.Equal("1 / 3", form.viewerUI.LblCount.Text);
    }

    [Fact]
    public void Kensaku_TakesLimitOffsetAndQuotedWords()
    {
        foreach (string path in new[] { "/x/it's 1.png", "/x/it's 2.png", "/x/plain.png" })
        {
            sql_class.sql_view(path);
        }

        // Sort 0 and order 0 is path ascending: the matches sort as "it's 1", "it's 2", and offset
        // 1 with limit 1 keeps the second.
        Assert.Equal(new[] { "/x/it's 2.png" }, sql_class.sql_kensaku("it's", 0, 0, 1, 1));
        // Descending by path: "p" comes after "i", so plain.png is first.
        Assert.Equal(new[] { "/x/plain.png", "/x/it's 2.png", "/x/it's 1.png" }, sql_class.sql_kensaku("/x/", 0, 1, 100, 0));
        // The word is matched as literal text, and no path contains it.
        Assert.Empty(sql_class.sql_kensaku("' OR '1'='1", 0, 0, 100, 0));
    }

    [Fact]
    public void Config_ReadsBackWhatWasWritten_AndZeroForTheRest()
    {
        config_class.config_int_write("画像DBのソート", 2);
        config_class.config_int_write("画像DBのソートの順序", 1);
        // The later write for the same name replaces the earlier one, and the other name keeps its
        // value.
        config_class.config_int_write("画像DBのソート", 0);

        Assert.Equal(0, config_class.config_int_read("画像DBのソート"));
        Assert.Equal(1, config_class.config_int_read("画像DBのソートの順序"));
        Assert.Equal(0, config_class.config_int_read("never set"));
    }
}
