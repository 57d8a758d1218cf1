/*
 * Builds a fixed-size WPF form that edits an AdConfig object in place and saves it as JSON. The
 * constructor fills each text box from the config and stacks the controls top to bottom in one
 * StackPanel. The badge, description and button text come from the fields for the current
 * language. On Save, the click handler copies the trimmed box values back into that same config
 * object, serializes the whole object, runs the supplied callback and closes. Cancel closes
 * without changing the config. Colors come from a dark or light palette chosen by isDark.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace EasyDownload
{
    public class AdEditorWindow : Window
    {
        private TextBox txtTitle, txtBadge, txtDesc, txtUrl, txtBtn;
        private CheckBox chkShow;
        private AdConfig adConfig;
        /// <summary>
        /// Set to the caller's callback; the Save handler runs it once, just before closing.
        /// </summary>
        private Action onSaved;

        /// <summary>
        /// lang picks both the UI text and which per-language config fields are edited. Only "ar"
        /// gets Arabic labels and right-to-left layout; "fr" and "de" get English labels but still
        /// load and save their own fields.
        /// </summary>
        public AdEditorWindow(AdConfig config, bool isDark, string lang, Action callback)
        {
            adConfig = config;
            onSaved = callback;

            Title = (lang == "ar") ? "تعديل وإدارة الإعلان | Easy Download" : "Edit Advertisement | Easy Download";
            Width = 470; Height = 490;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            FontFamily = new FontFamily("Segoe UI, Tahoma, Arial");
            FlowDirection = (lang == "ar") ? FlowDirection.RightToLeft : FlowDirection.LeftToRight;
            ResizeMode = ResizeMode.NoResize;

            // The same four palette colors style the labels, boxes and borders through CreateLabel
            // and CreateTextBox.
            Color bg = isDark ? Color.FromRgb(15, 20, 30) : Color.FromRgb(248, 250, 252);
            Color fg = isDark ? Color.FromRgb(255, 255, 255) : Color.FromRgb(15, 23, 42);
            Color cardBg = isDark ? Color.FromRgb(22, 28, 42) : Color.FromRgb(255, 255, 255);
            Color border = isDark ? Color.FromRgb(75, 60, 28) : Color.FromRgb(203, 213, 225);

            Background = new SolidColorBrush(bg);

            StackPanel p = new StackPanel { Margin = new Thickness(16) };
            Content = p;

            // Header Title
            TextBlock header = new TextBlock
            {
                Text = (lang == "ar") ? "📢 إعدادات الإعلان المخصص" : "📢 Custom Ad Settings",
                FontSize = 16, FontWeight = FontWeights.Bold, Foreground = new SolidColorBrush(isDark ? Color.FromRgb(245, 197, 24) : Color.FromRgb(37, 99, 235)),
                Margin = new Thickness(0, 0, 0, 10)
            };
            p.Children.Add(header);

            // Title Input
            p.Children.Add(CreateLabel((lang == "ar") ? "اسم المنتج أو الشركة:" : "Title / Brand Name:", fg));
            // Title and URL are single fields shared by all languages, unlike badge, description
            // and button text.
            txtTitle = CreateTextBox(config.title, cardBg, fg, border); p.Children.Add(txtTitle);

            // Badge Input
            p.Children.Add(CreateLabel((lang == "ar") ? "شارة التمييز (Badge):" : "Badge Text:", fg));
            // Only the current language's fields are loaded ("en" for any other); the other
            // languages' values are left untouched by this window.
            txtBadge = CreateTextBox((lang == "ar") ? config.badge_ar : (lang == "fr") ? config.badge_fr : (lang == "de") ? config.badge_de : config.badge_en, cardBg, fg, border); p.Children.Add(txtBadge);

            // Description Input
            p.Children.Add(CreateLabel((lang == "ar") ? "الوصف التسويقي:" : "Description:", fg));
            txtDesc = CreateTextBox((lang == "ar") ? config.desc_ar : (lang == "fr") ? config.desc_fr : (lang == "de") ? config.desc_de : config.desc_en, cardBg, fg, border);
            // These settings are applied after CreateTextBox, so the 55-pixel height replaces its
            // fixed 28. AcceptsReturn lets Enter add line breaks; Trim on save then drops any
            // trailing ones.
            txtDesc.Height = 55; txtDesc.TextWrapping = TextWrapping.Wrap; txtDesc.AcceptsReturn = true; p.Children.Add(txtDesc);

            // Link URL Input
            p.Children.Add(CreateLabel((lang == "ar") ? "رابط الموقع أو المنتج (URL):" : "Website / Product URL:", fg));
            txtUrl = CreateTextBox(config.url, cardBg, fg, border); p.Children.Add(txtUrl);

            // Action Button Text
            p.Children.Add(CreateLabel((lang == "ar") ? "نص زر التفاعل:" : "Button Text:", fg));
            txtBtn = CreateTextBox((lang == "ar") ? config.button_ar : (lang == "fr") ? config.button_fr : (lang == "de") ? config.button_de : config.button_en, cardBg, fg, border); p.Children.Add(txtBtn);

            // Display Toggle Checkbox
            chkShow = new CheckBox
            {
                Content = (lang == "ar") ? "إظهار شريط الإعلان في واجهة البرنامج" : "Display Ad in Application",
                IsChecked = config.show_ad,
                Foreground = new SolidColorBrush(fg), FontWeight = FontWeights.SemiBold,
                Margin = new Thickness(0, 8, 0, 12)
            };
            p.Children.Add(chkShow);

            // Buttons panel
            Grid btnGrid = new Grid();
            // A star ratio of 1.3 to 1 gives Save about 57% of the row (1.3 / 2.3) and Cancel the
            // rest.
            btnGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1.3, GridUnitType.Star) });
            btnGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            Button saveBtn = new Button
            {
                Height = 36, Content = (lang == "ar") ? "💾 حفظ وتطبيق الإعلان" : "💾 Save & Apply",
                FontWeight = FontWeights.Bold,
                Background = new SolidColorBrush(isDark ? Color.FromRgb(217, 119, 6) : Color.FromRgb(37, 99, 235)),
                Foreground = Brushes.White, Cursor = Cursors.Hand, Margin = new Thickness(0, 0, 4, 0)
            };
            // The handler writes straight into the caller's config object, not a copy, so its
            // edits are visible to the caller even if the file write below fails.
            saveBtn.Click += (s, e) =>
            {
                // IsChecked is a nullable bool; comparing with true turns both unchecked and
                // indeterminate (null) into false.
                config.show_ad = chkShow.IsChecked == true;
                // Trim strips leading and trailing whitespace, so "  Sale  " is stored as "Sale"
                // and a box of only spaces is stored as an empty string.
                config.title = txtTitle.Text.Trim();
                // This branch mirrors the constructor's choice: any lang other than "ar", "fr" or
                // "de" saves into the English fields.
                if (lang == "ar")
                {
                    config.badge_ar = txtBadge.Text.Trim();
                    config.desc_ar = txtDesc.Text.Trim();
                    config.button_ar = txtBtn.Text.Trim();
                }
                else if (lang == "fr")
                {
                    config.badge_fr = txtBadge.Text.Trim();
                    config.desc_fr = txtDesc.Text.Trim();
                    config.button_fr = txtBtn.Text.Trim();
                }
                else if (lang == "de")
                {
                    config.badge_de = txtBadge.Text.Trim();
                    config.desc_de = txtDesc.Text.Trim();
                    config.button_de = txtBtn.Text.Trim();
                }
                else
                {
                    config.badge_en = txtBadge.Text.Trim();
                    config.desc_en = txtDesc.Text.Trim();
                    config.button_en = txtBtn.Text.Trim();
                }
                config.url = txtUrl.Text.Trim();

                try
                {
                    System.Web.Script.Serialization.JavaScriptSerializer jsonser = new System.Web.Script.Serialization.JavaScriptSerializer();
                    string json = jsonser.Serialize(config);
                    // The path is relative, so the file lands in the process's current working
                    // directory, not necessarily beside the executable; the whole config, every
                    // language included, is rewritten each time.
                    System.IO.File.WriteAllText("ads_config.json", json);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(((lang == "ar") ? "تعذر حفظ ملف الإعلان:\n" : "Could not save the ad file:\n") + ex.Message, "Easy Download", MessageBoxButton.OK, MessageBoxImage.Error);
                }

                // The callback runs after the write attempt whether or not it succeeded; a failed
                // write is reported first, and the edits then last only for this session.
                if (onSaved != null) onSaved();
                // Closing here after the callback means the callback runs while this window is
                // still open.
                Close();
            };
            Grid.SetColumn(saveBtn, 0); btnGrid.Children.Add(saveBtn);

            Button cancelBtn = new Button
            {
                Height = 36, Content = (lang == "ar") ? "إلغاء" : "Cancel",
                Cursor = Cursors.Hand, Margin = new Thickness(4, 0, 0, 0)
            };
            // Cancel only closes; nothing typed is copied into the config.
            cancelBtn.Click += (s, e) => Close();
            Grid.SetColumn(cancelBtn, 1); btnGrid.Children.Add(cancelBtn);

            p.Children.Add(btnGrid);
        }

        /// <summary>
        /// Builds one field caption with small semibold text in the palette's foreground color.
        /// </summary>
        private TextBlock CreateLabel(string t, Color fg)
        {
            return new TextBlock { Text = t, FontSize = 11.5, FontWeight = FontWeights.SemiBold, Foreground = new SolidColorBrush(fg), Margin = new Thickness(0, 4, 0, 2) };
        }

        /// <summary>
        /// Every input box starts single-line with this fixed height. The description box overrides
        /// these settings after creation.
        /// </summary>
        private TextBox CreateTextBox(string val, Color bg, Color fg, Color border)
        {
            return new TextBox { Height = 28, Text = val, FontSize = 12, Background = new SolidColorBrush(bg), Foreground = new SolidColorBrush(fg), BorderBrush = new SolidColorBrush(border), VerticalContentAlignment = VerticalAlignment.Center, Padding = new Thickness(4, 0, 4, 0), Margin = new Thickness(0, 0, 0, 5) };
        }
    }
}
