/*
 * Builds a WPF window that loads settings and ad configuration from JSON files in the working
 * directory, shows a header, an optional ad card, URL, mode, quality and folder inputs, and
 * launches yt-dlp as a child process. BuildContent throws away and recreates every control from
 * the current settings. The language box, the theme button and the ad editor each change state and
 * call it again, and the fields txtUrl, txtFolder, downloadBtn and statusText are reassigned to
 * the newest controls on each build. Input handlers write straight into settings, which
 * StartDownload reads and the Closed handler saves to settings.json.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Web.Script.Serialization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace EasyDownload
{
    /// <summary>
    /// Joins the settings, the ad banner and its password-gated editor, and the yt-dlp download.
    /// The whole content is rebuilt whenever the language, the theme or the ad changes.
    /// </summary>
    public class MainWindow : Window
    {
        /// <summary>
        /// Order matches the language combo items, so a combo index maps straight to a code. An
        /// unknown saved code gives Array.IndexOf -1, leaving the combo unselected while Localize
        /// falls back to English.
        /// </summary>
        private static readonly string[] languages = { "ar", "en", "fr", "de" };
        /// <summary>
        /// Index 0 means no height limit and pairs with the "Best quality" item. Items 1 to 4 of
        /// the quality combo are built from these entries, so the combo index is also the index
        /// here.
        /// </summary>
        private static readonly int[] heights = { 0, 1080, 720, 480, 360 };

        private AppSettings settings;
        private AdConfig adConfig;
        private TextBox txtUrl, txtFolder;
        private Button downloadBtn;
        private TextBlock statusText;
        /// <summary>
        /// Set only once a process has started and cleared when it exits; BuildContent reads it so
        /// a rebuild during a download keeps the new button disabled.
        /// </summary>
        private bool downloading;

        public MainWindow()
        {
            // Both files are read from the working directory, which the shortcuts and the
            // installer's launch set to the install folder, where AdEditorWindow writes ads_config.json.
            settings = Load<AppSettings>("settings.json") ?? new AppSettings();
            // A missing or unreadable file makes Load return null, so the defaults of a new object
            // are used instead.
            adConfig = Load<AdConfig>("ads_config.json") ?? new AdConfig();

            Title = "Easy Download";
            Width = 640; Height = 620;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            FontFamily = new FontFamily("Segoe UI, Tahoma, Arial");

            // Settings are persisted only on close. A write failure is swallowed so closing never
            // throws.
            Closed += (s, e) =>
            {
                try { File.WriteAllText("settings.json", new JavaScriptSerializer().Serialize(settings)); }
                catch { }
            };

            BuildContent();
        }

        /// <summary>
        /// Any exception, such as a missing file or malformed JSON, becomes null and leaves the
        /// default to the caller.
        /// </summary>
        private static T Load<T>(string path) where T : class
        {
            try { return new JavaScriptSerializer().Deserialize<T>(File.ReadAllText(path)); }
            catch { return null; }
        }

        /// <summary>
        /// Two-way variant for interface strings that exist only in Arabic and English; French and
        /// German users see English.
        /// </summary>
        private string Localize(string ar, string en)
        {
            return (settings.Language == "ar") ? ar : en;
        }

        /// <summary>
        /// Four-way variant for the ad texts; any code outside these cases, including null, falls
        /// back to English.
        /// </summary>
        private string Localize(string ar, string en, string fr, string de)
        {
            switch (settings.Language)
            {
                case "ar": return ar;
                case "fr": return fr;
                case "de": return de;
                default: return en;
            }
        }

        private void BuildContent()
        {
            bool isDark = settings.Theme == "dark";
            string lang = settings.Language;
            // The typed URL survives a rebuild.
            string url = (txtUrl != null) ? txtUrl.Text : "";

            // Arabic mirrors the whole window, including the header grid's column order.
            FlowDirection = (lang == "ar") ? FlowDirection.RightToLeft : FlowDirection.LeftToRight;

            Color bg = isDark ? Color.FromRgb(15, 20, 30) : Color.FromRgb(248, 250, 252);
            Color fg = isDark ? Color.FromRgb(255, 255, 255) : Color.FromRgb(15, 23, 42);
            Color cardBg = isDark ? Color.FromRgb(22, 28, 42) : Color.FromRgb(255, 255, 255);
            Color border = isDark ? Color.FromRgb(75, 60, 28) : Color.FromRgb(203, 213, 225);
            Color accent = isDark ? Color.FromRgb(245, 197, 24) : Color.FromRgb(37, 99, 235);

            Background = new SolidColorBrush(bg);

            // Assigning Content drops the previous control tree together with the handlers
            // attached to it.
            StackPanel p = new StackPanel { Margin = new Thickness(16) };
            Content = p;

            // Header: title, language, theme and the ad editor
            Grid top = new Grid { Margin = new Thickness(0, 0, 0, 12) };
            top.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            top.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            top.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            top.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            TextBlock header = new TextBlock
            {
                Text = "⬇ Easy Download", FontSize = 20, FontWeight = FontWeights.Bold,
                Foreground = new SolidColorBrush(accent), VerticalAlignment = VerticalAlignment.Center
            };
            Grid.SetColumn(header, 0); top.Children.Add(header);

            ComboBox cmbLang = new ComboBox { Width = 100, Height = 30, Margin = new Thickness(4, 0, 4, 0), VerticalContentAlignment = VerticalAlignment.Center };
            foreach (string name in new[] { "العربية", "English", "Français", "Deutsch" }) cmbLang.Items.Add(name);
            cmbLang.SelectedIndex = Array.IndexOf(languages, lang);
            // Attached after SelectedIndex is set, so the initial selection does not fire a nested
            // rebuild.
            cmbLang.SelectionChanged += (s, e) =>
            {
                settings.Language = languages[cmbLang.SelectedIndex];
                BuildContent();
            };
            Grid.SetColumn(cmbLang, 1); top.Children.Add(cmbLang);

            Button themeBtn = new Button { Width = 36, Height = 30, Content = isDark ? "☀" : "🌙", Cursor = Cursors.Hand, Margin = new Thickness(4, 0, 4, 0) };
            // isDark is the theme of this build, so each click flips it and rebuilds with the
            // other palette.
            themeBtn.Click += (s, e) =>
            {
                settings.Theme = isDark ? "light" : "dark";
                BuildContent();
            };
            Grid.SetColumn(themeBtn, 2); top.Children.Add(themeBtn);

            Button editAdBtn = new Button { Height = 30, Content = Localize("📢 تعديل الإعلان", "📢 Edit Ad"), Cursor = Cursors.Hand, Padding = new Thickness(8, 0, 8, 0), Margin = new Thickness(4, 0, 0, 0) };
            editAdBtn.Click += (s, e) =>
            {
                // The editor opens only if the dialog reports IsAuthenticated after it closes;
                // cancelling or a wrong entry ends here.
                PasswordDialog dlg = new PasswordDialog(isDark, lang) { Owner = this };
                dlg.ShowDialog();
                if (dlg.IsAuthenticated)
                {
                    // The editor receives the same adConfig instance and BuildContent as a
                    // callback, so it can redraw the banner from that object.
                    new AdEditorWindow(adConfig, isDark, lang, BuildContent) { Owner = this }.ShowDialog();
                }
            };
            Grid.SetColumn(editAdBtn, 3); top.Children.Add(editAdBtn);

            p.Children.Add(top);

            // Ad banner
            if (adConfig.show_ad)
            {
                // Badge, description and button text follow the four-way Localize; the title is
                // shown unchanged in every language.
                StackPanel ad = new StackPanel();
                ad.Children.Add(new TextBlock { Text = Localize(adConfig.badge_ar, adConfig.badge_en, adConfig.badge_fr, adConfig.badge_de), FontSize = 11, FontWeight = FontWeights.SemiBold, Foreground = new SolidColorBrush(accent) });
                ad.Children.Add(new TextBlock { Text = adConfig.title, FontSize = 15, FontWeight = FontWeights.Bold, Foreground = new SolidColorBrush(fg), Margin = new Thickness(0, 4, 0, 2) });
                ad.Children.Add(new TextBlock { Text = Localize(adConfig.desc_ar, adConfig.desc_en, adConfig.desc_fr, adConfig.desc_de), FontSize = 11.5, TextWrapping = TextWrapping.Wrap, Foreground = new SolidColorBrush(fg), Margin = new Thickness(0, 0, 0, 8) });
                Button visitBtn = new Button
                {
                    Height = 30, Content = Localize(adConfig.button_ar, adConfig.button_en, adConfig.button_fr, adConfig.button_de),
                    HorizontalAlignment = HorizontalAlignment.Left, Padding = new Thickness(12, 0, 12, 0),
                    Background = new SolidColorBrush(isDark ? Color.FromRgb(217, 119, 6) : Color.FromRgb(37, 99, 235)),
                    Foreground = Brushes.White, Cursor = Cursors.Hand
                };
                visitBtn.Click += (s, e) =>
                {
                    // Failures to open the ad link are ignored without any message.
                    try { Process.Start(adConfig.url); }
                    catch { }
                };
                ad.Children.Add(visitBtn);
                p.Children.Add(new Border { Child = ad, Background = new SolidColorBrush(cardBg), BorderBrush = new SolidColorBrush(border), BorderThickness = new Thickness(1), CornerRadius = new CornerRadius(8), Padding = new Thickness(12), Margin = new Thickness(0, 0, 0, 12) });
            }

            // URL
            p.Children.Add(CreateLabel(Localize("رابط الفيديو أو قائمة التشغيل:", "Video or playlist URL:"), fg));
            txtUrl = CreateTextBox(url, cardBg, fg, border);
            p.Children.Add(txtUrl);

            // Mode and quality
            Grid choices = new Grid();
            choices.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            choices.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            ComboBox cmbMode = new ComboBox { Height = 30, Margin = new Thickness(0, 4, 4, 5), VerticalContentAlignment = VerticalAlignment.Center };
            cmbMode.Items.Add(Localize("🎬 فيديو (MP4)", "🎬 Video (MP4)"));
            cmbMode.Items.Add(Localize("🎵 صوت فقط (MP3)", "🎵 Audio only (MP3)"));
            // Indices come straight from settings and the handlers write them back at once, so a
            // rebuild restores the current choice.
            cmbMode.SelectedIndex = settings.ModeIndex;
            cmbMode.SelectionChanged += (s, e) => settings.ModeIndex = cmbMode.SelectedIndex;
            Grid.SetColumn(cmbMode, 0); choices.Children.Add(cmbMode);

            ComboBox cmbQuality = new ComboBox { Height = 30, Margin = new Thickness(4, 4, 0, 5), VerticalContentAlignment = VerticalAlignment.Center };
            cmbQuality.Items.Add(Localize("أفضل جودة", "Best quality"));
            for (int i = 1; i < heights.Length; i++) cmbQuality.Items.Add(heights[i] + "p");
            cmbQuality.SelectedIndex = settings.QualityIndex;
            cmbQuality.SelectionChanged += (s, e) => settings.QualityIndex = cmbQuality.SelectedIndex;
            Grid.SetColumn(cmbQuality, 1); choices.Children.Add(cmbQuality);

            p.Children.Add(choices);

            // Download folder
            p.Children.Add(CreateLabel(Localize("مجلد الحفظ (فارغ = مجلد التنزيلات):", "Save folder (empty = Downloads):"), fg));
            txtFolder = CreateTextBox(settings.DownloadPath, cardBg, fg, border);
            // The folder is saved on every keystroke, whereas the URL is never stored in settings
            // and only survives rebuilds through the local url.
            txtFolder.TextChanged += (s, e) => settings.DownloadPath = txtFolder.Text;
            p.Children.Add(txtFolder);

            downloadBtn = new Button
            {
                Height = 42, Content = Localize("⬇ تحميل الآن", "⬇ Download Now"),
                FontSize = 14, FontWeight = FontWeights.Bold, IsEnabled = !downloading,
                Background = new SolidColorBrush(isDark ? Color.FromRgb(217, 119, 6) : Color.FromRgb(37, 99, 235)),
                Foreground = Brushes.White, Cursor = Cursors.Hand, Margin = new Thickness(0, 10, 0, 10)
            };
            downloadBtn.Click += (s, e) => StartDownload();
            p.Children.Add(downloadBtn);

            statusText = new TextBlock { Text = Localize("جاهز.", "Ready."), FontSize = 11.5, TextWrapping = TextWrapping.Wrap, Foreground = new SolidColorBrush(fg) };
            p.Children.Add(statusText);
        }

        /// <summary>
        /// Runs yt-dlp.exe from the program's own folder, with ffmpeg beside it, and shows its
        /// output lines in the status line until it exits.
        /// </summary>
        private void StartDownload()
        {
            // Whitespace around the URL is dropped; an empty result stops here without starting
            // anything.
            string url = txtUrl.Text.Trim();
            if (url == "")
            {
                statusText.Text = Localize("❌ أدخل رابط الفيديو أولاً!", "❌ Please enter a video URL first!");
                return;
            }

            // A trailing backslash would escape the closing quote of --ffmpeg-location.
            string appDir = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('\\', '/');
            string exe = Path.Combine(appDir, "yt-dlp.exe");
            if (!File.Exists(exe))
            {
                statusText.Text = Localize("❌ لم يتم العثور على yt-dlp.exe بجانب البرنامج!", "❌ yt-dlp.exe was not found beside the program!");
                return;
            }

            // A blank or whitespace-only folder means the user's Downloads folder under the
            // profile; otherwise the trimmed path is used.
            string folder = string.IsNullOrWhiteSpace(settings.DownloadPath)
                ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Downloads")
                : settings.DownloadPath.Trim();

            string format;
            // Only index 1 selects MP3 audio; every other value, including -1, downloads video.
            if (settings.ModeIndex == 1)
            {
                format = "-x --audio-format mp3";
            }
            else
            {
                // Example: QualityIndex 3 gives 480 and the format
                // "bv*[height<=480]+ba/b[height<=480]". Index 0 or an out-of-range value gives 0
                // and the unlimited "bv*+ba/b".
                int height = (settings.QualityIndex > 0 && settings.QualityIndex < heights.Length) ? heights[settings.QualityIndex] : 0;
                string limit = (height > 0) ? "[height<=" + height + "]" : "";
                format = "-f \"bv*" + limit + "+ba/b" + limit + "\" --merge-output-format mp4";
            }

            try
            {
                // Creates any missing parents and does nothing if the folder exists; a failure
                // here lands in the catch below.
                Directory.CreateDirectory(folder);
                // --newline makes yt-dlp print each progress update as its own line, so the line
                // handlers fire per update. Output files are named by title and extension inside
                // the chosen folder. EnableRaisingEvents is needed for Exited to fire.
                Process proc = new Process
                {
                    StartInfo = new ProcessStartInfo
                    {
                        FileName = exe,
                        Arguments = format + " --newline --ffmpeg-location \"" + appDir + "\" -o \"" + Path.Combine(folder, "%(title)s.%(ext)s") + "\" \"" + url + "\"",
                        WorkingDirectory = appDir,
                        UseShellExecute = false,
                        CreateNoWindow = true,
                        RedirectStandardOutput = true,
                        RedirectStandardError = true
                    },
                    EnableRaisingEvents = true
                };
                // Standard output and error share this handler. Events arrive off the UI thread,
                // so the status update is marshalled through the Dispatcher, and the null line
                // that ends a stream is skipped.
                DataReceivedEventHandler showLine = (s, e) =>
                {
                    if (e.Data != null) Dispatcher.Invoke(() => statusText.Text = e.Data);
                };
                proc.OutputDataReceived += showLine;
                proc.ErrorDataReceived += showLine;
                // Runs on a worker thread, so the flag, button and final message are all set
                // inside Dispatcher.Invoke.
                proc.Exited += (s, e) =>
                {
                    // Waiting again lets the last output lines arrive before the final message.
                    proc.WaitForExit();
                    Dispatcher.Invoke(() =>
                    {
                        downloading = false;
                        downloadBtn.IsEnabled = true;
                        statusText.Text = (proc.ExitCode == 0)
                            ? Localize("✅ اكتمل التحميل في: ", "✅ Download finished in: ") + folder
                            : Localize("❌ فشل التحميل (رمز الخروج ", "❌ Download failed (exit code ") + proc.ExitCode + ")";
                    });
                };

                // Handlers are attached before Start, and the asynchronous reads can begin only
                // after it. The button is disabled only once Start succeeds, so a launch failure
                // leaves it usable.
                proc.Start();
                proc.BeginOutputReadLine();
                proc.BeginErrorReadLine();
                downloading = true;
                downloadBtn.IsEnabled = false;
                statusText.Text = Localize("⏳ جاري التحميل...", "⏳ Downloading...");
            }
            catch (Exception ex)
            {
                // Any failure to create the folder or start the process is shown as its message
                // and leaves downloading false.
                statusText.Text = "❌ " + ex.Message;
            }
        }

        private TextBlock CreateLabel(string t, Color fg)
        {
            return new TextBlock { Text = t, FontSize = 11.5, FontWeight = FontWeights.SemiBold, Foreground = new SolidColorBrush(fg), Margin = new Thickness(0, 4, 0, 2) };
        }

        /// <summary>
        /// Creates new brushes from the current theme's colours on every call, so each rebuild
        /// styles its boxes independently.
        /// </summary>
        private TextBox CreateTextBox(string val, Color bg, Color fg, Color border)
        {
            return new TextBox { Height = 30, Text = val, FontSize = 12, Background = new SolidColorBrush(bg), Foreground = new SolidColorBrush(fg), BorderBrush = new SolidColorBrush(border), VerticalContentAlignment = VerticalAlignment.Center, Padding = new Thickness(4, 0, 4, 0), Margin = new Thickness(0, 0, 0, 5) };
        }
    }
}
