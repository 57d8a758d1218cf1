/*
 * Runs a Windows Forms setup wizard that copies a fixed list of program files from a source folder
 * into a user-chosen directory, then optionally creates desktop and Start Menu shortcuts and
 * writes an uninstall batch script there. The constructor resolves the source folder before
 * building the controls, because InitForm reads the icon and logo from it. The Install button runs
 * DoInstall on the UI thread, which calls Application.DoEvents between steps so the status label
 * and progress bar repaint. DoInstall calls CreateShortcut once for each checked shortcut box;
 * CreateShortcut drives the WScript.Shell COM object through dynamic.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Diagnostics;
using System.Drawing;

namespace EasyDownloadInstaller
{
    public class SetupForm : Form
    {
        private TextBox txtPath;
        private Button btnBrowse;
        private CheckBox chkDesktop, chkStartMenu;
        private Button btnInstall;
        private ProgressBar prgBar;
        private Label lblStatus;
        /// <summary>
        /// Folder the install files are read from. It is set once in the constructor, then read by
        /// InitForm for the icon and logo and by DoInstall for every copied file.
        /// </summary>
        private string sourceDir;

        public SetupForm()
        {
            // Prefers an EasyDownload_Release subfolder beside the running executable and falls
            // back to the executable's own folder when that subfolder is absent.
            sourceDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "EasyDownload_Release");
            if (!Directory.Exists(sourceDir))
            {
                sourceDir = AppDomain.CurrentDomain.BaseDirectory;
            }

            // This must run after sourceDir is set, since InitForm looks for app_icon.ico and
            // app_logo.png in that folder.
            InitForm();
        }

        private void InitForm()
        {
            this.Text = "Easy Download - معالج التثبيت | Setup Wizard";
            this.Size = new Size(580, 420);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Font = new Font("Segoe UI", 9.5f, FontStyle.Regular);
            this.BackColor = Color.FromArgb(248, 250, 252);

            string iconPath = Path.Combine(sourceDir, "app_icon.ico");
            if (File.Exists(iconPath))
            {
                // A missing or unreadable icon leaves the form's default icon, because the
                // exception is swallowed.
                try { this.Icon = new Icon(iconPath); } catch { }
            }

            // 1. Header
            Panel headerPanel = new Panel
            {
                Dock = DockStyle.Top,
                Height = 85,
                BackColor = Color.FromArgb(15, 23, 42)
            };

            string logoPath = Path.Combine(sourceDir, "app_logo.png");
            // The title and subtitle start at x=20 when there is no logo. With the logo they move
            // to 78, which clears the 54-pixel picture box at x=16 (16+54=70) with an 8-pixel gap.
            int titleX = 20;
            if (File.Exists(logoPath))
            {
                try
                {
                    PictureBox pb = new PictureBox
                    {
                        Image = Image.FromFile(logoPath),
                        SizeMode = PictureBoxSizeMode.Zoom,
                        Size = new Size(54, 54),
                        Location = new Point(16, 15)
                    };
                    headerPanel.Controls.Add(pb);
                    // This is reached only if the image loaded without throwing, so a bad logo
                    // file keeps the text at x=20.
                    titleX = 78;
                }
                catch { }
            }

            Label lblTitle = new Label
            {
                Text = "Easy Download",
                Font = new Font("Segoe UI", 16f, FontStyle.Bold),
                ForeColor = Color.White,
                Location = new Point(titleX, 15),
                AutoSize = true
            };
            headerPanel.Controls.Add(lblTitle);

            Label lblSub = new Label
            {
                Text = "تثبيت البرنامج على جهاز الكمبيوتر | Install application to your PC",
                Font = new Font("Segoe UI", 9.5f, FontStyle.Regular),
                ForeColor = Color.FromArgb(148, 163, 184),
                Location = new Point(titleX + 2, 48),
                AutoSize = true
            };
            headerPanel.Controls.Add(lblSub);

            this.Controls.Add(headerPanel);

            // 2. Content Panel
            Panel contentPanel = new Panel
            {
                Location = new Point(20, 100),
                Size = new Size(525, 260)
            };

            // Setup path
            Label lblPath = new Label
            {
                Text = "مجلد التثبيت (Installation Directory):",
                Location = new Point(5, 5),
                AutoSize = true,
                Font = new Font("Segoe UI", 9.5f, FontStyle.Bold),
                ForeColor = Color.FromArgb(30, 41, 59)
            };
            contentPanel.Controls.Add(lblPath);

            // The default target is a per-user folder, LocalApplicationData\Programs\Easy
            // Download, and the user can edit it freely.
            string defaultLocalPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Programs", "Easy Download");
            txtPath = new TextBox
            {
                Text = defaultLocalPath,
                Location = new Point(8, 30),
                Size = new Size(405, 26),
                ReadOnly = false
            };
            contentPanel.Controls.Add(txtPath);

            btnBrowse = new Button
            {
                Text = "استعراض...",
                Location = new Point(420, 28),
                Size = new Size(95, 29),
                Cursor = Cursors.Hand,
                BackColor = Color.FromArgb(226, 232, 240)
            };
            btnBrowse.Click += (s, e) =>
            {
                using (FolderBrowserDialog dlg = new FolderBrowserDialog())
                {
                    // The dialog opens at whatever path is typed, and on cancel the text box is
                    // left unchanged.
                    dlg.SelectedPath = txtPath.Text;
                    if (dlg.ShowDialog() == DialogResult.OK)
                    {
                        txtPath.Text = dlg.SelectedPath;
                    }
                }
            };
            contentPanel.Controls.Add(btnBrowse);

            chkDesktop = new CheckBox
            {
                Text = "إنشاء اختصار على سطح المكتب (Create Desktop Shortcut)",
                Checked = true,
                Location = new Point(8, 75),
                AutoSize = true,
                Cursor = Cursors.Hand
            };
            contentPanel.Controls.Add(chkDesktop);

            chkStartMenu = new CheckBox
            {
                Text = "إنشاء اختصار في قائمة ابدأ (Create Start Menu Shortcut)",
                Checked = true,
                Location = new Point(8, 105),
                AutoSize = true,
                Cursor = Cursors.Hand
            };
            contentPanel.Controls.Add(chkStartMenu);

            lblStatus = new Label
            {
                Text = "جاهز لبدء التثبيت...",
                Location = new Point(8, 145),
                Size = new Size(500, 20),
                ForeColor = Color.FromArgb(71, 85, 105)
            };
            contentPanel.Controls.Add(lblStatus);

            prgBar = new ProgressBar
            {
                Location = new Point(8, 170),
                Size = new Size(507, 22),
                Minimum = 0,
                Maximum = 100,
                Value = 0
            };
            contentPanel.Controls.Add(prgBar);

            btnInstall = new Button
            {
                Text = "🚀 تثبيت الآن (Install Now)",
                Location = new Point(160, 210),
                Size = new Size(200, 42),
                Font = new Font("Segoe UI", 11f, FontStyle.Bold),
                BackColor = Color.FromArgb(37, 99, 235),
                ForeColor = Color.White,
                FlatStyle = FlatStyle.Flat,
                Cursor = Cursors.Hand
            };
            btnInstall.FlatAppearance.BorderSize = 0;
            // DoInstall runs synchronously on the UI thread, so the form stays unresponsive except
            // where DoInstall calls DoEvents.
            btnInstall.Click += (s, e) => DoInstall();
            contentPanel.Controls.Add(btnInstall);

            this.Controls.Add(contentPanel);
        }

        private void DoInstall()
        {
            // The path is only trimmed and checked for empty. A blank path returns with no message
            // and the controls stay enabled.
            string targetDir = txtPath.Text.Trim();
            if (string.IsNullOrEmpty(targetDir)) return;

            // The inputs are disabled so they cannot be used while DoEvents pumps clicks. They are
            // re-enabled only in the catch block, because a successful install closes the form.
            btnInstall.Enabled = false;
            btnBrowse.Enabled = false;
            txtPath.Enabled = false;

            lblStatus.Text = "جاري إنشاء مجلد التثبيت...";
            prgBar.Value = 15;
            // DoEvents lets the label and progress bar repaint before the blocking file work
            // starts.
            Application.DoEvents();

            try
            {
                if (!Directory.Exists(targetDir))
                {
                    Directory.CreateDirectory(targetDir);
                }

                // Copy files
                string[] filesToCopy = {
                    "EasyDownload.exe",
                    "app_logo.png",
                    "app_logo_dark.png",
                    "yt-dlp.exe",
                    "ffmpeg.exe",
                    "ffprobe.exe",
                    "ffplay.exe",
                    "app_icon.ico",
                    "ads_config.json",
                    "settings.json",
                    "cookies_youtube.txt",
                    "download_vlist.txt",
                    "download_alist.txt",
                    "دليل_الاستخدام.txt"
                };

                // A file missing from sourceDir is skipped silently, so a partial source folder
                // still installs whatever exists.
                foreach (string file in filesToCopy)
                {
                    string src = Path.Combine(sourceDir, file);
                    if (File.Exists(src))
                    {
                        lblStatus.Text = "جاري نسخ: " + file + "...";
                        // The file's position in the list is mapped onto 15..75. For the first of
                        // the 14 files, 15 + (1/14)*60 = 15 + 4 after int truncation = 19; the
                        // last gives 15 + 60 = 75. Skipped files leave jumps rather than shifting
                        // the later values.
                        prgBar.Value = 15 + (int)(((double)(Array.IndexOf(filesToCopy, file) + 1) / filesToCopy.Length) * 60);
                        Application.DoEvents();

                        // Overwrite is true, so copies from an earlier install into the same
                        // folder are replaced.
                        File.Copy(src, Path.Combine(targetDir, file), true);
                    }
                }

                lblStatus.Text = "جاري إنشاء الاختصارات...";
                prgBar.Value = 85;
                Application.DoEvents();

                // These paths are built whether or not the files were actually copied, and the
                // shortcuts point at them either way.
                string exePath = Path.Combine(targetDir, "EasyDownload.exe");
                string icoPath = Path.Combine(targetDir, "app_icon.ico");

                // Desktop Shortcut
                if (chkDesktop.Checked)
                {
                    string desktopPath = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
                    string lnkPath = Path.Combine(desktopPath, "Easy Download.lnk");
                    // CreateShortcut swallows its own errors, so a failed shortcut never stops the
                    // install.
                    CreateShortcut(lnkPath, exePath, targetDir, icoPath);
                }

                // Start Menu Shortcut
                if (chkStartMenu.Checked)
                {
                    // SpecialFolder.Programs is the current user's Start Menu Programs folder. A
                    // subfolder named Easy Download holds the link, and the uninstall script
                    // removes that folder through its %APPDATA% path.
                    string startMenuPath = Environment.GetFolderPath(Environment.SpecialFolder.Programs);
                    string folderPath = Path.Combine(startMenuPath, "Easy Download");
                    if (!Directory.Exists(folderPath)) Directory.CreateDirectory(folderPath);
                    string lnkPath = Path.Combine(folderPath, "Easy Download.lnk");
                    CreateShortcut(lnkPath, exePath, targetDir, icoPath);
                }

                // Add Uninstaller Batch
                string uninstallPath = Path.Combine(targetDir, "Uninstall.bat");
                // Only the installed files are deleted; the folder goes only if nothing else is left
                // in it.
                string removeFiles = "";
                // One del line is written for every name in filesToCopy, including names that were
                // skipped, and 2>nul hides the error for absent files. The paths are absolute, so
                // they do not depend on the script's current directory.
                foreach (string file in filesToCopy) removeFiles += "del /F /Q \"" + Path.Combine(targetDir, file) + "\" 2>nul\r\n";
                // The script is written as UTF-8, so cmd is switched to that code page before any
                // path.
                string uninstallScript = "@echo off\r\n" +
                    "chcp 65001 >nul\r\n" +
                    "echo Uninstalling Easy Download...\r\n" +
                    "taskkill /F /IM EasyDownload.exe 2>nul\r\n" +
                    "del \"%USERPROFILE%\\Desktop\\Easy Download.lnk\" 2>nul\r\n" +
                    "rmdir /S /Q \"%APPDATA%\\Microsoft\\Windows\\Start Menu\\Programs\\Easy Download\" 2>nul\r\n" +
                    "echo Removing files...\r\n" +
                    "cd ..\r\n" +
                    removeFiles +
                    "del /Q \"" + uninstallPath + "\" & rmdir \"" + targetDir + "\"\r\n" +
                    "echo Done!\r\n" +
                    "pause\r\n";
                // File.WriteAllText without an encoding writes UTF-8 and replaces any existing
                // Uninstall.bat in the target folder.
                File.WriteAllText(uninstallPath, uninstallScript);

                prgBar.Value = 100;
                lblStatus.Text = "✅ اكتمل التثبيت بنجاح!";

                DialogResult dr = MessageBox.Show("تم تثبيت برنامج Easy Download بنجاح على جهازك!\nهل تود تشغيل البرنامج الآن؟",
                    "Easy Download", MessageBoxButtons.YesNo, MessageBoxIcon.Information);

                if (dr == DialogResult.Yes)
                {
                    // The program starts with the install folder as its working directory, the
                    // same one the shortcuts use.
                    Process.Start(new ProcessStartInfo
                    {
                        FileName = exePath,
                        WorkingDirectory = targetDir
                    });
                }
                // The form closes on success whether or not the user chose to launch, which ends
                // Application.Run and the setup process.
                this.Close();
            }
            catch (Exception ex)
            {
                // Any failure in creating the folder, copying, making the Start Menu folder or
                // writing the script ends up here. Files already copied stay in place and the
                // progress bar keeps its last value.
                MessageBox.Show("حدث خطأ أثناء التثبيت:\n" + ex.Message, "خطأ", MessageBoxButtons.OK, MessageBoxIcon.Error);
                btnInstall.Enabled = true;
                btnBrowse.Enabled = true;
                txtPath.Enabled = true;
            }
        }

        /// <summary>
        /// Builds a .lnk through the WScript.Shell COM object, which is found by ProgID and called
        /// through dynamic so no interop assembly is needed. shell.CreateShortcut opens or creates
        /// the link in memory and Save writes it to disk. The icon is set only if the file exists,
        /// with ",0" picking the first icon in it. Every exception is swallowed, including one
        /// thrown when the ProgID cannot be resolved.
        /// </summary>
        private void CreateShortcut(string shortcutPath, string targetExe, string workDir, string iconPath)
        {
            try
            {
                Type t = Type.GetTypeFromProgID("WScript.Shell");
                dynamic shell = Activator.CreateInstance(t);
                var link = shell.CreateShortcut(shortcutPath);
                link.TargetPath = targetExe;
                link.WorkingDirectory = workDir;
                if (File.Exists(iconPath))
                {
                    link.IconLocation = iconPath + ",0";
                }
                link.Description = "Easy Download - برنامج التحميل الشامل";
                link.Save();
            }
            catch
            {
            }
        }

        /// <summary>
        /// WinForms dialogs such as FolderBrowserDialog and the COM shell object need the UI thread
        /// to be a single-threaded apartment.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // Application.Run blocks until the SetupForm closes, either through this.Close after a
            // successful install or by the user.
            Application.Run(new SetupForm());
        }
    }
}
