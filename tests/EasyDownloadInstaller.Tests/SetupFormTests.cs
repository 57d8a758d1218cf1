/*
 * Drives the installer's SetupForm end to end under xUnit. The constructor stages a fake release
 * folder beside the test binaries and a unique temporary work folder. Install opens the form,
 * fills the path, unticks every check box and clicks Install, while a timer closes each other open
 * form with No and records its caption. The facts then check the copied files, the Uninstall.bat
 * text, the progress bar and control states, the captions and whether the form closed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace EasyDownloadInstaller.Tests
{
    /// <summary>
    /// Drives SetupForm as a user does: types the folder, unticks both shortcut boxes and clicks
    /// Install, answering each message box with No and noting its caption.
    /// </summary>
    public class SetupFormTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each fact, so every fact gets its own folder, which
        /// Dispose deletes.
        /// </summary>
        private readonly string workDir = Path.Combine(Path.GetTempPath(), "EasyDownloadTests_" + Guid.NewGuid().ToString("N"));
        private readonly List<string> captions = new List<string>();
        private SetupForm form;
        private bool closed;

        public SetupFormTests()
        {
            string releaseDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "EasyDownload_Release");
            Directory.CreateDirectory(releaseDir);
            // Only two files are staged, so the first fact can check the exact contents copied and
            // that yt-dlp.exe is absent.
            File.WriteAllText(Path.Combine(releaseDir, "EasyDownload.exe"), "program");
            File.WriteAllText(Path.Combine(releaseDir, "ads_config.json"), "{\"show_ad\":false}");
            Directory.CreateDirectory(workDir);
        }

        public void Dispose()
        {
            if (form != null && !form.IsDisposed) form.Dispose();
            Directory.Delete(workDir, true);
        }

        /// <summary>
        /// Recursive flattening, so controls nested in panels are found too.
        /// </summary>
        private static IEnumerable<Control> All(Control parent)
        {
            return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));
        }

        /// <summary>
        /// Single fails the test if the form has no Install button or more than one.
        /// </summary>
        private Button InstallButton { get { return All(form).OfType<Button>().Single(b => b.Text.Contains("Install")); } }
        private TextBox PathBox { get { return All(form).OfType<TextBox>().Single(); } }

        private void Install(string path)
        {
            form = new SetupForm();
            form.FormClosed += (s, e) => closed = true;
            form.Show();
            PathBox.Text = path;
            foreach (CheckBox box in All(form).OfType<CheckBox>()) box.Checked = false;

            // PerformClick runs the install synchronously on this thread, so this timer, which
            // ticks while a modal box runs its message loop, answers and records each box the
            // click opens.
            Timer answer = new Timer { Interval = 100 };
            answer.Tick += (s, e) =>
            {
                foreach (Form shown in Application.OpenForms.Cast<Form>().Where(f => f != form).ToList())
                {
                    captions.Add(shown.Text);
                    shown.DialogResult = DialogResult.No;
                    shown.Close();
                }
            };
            answer.Start();
            InstallButton.PerformClick();
            answer.Stop();
        }

        [Fact]
        public void InstallCopiesBundledFilesWritesUninstallerAndCloses()
        {
            string target = Path.Combine(workDir, "Easy Download");
            Install(target);

            Assert.Equal("program", File.ReadAllText(Path.Combine(target, "EasyDownload.exe")));
            Assert.True(File.Exists(Path.Combine(target, "ads_config.json")));
            Assert.False(File.Exists(Path.Combine(target, "yt-dlp.exe")));
            Assert.Contains("rmdir \"" + target + "\"", File.ReadAllText(Path.Combine(target, "Uninstall.bat")));
            Assert.Equal(new[] { "Easy Download" }, captions);
            Assert.True(closed);
        }

        [Fact]
        public void UninstallerInExistingNonAsciiFolderRemovesOnlyInstalledFiles()
        {
            string target = Path.Combine(workDir, "مستخدم", "Easy Download");
            Directory.CreateDirectory(target);
            File.WriteAllText(Path.Combine(target, "notes.txt"), "mine");
            Install(target);

            string script = File.ReadAllText(Path.Combine(target, "Uninstall.bat"));
            // The script starts by switching the console code page to UTF-8 with chcp 65001 so the
            // non-ASCII path in its commands is read correctly.
            Assert.StartsWith("@echo off\r\nchcp 65001 >nul\r\n", script);
            Assert.Contains("del /F /Q \"" + Path.Combine(target, "EasyDownload.exe") + "\"", script);
            // A recursive removal of the existing folder would also delete the user's notes.txt,
            // which the next line checks is still there.
            Assert.DoesNotContain("/S /Q \"" + target, script);
            Assert.Equal("mine", File.ReadAllText(Path.Combine(target, "notes.txt")));
        }

        [Fact]
        public void BlankPathStartsNothing()
        {
            // A path of only spaces must leave progress at zero, the controls enabled, no dialog
            // shown and the form open.
            Install("   ");

            Assert.Equal(0, All(form).OfType<ProgressBar>().Single().Value);
            Assert.True(InstallButton.Enabled);
            Assert.True(PathBox.Enabled);
            Assert.Empty(captions);
            Assert.False(closed);
        }

        [Fact]
        public void FailedInstallShowsErrorAndEnablesControlsAgain()
        {
            string taken = Path.Combine(workDir, "taken");
            File.WriteAllText(taken, "");
            // A file already occupies the target path, so the install fails. The test then expects
            // exactly one Arabic error caption and the controls enabled again.
            Install(taken);

            Assert.Equal(new[] { "خطأ" }, captions);
            Assert.True(InstallButton.Enabled);
            Assert.True(PathBox.Enabled);
            Assert.False(closed);
        }
    }
}
