/*
 * Builds the viewer's Windows Forms interface for a MainForm: a right-click menu whose items call
 * back into the form, and a hidden bottom panel that holds the adjustment sliders, an
 * image-position slider, previous/next buttons and labels. Initialize has to run before the public
 * control properties are used, because it creates them and attaches the panel to the form. The
 * history, ranking and search submenus exist from construction, and BuildRankingMenu,
 * BuildHistoryMenu and BuildSearchMenu refill them from sql_class queries. Every slider change is
 * passed to form.ApplyAdjustments, and SliderValueLabels keeps each slider's value label in step
 * with it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using ZoomixImageViewer.Properties;

namespace ZoomixImageViewer
{
    /// <summary>
    /// Holds no image state of its own; every handler reads or changes state on the owning form.
    /// </summary>
    public class ViewerUI
    {
        /// <summary>
        /// The owning form, taken from the constructor argument; every menu item, slider and button
        /// handler calls back into it.
        /// </summary>
        private readonly MainForm form;

        /// <summary>
        /// Created in CreateViewerMenu and also set as the form's ContextMenuStrip, so it stays
        /// null until Initialize has run.
        /// </summary>
        public ContextMenuStrip ViewerMenu { get; private set; }

        /// <summary>
        /// Created by CreateBottomPanel, hidden at first, and anchored to the bottom of the form.
        /// </summary>
        public Panel BottomPanel { get; private set; }
        public Label LblInfo { get; private set; }
        public Label LblCount { get; private set; }
        public Label LblListType { get; private set; }
        /// <summary>
        /// Created with Minimum and Maximum both 0, so it has a single position at creation; both
        /// dragging and clicking it call form.Img_List_Scroll_Force.
        /// </summary>
        public TrackBar Img_List { get; private set; }
        public Button BtnPrev { get; private set; }
        public Button BtnNext { get; private set; }
        public Button BtnFlat { get; private set; }

        public TrackBar TbBrightness { get; private set; }
        public TrackBar TbContrast { get; private set; }
        public TrackBar TbGamma { get; private set; }
        public TrackBar TbSaturation { get; private set; }
        public TrackBar TbHue { get; private set; }
        public TrackBar TbSharpen { get; private set; }
        public TrackBar TbBlur { get; private set; }

        /// <summary>
        /// Maps each slider made by CreateSlider to the label that shows its number, so code that
        /// sets Value directly can also update the text.
        /// </summary>
        public Dictionary<TrackBar, Label> SliderValueLabels { get; private set; }
            = new Dictionary<TrackBar, Label>();


        /// <summary>
        /// Created in the constructor rather than in CreateViewerMenu, so a Build*Menu call fills
        /// the same instance that ViewerMenu displays, whether it runs before or after Initialize.
        /// </summary>
        private ToolStripMenuItem historyMenu;
        private ToolStripMenuItem rankingMenu;
        private ToolStripMenuItem searchMenu;

        public ViewerUI(MainForm form)
        {
            this.form = form;

            
            searchMenu = new ToolStripMenuItem("検索結果");
            historyMenu = new ToolStripMenuItem("履歴");
            rankingMenu = new ToolStripMenuItem("ランキング");
        }


        // 共通ビルドメソッド
        private void BuildMenu(ToolStripMenuItem menu, List<string> paths)
        {
            // Clearing first makes each rebuild replace the old entries, so calling a Build*Menu
            // method twice does not double the items.
            menu.DropDownItems.Clear();

            foreach (string path in paths)
            {
                // Paths whose file no longer exists are skipped, so 20 paths with 3 deleted files
                // give 17 items, and an empty list gives an empty submenu.
                if (!File.Exists(path))
                    continue;

                // Only the file name is shown, so two files with the same name in different
                // folders look alike and are told apart by the full path in the tooltip.
                var item = new ToolStripMenuItem(Path.GetFileName(path));
                item.ToolTipText = path;

                // The foreach variable is a fresh variable on each pass in C# 5 and later, so each
                // item's handler loads its own path.
                item.Click += (s, e) =>
                {
                    try
                    {
                        // LoadImage sets the current path once the file has loaded, then the view
                        // is fitted, the info refreshed and the window repainted. Finally the image
                        // list is rebuilt around this file.
                        form.LoadImage(path);
                        form.FitImage();
                        form.UpdateInfoUI();
                        form.Invalidate();
                        form.start_list_update(path);
                    }
                    catch (Exception ex)
                    {
                        // An exception at any step stops the remaining steps; for example, if
                        // FitImage throws, the list is not rebuilt and the error goes to
                        // form.ShowError.
                        form.ShowError(ex);
                    }
                };

                menu.DropDownItems.Add(item);
            }
        }

        // ランキング
        public void BuildRankingMenu()
        {
            // Asks for 20 paths; the submenu shows those of them whose files still exist.
            var paths = sql_class.sql_ranking(20);
            BuildMenu(rankingMenu, paths);
        }

        // 履歴
        public void BuildHistoryMenu()
        {
            // Same limit of 20 as the ranking, and the same rule of skipping files that are gone.
            var paths = sql_class.sql_history(20);
            BuildMenu(historyMenu, paths);
        }

        // 検索
        public void BuildSearchMenu()
        {
            // The two sort settings are read on every call, so a changed setting takes effect at
            // the next rebuild; the result is stored on the form before filtering, so
            // form.search_lists keeps paths whose files are missing while the menu shows only
            // existing ones.
            form.search_lists = sql_class.sql_kensaku(
                form.SearchWord,
                config_class.config_int_read("画像DBのソート"),
                config_class.config_int_read("画像DBのソートの順序"),
                100, 0);

            BuildMenu(searchMenu, form.search_lists);
        }









        /// <summary>
        /// The menu must be made before the bottom panel; the panel code reads form.ClientSize, so
        /// the positions it computes depend on the form's size at the moment of this call.
        /// </summary>
        public void Initialize()
        {
            CreateViewerMenu();
            CreateBottomPanel();
        }



        /// <summary>
        /// Each item forwards to a form method; the order of the Add calls is the order shown in
        /// the menu.
        /// </summary>
        private void CreateViewerMenu()
        {
            ViewerMenu = new ContextMenuStrip();

            ViewerMenu.Items.Add("画像を開く", null, (s, e) => form.OpenImageDialog());
            ViewerMenu.Items.Add("画像があるフォルダを開く", null, (s, e) => form.OpenFolder());
            ViewerMenu.Items.Add("フォルダを開く", null, (s, e) => form.open_folder_func());
            ViewerMenu.Items.Add("ZIPを開く", null, (s, e) => form.OpenZipDialog());
            ViewerMenu.Items.Add("フルスクリーン切替", null, (s, e) => form.ToggleFullscreen());
            // Refitting changes only the view values, so Invalidate is needed for the window to
            // repaint with the new fit.
            ViewerMenu.Items.Add("画像を再フィット", null, (s, e) => { form.FitImage(); form.Invalidate(); });
            ViewerMenu.Items.Add("画像を等倍", null, (s, e) => { form.ZoomResetTo1x(); });








            // The instances made in the constructor are inserted here, showing whatever the last
            // Build*Menu call put in them.
            ViewerMenu.Items.Add(historyMenu);
            ViewerMenu.Items.Add(rankingMenu);
            ViewerMenu.Items.Add(searchMenu);

            ViewerMenu.Items.Add("設定ウインドウ", null, (s, e) => form.Setting_window_open());
            ViewerMenu.Items.Add("削除", null, (s, e) => form.delete());
            ViewerMenu.Items.Add("D＆Dウインドウ", null, (s, e) => form.Drag_drop_window_open());

            // その他サブメニュー
            var otherMenu = new ToolStripMenuItem("その他");
            // The handler has no await, so it runs synchronously like a plain handler.
            otherMenu.DropDownItems.Add("ver", null, async (s, e) => {
                form.Ver_windows();
            });
            ViewerMenu.Items.Add(otherMenu);
                      


                       

            ViewerMenu.Items.Add("検索", null, (s, e) => form.search());


            // --- 加工(AI補正) メニュー ---
            var aiMenu = new ToolStripMenuItem("加工(エフェクト）");
            // The handler awaits the form's task, so the menu is free again while the effect runs.
            aiMenu.DropDownItems.Add("モザイク除去", null, async (s, e) => await form.ApplyAIDemosaicAsync());
            aiMenu.DropDownItems.Add("白黒カラー化", null, async (s, e) => await form.ApplyAIColorizeAsync());
            ViewerMenu.Items.Add(aiMenu);



            // --- エフェクトプリセットメニュー ---
            var presetMenu = new ToolStripMenuItem("加工プリセット(実写)");
            // The string passed to ApplyPreset is the preset key; for two items in this list the
            // key differs from the display text, so editing the display text leaves the preset
            // unchanged but editing the argument picks a different preset.
            presetMenu.DropDownItems.Add("ダイナミック", null, async (s, e) => form.ApplyPreset("ダイナミック"));
            presetMenu.DropDownItems.Add("戦前白黒写真", null, async (s, e) => form.ApplyPreset("戦前白黒写真"));
            presetMenu.DropDownItems.Add("ノーマル", null, async (s, e) => form.ApplyPreset("ノーマル"));
            presetMenu.DropDownItems.Add("コダック", null, async (s, e) => form.ApplyPreset("Kodak Gold"));
            presetMenu.DropDownItems.Add("フジフィルム", null, async (s, e) => form.ApplyPreset("FUJIFILM Velvia"));
            presetMenu.DropDownItems.Add("夕焼け", null, async (s, e) => form.ApplyPreset("夕焼け"));
            presetMenu.DropDownItems.Add("夜景", null, async (s, e) => form.ApplyPreset("夜景"));
            presetMenu.DropDownItems.Add("ノーマル白黒", null, async (s, e) => form.ApplyPreset("ノーマル白黒"));
            presetMenu.DropDownItems.Add("色あせフィルム", null, async (s, e) => form.ApplyPreset("色あせフィルム"));
            presetMenu.DropDownItems.Add("寒色", null, async (s, e) => form.ApplyPreset("寒色"));
            presetMenu.DropDownItems.Add("シネマ", null, async (s, e) => form.ApplyPreset("シネマ"));
            presetMenu.DropDownItems.Add("インスタ風", null, async (s, e) => form.ApplyPreset("インスタ風"));
            presetMenu.DropDownItems.Add("昭和ブラウン管TV", null, async (s, e) => form.ApplyPreset("昭和ブラウン管TV"));
            presetMenu.DropDownItems.Add("Technicolor", null, async (s, e) => form.ApplyPreset("Technicolor"));
            presetMenu.DropDownItems.Add("8mmフィルム", null, async (s, e) => form.ApplyPreset("8mmフィルム"));
            presetMenu.DropDownItems.Add("2000年代デジカメ", null, async (s, e) => form.ApplyPreset("2000年代デジカメ"));
            presetMenu.DropDownItems.Add("クロスプロセス", null, async (s, e) => form.ApplyPreset("クロスプロセス"));
            presetMenu.DropDownItems.Add("香港映画1990", null, async (s, e) => form.ApplyPreset("香港映画1990"));
            presetMenu.DropDownItems.Add("CCDデジカメ", null, async (s, e) => form.ApplyPreset("CCDデジカメ"));
            presetMenu.DropDownItems.Add("ガラケーカメラ", null, async (s, e) => form.ApplyPreset("ガラケーカメラ"));
            presetMenu.DropDownItems.Add("ソフトフォーカス", null, async (s, e) => form.ApplyPreset("ソフトフォーカス"));
            presetMenu.DropDownItems.Add("美肌加工除去シャープ", null, async (s, e) => form.ApplyPreset("美肌加工除去シャープ"));
            presetMenu.DropDownItems.Add("VHS", null, async (s, e) => form.ApplyPreset("VHS"));
            presetMenu.DropDownItems.Add("写ルンです", null, async (s, e) => form.ApplyPreset("写ルンです"));
            ViewerMenu.Items.Add(presetMenu);




            // --- エフェクトプリセットメニュー ---
            var animePresetMenu = new ToolStripMenuItem("加工プリセット(アニメ絵)");
            // Same pattern as the photo presets: the key passed to ApplyPreset selects the preset,
            // and the display text only labels it.
            animePresetMenu.DropDownItems.Add("深夜アニメ2006", null, async (s, e) => form.ApplyPreset("深夜アニメ2006"));
            animePresetMenu.DropDownItems.Add("退廃アニメOVA", null, async (s, e) => form.ApplyPreset("退廃アニメOVA"));
            animePresetMenu.DropDownItems.Add("CRTゲーム", null, async (s, e) => form.ApplyPreset("CRTゲーム"));
            animePresetMenu.DropDownItems.Add("アニメ", null, async (s, e) => form.ApplyPreset("アニメ"));
            ViewerMenu.Items.Add(animePresetMenu);




            // モードメニュー（名前を分ける）
            var modeMenu = new ToolStripMenuItem("モード");

            // In each mode item renderMode is set before the await, so the field changes at once;
            // ShowInfoText and Invalidate run only after ApplyRenderModeAsync completes, so the
            // info text and repaint show the finished mode.
            modeMenu.DropDownItems.Add(
                "ノーマル(軽量)", null,
                async (s, e) =>
                {
                    form.renderMode = ZoomRenderMode.Normal;
                    await form.ApplyRenderModeAsync();
                    form.ShowInfoText();
                    form.Invalidate();
                });

            modeMenu.DropDownItems.Add(
                "AI超解像度(RealESRGAN)", null,
                async (s, e) =>
                {
                    form.renderMode = ZoomRenderMode.RealEsrgan;
                    await form.ApplyRenderModeAsync();
                    form.ShowInfoText();
                    form.Invalidate();
                });

            modeMenu.DropDownItems.Add(
                "AI超解像度(Waifu2x)", null,
                async (s, e) =>
                {
                    form.renderMode = ZoomRenderMode.Waifu2x;
                    await form.ApplyRenderModeAsync();
                    form.ShowInfoText();
                    form.Invalidate();
                });

            modeMenu.DropDownItems.Add(
                "Auto", null,
                async (s, e) =>
                {
                    form.renderMode = ZoomRenderMode.Auto;
                    await form.ApplyRenderModeAsync();
                    form.ShowInfoText();
                    form.Invalidate();
                });

            modeMenu.DropDownItems.Add(
                "Lanczos", null,
                async (s, e) =>
                {
                    // The item shown as Lanczos selects the ImageSharp mode; the exact filter
                    // comes from image_sharp_henkanmode, set in the ImageSharp submenu below.
                    form.renderMode = ZoomRenderMode.ImageSharp;
                    await form.ApplyRenderModeAsync();
                    form.ShowInfoText();
                    form.Invalidate();
                });

            ViewerMenu.Items.Add(modeMenu);







            // These items only assign form.hokanMode and neither repaint nor reprocess, so the
            // choice shows at the next paint or image change.
            var hokanMenu = new ToolStripMenuItem("ノーマルモードの補完");

            hokanMenu.DropDownItems.Add(
                "Nearest+Bicubic", null,
                async (s, e) =>
                {
                    form.hokanMode = NormalHokanMode.Nearest_Bicubic;

                });

            hokanMenu.DropDownItems.Add(
                "Nearest", null,
                async (s, e) =>
                {
                    form.hokanMode = NormalHokanMode.Nearest;
                });

            hokanMenu.DropDownItems.Add(
                 "Bilinear", null,
                async (s, e) =>
                {
                    form.hokanMode = NormalHokanMode.Bilinear;
                });

            hokanMenu.DropDownItems.Add(
                 "Bicubic", null,
                async (s, e) =>
                {
                    form.hokanMode = NormalHokanMode.Bicubic;

                });

            ViewerMenu.Items.Add(hokanMenu);




            // Each item only assigns form.image_sharp_henkanmode; like the interpolation menu
            // above, nothing is redrawn here.
            var sharpMenu = new ToolStripMenuItem("ImageSharpの補完");

            sharpMenu.DropDownItems.Add(
                "Lanczos2", null,
                async (s, e) =>
                {
                  
                    form.image_sharp_henkanmode = ImageSharp_HokanMode.Lanczos2;
                  
                });
            sharpMenu.DropDownItems.Add(
               "Lanczos3", null,
               async (s, e) =>
               {
                   form.image_sharp_henkanmode = ImageSharp_HokanMode.Lanczos3;
               });

            sharpMenu.DropDownItems.Add(
               "Lanczos5", null,
               async (s, e) =>
               {
                   form.image_sharp_henkanmode = ImageSharp_HokanMode.Lanczos5;
               });

            sharpMenu.DropDownItems.Add(
                 "Lanczos8", null,
                async (s, e) =>
                {
                    form.image_sharp_henkanmode = ImageSharp_HokanMode.Lanczos8;
                });

            sharpMenu.DropDownItems.Add(
                 "Box", null,
                async (s, e) =>
                {
                   form.image_sharp_henkanmode = ImageSharp_HokanMode.Box;
                });

            sharpMenu.DropDownItems.Add(
                "NearestNeighbor", null,
               async (s, e) =>
               {
                   form.image_sharp_henkanmode = ImageSharp_HokanMode.NearestNeighbor;
               });

            sharpMenu.DropDownItems.Add(
                 "Triangle", null,
                async (s, e) =>
                {
                    form.image_sharp_henkanmode = ImageSharp_HokanMode.Triangle;
                });

            sharpMenu.DropDownItems.Add(
                 "Hermite", null,
                async (s, e) =>
                {
                    form.image_sharp_henkanmode = ImageSharp_HokanMode.Hermite;
                });

            sharpMenu.DropDownItems.Add(
                 "RobidouxSharp", null,
                async (s, e) =>
                {
                    form.image_sharp_henkanmode = ImageSharp_HokanMode.RobidouxSharp;
                });

            sharpMenu.DropDownItems.Add(
                 "Bicubic", null,
                async (s, e) =>
                {
                    form.image_sharp_henkanmode = ImageSharp_HokanMode.Bicubic;
                });

            sharpMenu.DropDownItems.Add(
                 "MitchellNetravali", null,
                async (s, e) =>
                {
                    form.image_sharp_henkanmode = ImageSharp_HokanMode.MitchellNetravali;
                });

            sharpMenu.DropDownItems.Add(
                 "Spline", null,
                async (s, e) =>
                {
                    form.image_sharp_henkanmode = ImageSharp_HokanMode.Spline;
                });

            sharpMenu.DropDownItems.Add(
                "Welch", null,
               async (s, e) =>
               {
                   form.image_sharp_henkanmode = ImageSharp_HokanMode.Welch;
               });

            sharpMenu.DropDownItems.Add(
                 "Robidoux", null,
                async (s, e) =>
                {
                    form.image_sharp_henkanmode = ImageSharp_HokanMode.Robidoux;
                });

            ViewerMenu.Items.Add(sharpMenu);


            // Each item hands the choice of list source to a form method; the labels only show
            // what is chosen.
            var listMenu = new ToolStripMenuItem("リスト");
                        
            listMenu.DropDownItems.Add(
                "リストをフォルダ", null,
                async (s, e) =>
                {
                    form.listFolder();
                });
            listMenu.DropDownItems.Add(
                "リストをDB", null,
                async (s, e) =>
                {
                    form.list_db();
                });

            listMenu.DropDownItems.Add(
                "リストをzip", null,
                async (s, e) =>
                {
                    form.list_zip();
                });

            listMenu.DropDownItems.Add(
                "リストを検索結果", null,
                async (s, e) =>
                {
                    form.list_search();
                });
          


            ViewerMenu.Items.Add(listMenu);











            ViewerMenu.Items.Add("終了", null, (s, e) => form.Close());

            // Attaching the menu here means a right click on the form opens it without other
            // wiring.
            form.ContextMenuStrip = ViewerMenu;
        }

        private void CreateBottomPanel()
        {
            // Height 100 holds the 90-pixel slider row and the 60-pixel info panel, which overlap
            // by 50 pixels; info.BringToFront in CreateInfoPanel puts the info panel on top.
            BottomPanel = new Panel
            {
                Height = 100,
                Visible = false,
                BackColor = Color.FromArgb(20, 20, 20)
            };

            // Arguments are minimum, maximum and starting value; brightness runs 60 to 170
            // starting at 100, hue runs -180 to 180 starting at 0.
            TbBrightness = CreateSlider("Bright", 60, 170, 100);
            TbContrast = CreateSlider("Contrast", 40, 200, 100);
            TbGamma = CreateSlider("Gamma", 30, 300, 100);
            TbSaturation = CreateSlider("Sat", 0, 200, 100);
            TbHue = CreateSlider("Hue", -180, 180, 0);
            TbSharpen = CreateSlider("Sharp", 0, 100, 0);
            TbBlur = CreateSlider("Blur", 0, 100, 0);



            // With wrapping off and AutoScroll on, the seven slider units stay in one row and
            // scroll sideways when wider than the panel.
            var sliderPanel = new FlowLayoutPanel
            {
                Dock = DockStyle.Top,
                Height = 90,
                AutoScroll = true,
                WrapContents = false
            };



            // Its Location is not used inside the flow panel, which places children itself; the
            // button is moved into the info panel later.
            BtnFlat = new Button
            {

                Image = Resources.bt_stop,
                ImageAlign = ContentAlignment.MiddleCenter,
                Width = 30,
                Height = 30,
                Location = new Point(0, 0),
                Margin = new Padding(0)
            };



            // Parent is the 95x48 panel CreateSlider built, so each call adds a whole unit of
            // name, value and slider; the order of these calls is the left-to-right order.
            sliderPanel.Controls.Add(TbBrightness.Parent);
            sliderPanel.Controls.Add(TbContrast.Parent);
            sliderPanel.Controls.Add(TbGamma.Parent);
            sliderPanel.Controls.Add(TbSaturation.Parent);
            sliderPanel.Controls.Add(TbHue.Parent);
            sliderPanel.Controls.Add(TbSharpen.Parent);
            sliderPanel.Controls.Add(TbBlur.Parent);
            sliderPanel.Controls.Add(BtnFlat);

            BottomPanel.Controls.Add(sliderPanel);
            // BringToFront puts the panel above the form's other controls in z-order so it is
            // drawn over them when shown.
            form.Controls.Add(BottomPanel);
            BottomPanel.BringToFront();






            // Must come after BtnFlat and the sliders exist, because CreateInfoPanel attaches
            // BtnFlat's Click handler that resets them.
            CreateInfoPanel();
        }

        private void CreateInfoPanel()
        {
            // 70 percent of the client width, computed once; at 1000 pixels wide the image slider
            // spans 0 to 700, the buttons sit at 700 and 730, and the count label at 770, and
            // these positions do not change when the form is resized later.
            int baseX = (int)(form.ClientSize.Width * 0.7);

            Panel info = new Panel
            {
                Height = 60,
                Dock = DockStyle.Bottom,
                BackColor = Color.FromArgb(30, 30, 30)
            };
                        
            LblListType = new Label
            {
                ForeColor = Color.White,
                AutoSize = true,
                Location = new Point(0, 0)
            };


            LblInfo = new Label
            {
                ForeColor = Color.White,
                AutoSize = true,
                Location = new Point(50, 0),
                Font = new Font("Consolas", 9)
            };

            // Starts with range 0 to 0 and value 0, so clicking or dragging before the range is
            // widened always gives 0.
            Img_List = new TrackBar
            {
                Minimum = 0,
                Maximum = 0,
                Value = 0,
                Width = baseX,
                Location = new Point(0, 25),
                TickStyle = TickStyle.None
            };
            
            // Scroll fires on user drags and keys, not when Value is set from code.
            Img_List.Scroll += (s, e) =>
            {
                form.Img_List_Scroll_Force();
            };

            // Jumps straight to the clicked spot instead of stepping; with Width 700 and range 0
            // to 99, a click at X=350 gives ratio 0.5, 49.5, truncated to 49, and the clamp keeps
            // clicks past either end in range.
            Img_List.MouseDown += (s, e) =>
            {
                TrackBar t = (TrackBar)s;

                float ratio = (float)e.X / t.Width;
                int value = (int)(t.Minimum + (t.Maximum - t.Minimum) * ratio);

                t.Value = Math.Clamp(value, t.Minimum, t.Maximum);

                form.Img_List_Scroll_Force();
            };

            // A click moves one image back; holding the mouse down starts the form's repeat timer,
            // and releasing the button or leaving it stops the timer.
            BtnPrev = new Button
            {
             
                Image = Resources.bt_prev,
                ImageAlign = ContentAlignment.MiddleCenter,
                Width = 30,
                Height = 30,
                Location = new Point(baseX, 20)
            };
            // Click fires after MouseUp has stopped the timer, so one press and release gives one
            // prev_img call here plus any steps the timer made while held.
            BtnPrev.Click += (s, e) =>
            {
                form.prev_img();
                form.UpdateInfoUI();
            };
            BtnPrev.MouseDown += (s, e) =>
            {
                try
                {
                    // The timer may not exist, hence the null check; any exception from starting
                    // or stopping it is swallowed so the press still works.
                    if (form._prev_img_Timer != null)
                    {
                        form._prev_img_Timer.Start();
                    }
                }
                catch (Exception)
                {

                }

            };
            BtnPrev.MouseUp += (s, e) =>
            {
                try
                {                 
                    if (form._prev_img_Timer != null)
                    {
                        form._prev_img_Timer.Stop();
                    }
                }
                catch (Exception)
                {

                }
            };
            // Stopping on MouseLeave as well as MouseUp ends the repeat once the pointer leaves
            // the button.
            BtnPrev.MouseLeave += (s, e) =>
            {
                try
                {
                    if (form._prev_img_Timer != null)
                    {
                        form._prev_img_Timer.Stop();
                    }
                }
                catch (Exception)
                {

                }
            };



            // Mirrors BtnPrev: one click moves one image forward, and holding runs
            // form._next_img_Timer until release or leave.
            BtnNext = new Button
            { 
                Image = Resources.bt_next, 
                ImageAlign = ContentAlignment.MiddleCenter, 
                Width = 30,
                Height = 30,

                Location = new Point(baseX + 30, 20) };
            // Click comes after MouseUp, as with BtnPrev, so the timer is already stopped when
            // this step runs.
            BtnNext.Click += (s, e) =>
            {
                form.next_img();

                form.UpdateInfoUI();
            };
            // Null check and swallowed exceptions work as for the previous-image timer.
            BtnNext.MouseDown += (s, e) =>
            {
                try
                {
                    if (form._next_img_Timer != null)
                    {
                        form._next_img_Timer.Start();
                    }
                }
                catch (Exception)
                {

                }

            };
            BtnNext.MouseUp += (s, e) =>
            {
                try
                {
                    if (form._next_img_Timer != null)
                    {
                        form._next_img_Timer.Stop();
                    }
                }
                catch (Exception)
                {

                }
            };
            BtnNext.MouseLeave += (s, e) =>
            {
                try
                {
                    if (form._next_img_Timer != null)
                    {
                        form._next_img_Timer.Stop();
                    }
                }
                catch (Exception)
                {

                }
            };

            // Resets every slider to the default it was created with in CreateBottomPanel. If a
            // default changes there, it has to change here too. Setting Value does not raise
            // Scroll, so the value labels are set from SliderValueLabels.
            BtnFlat.Click += (s, e) =>
            {
                //TrackBar
                TbBrightness.Value = 100;
                TbContrast.Value = 100;
                TbGamma.Value = 100;
                TbSaturation.Value = 100;
                TbHue.Value = 0;
                TbSharpen.Value = 0;
                TbBlur.Value = 0;
                foreach (var pair in SliderValueLabels)
                    pair.Value.Text = pair.Key.Value.ToString();
                // The image is then reset through the same ノーマル preset the menu offers, not
                // through ApplyAdjustments.
                form.ApplyPreset("ノーマル");

            };

          // Placed 70 pixels right of baseX, past the two 30-pixel buttons, so it moves with the
          // width measured in CreateInfoPanel.
          LblCount = new Label
            {
                ForeColor = Color.White,

                AutoSize = true,
                Location = new Point(baseX + 70, 30)
            };

            info.Controls.Add(LblListType);          
            info.Controls.Add(LblInfo);
            info.Controls.Add(Img_List);
            info.Controls.Add(LblCount);
            info.Controls.Add(BtnPrev);
            info.Controls.Add(BtnNext);
            // BtnFlat was already added to the flow panel. Adding it here reparents it, because a
            // control has only one parent, so it ends up in the info panel at the place the flow
            // panel gave it, after the Blur slider.
            info.Controls.Add(BtnFlat);


            // Added after the slider row; BringToFront then sets the z-order both for drawing and
            // for where they overlap.
            BottomPanel.Controls.Add(info);
           info.BringToFront();

            // The bounds come from ClientSize now, e.g. a 1000x700 client gives Top 600 and Width
            // 1000; the anchor then keeps the panel stretched across and at the bottom on resize
            // while its height stays 100.
            BottomPanel.Left = 0;                     
            BottomPanel.Width = form.ClientSize.Width;     
            BottomPanel.Top = form.ClientSize.Height - BottomPanel.Height;
            BottomPanel.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Bottom;

        }

        /// <summary>
        /// Builds one 95x48 unit: a 16-pixel header with the name and the current number, and the
        /// slider below it. The returned slider's Parent is that unit, which callers add to the
        /// layout, and its value label is registered in SliderValueLabels.
        /// </summary>
        private TrackBar CreateSlider(string text, int min, int max, int value)
        {
            Panel p = new Panel
            {
                Width = 95,
                Height = 48
            };

            Panel header = new Panel
            {
                Dock = DockStyle.Top,
                Height = 16
            };

            Label lbl = new Label
            {
                Text = text,
                ForeColor = Color.White,
                AutoSize = true,
                Left = 0,
                Top = 1,
                Font = new Font("Yu Gothic UI", 8f)
            };

            // Sits 52 pixels in, to the right of the name; its starting text is the initial value,
            // so it matches the slider before any input.
            Label valueLabel = new Label
            {
                Text = value.ToString(),
                ForeColor = Color.White,
                AutoSize = true,
                Top = 1,
                Left = 52,
                Font = new Font("Consolas", 8f, FontStyle.Bold)
            };

            header.Controls.Add(lbl);
            header.Controls.Add(valueLabel);

            // Top 16 puts the slider just under the 16-pixel header inside the 48-pixel unit.
            TrackBar tb = new TrackBar
            {
                Minimum = min,
                Maximum = max,
                Value = value,
                TickStyle = TickStyle.None,
                Width = 90,
                Left = 0,
                Top = 16,
                BackColor = Color.Black
            };

            SliderValueLabels[tb] = valueLabel;

            // The label is updated before ApplyAdjustments so the shown number matches the value
            // used for the adjustment.
            tb.Scroll += (s, e) =>
            {
                valueLabel.Text = tb.Value.ToString();
                
                form.ApplyAdjustments();

            };
            // Same jump-to-click as the image slider; for brightness 60 to 170 with Width 90, a
            // click at X=30 gives ratio 0.333, 60 + 110 x 0.333 = 96.67, truncated to 96.
            tb.MouseDown += (s, e) =>
            {
                TrackBar t = (TrackBar)s;

                float ratio = (float)e.X / t.Width;
                int newValue = (int)(t.Minimum + (t.Maximum - t.Minimum) * ratio);

                t.Value = Math.Clamp(newValue, t.Minimum, t.Maximum);

                // Setting Value from code does not raise Scroll, so the label and ApplyAdjustments
                // have to be called here directly.
                valueLabel.Text = t.Value.ToString();

                form.ApplyAdjustments();

            };

            p.Controls.Add(header);
            p.Controls.Add(tb);

            tb.Parent = p;


            return tb;

        }
    }
}
