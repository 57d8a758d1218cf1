/*
 * Shows a password prompt and records whether the expected password was entered. Pressing Enter in
 * the box and clicking Submit both run ValidatePassword. It compares the typed text with a fixed
 * string and either sets IsAuthenticated and closes, or shows an error and reselects the text for
 * another try. Cancel, or closing the window any other way, leaves IsAuthenticated false. Palette
 * and right-to-left handling follow the same dark/light and Arabic rules as the ad editor.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;

namespace EasyDownload
{
    public class PasswordDialog : Window
    {
        /// <summary>
        /// Only ValidatePassword sets this to true, and only on an exact match; it stays false
        /// otherwise.
        /// </summary>
        public bool IsAuthenticated { get; private set; } = false;
        private PasswordBox pwdBox;
        private TextBlock errText;

        public PasswordDialog(bool isDark, string lang)
        {
            Title = (lang == "ar") ? "🔐 التحقق من كلمة المرور" : "🔐 Password Verification";
            Width = 360; Height = 220;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            FontFamily = new FontFamily("Segoe UI, Tahoma, Arial");
            FlowDirection = (lang == "ar") ? FlowDirection.RightToLeft : FlowDirection.LeftToRight;
            ResizeMode = ResizeMode.NoResize;

            Color bg = isDark ? Color.FromRgb(15, 20, 30) : Color.FromRgb(248, 250, 252);
            Color fg = isDark ? Color.FromRgb(255, 255, 255) : Color.FromRgb(15, 23, 42);
            Color cardBg = isDark ? Color.FromRgb(22, 28, 42) : Color.FromRgb(255, 255, 255);
            Color border = isDark ? Color.FromRgb(75, 60, 28) : Color.FromRgb(203, 213, 225);

            Background = new SolidColorBrush(bg);

            StackPanel p = new StackPanel { Margin = new Thickness(16) };
            Content = p;

            // Header Title
            TextBlock headerText = new TextBlock
            {
                Text = (lang == "ar") ? "أدخل كلمة المرور لتعديل الإعلان:" : "Enter password to edit advertisement:",
                FontSize = 13, FontWeight = FontWeights.SemiBold, Foreground = new SolidColorBrush(fg),
                Margin = new Thickness(0, 0, 0, 10)
            };
            p.Children.Add(headerText);

            pwdBox = new PasswordBox
            {
                Height = 36, FontSize = 14,
                Background = new SolidColorBrush(cardBg), Foreground = new SolidColorBrush(fg),
                BorderBrush = new SolidColorBrush(border),
                VerticalContentAlignment = VerticalAlignment.Center, Padding = new Thickness(8, 0, 8, 0),
                Margin = new Thickness(0, 0, 0, 6)
            };
            // Enter submits the same way as the button, so no separate default button is needed.
            pwdBox.KeyDown += (s, e) =>
            {
                if (e.Key == Key.Return) ValidatePassword();
            };
            p.Children.Add(pwdBox);

            // Error warning section
            errText = new TextBlock
            {
                Text = "",
                FontSize = 11.5, FontWeight = FontWeights.Bold,
                Foreground = new SolidColorBrush(Color.FromRgb(239, 68, 68)),
                Margin = new Thickness(0, 0, 0, 10)
            };
            p.Children.Add(errText);

            // Buttons Row
            Grid btnGrid = new Grid();
            // Ratio 1.2 to 1 gives Submit about 55% of the row (1.2 / 2.2).
            btnGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1.2, GridUnitType.Star) });
            btnGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            Button okBtn = new Button
            {
                Height = 36, Content = (lang == "ar") ? "🔓 تأكيد الدخول" : "🔓 Submit",
                FontWeight = FontWeights.Bold,
                Background = new SolidColorBrush(isDark ? Color.FromRgb(217, 119, 6) : Color.FromRgb(37, 99, 235)),
                Foreground = Brushes.White, Cursor = Cursors.Hand, Margin = new Thickness(0, 0, 4, 0)
            };
            okBtn.Click += (s, e) => ValidatePassword();
            Grid.SetColumn(okBtn, 0); btnGrid.Children.Add(okBtn);

            Button cancelBtn = new Button
            {
                Height = 36, Content = (lang == "ar") ? "إلغاء" : "Cancel",
                Cursor = Cursors.Hand, Margin = new Thickness(4, 0, 0, 0)
            };
            cancelBtn.Click += (s, e) => Close();
            Grid.SetColumn(cancelBtn, 1); btnGrid.Children.Add(cancelBtn);

            p.Children.Add(btnGrid);

            // Focus is set on Loaded because the box cannot take keyboard focus before the window
            // is shown.
            Loaded += (s, e) => pwdBox.Focus();
        }

        private void ValidatePassword()
        {
            // The comparison is exact and case-sensitive, with no trimming, so a trailing space
            // fails the match.
            if (pwdBox.Password == "CHANGE_ME_PASSWORD")
            {
                IsAuthenticated = true;
                Close();
            }
            else
            {
                // lang is not stored, so the language is inferred from FlowDirection. Only Arabic
                // (right-to-left) gets the Arabic message; every other language, including "fr"
                // and "de", gets English.
                errText.Text = (FlowDirection == FlowDirection.RightToLeft) ? "❌ كلمة المرور غير صحيحة، حاول مجدداً!" : "❌ Incorrect password, please try again!";
                // Selecting the wrong entry lets the next keystrokes replace it rather than append
                // to it.
                pwdBox.SelectAll();
                pwdBox.Focus();
            }
        }
    }
}
