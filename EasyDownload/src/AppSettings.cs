/*
 * Holds the user's interface choices. The constructor gives defaults: Arabic language, dark theme,
 * an empty download path and index 0 for quality and mode.
 */
using System.Web.Script.Serialization;

namespace EasyDownload
{
    public class AppSettings
    {
        public string Language { get; set; }
        public string Theme { get; set; }
        public string DownloadPath { get; set; }
        public int QualityIndex { get; set; }
        public int ModeIndex { get; set; }

        public AppSettings()
        {
            Language = "ar"; 
            Theme = "dark"; 
            // Starts as an empty string rather than null.
            DownloadPath = "";
            QualityIndex = 0; 
            ModeIndex = 0; 
        }
    }
}
