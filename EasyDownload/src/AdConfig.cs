/*
 * Holds the content of a promotional panel: a show flag, one shared title, a link, and badge,
 * description and button text in four language variants chosen by suffix. The constructor fills
 * every property with built-in text, so a new instance is complete before any other data is
 * applied.
 */
namespace EasyDownload
{
    public class AdConfig
    {
        /// <summary>
        /// Defaults to true in the constructor, so the panel shows unless something later sets this
        /// to false.
        /// </summary>
        public bool show_ad { get; set; }
        
        public string badge_ar { get; set; }
        public string badge_en { get; set; }
        public string badge_fr { get; set; }
        public string badge_de { get; set; }
        
        /// <summary>
        /// Unlike badge, description and button, the title has no per-language variants and is
        /// shared by every language.
        /// </summary>
        public string title { get; set; }
        
        public string desc_ar { get; set; }
        public string desc_en { get; set; }
        public string desc_fr { get; set; }
        public string desc_de { get; set; }
        
        public string url { get; set; }
        
        public string button_ar { get; set; }
        public string button_en { get; set; }
        public string button_fr { get; set; }
        public string button_de { get; set; }

        public AdConfig()
        {
            show_ad = true;
            
            badge_ar = "🌟 الشريك التقني الرائد | Brightpath Tech";
            badge_en = "🌟 Leading Tech Partner | Brightpath Tech";
            badge_fr = "🌟 Partenaire Technologique Leader";
            badge_de = "🌟 Führender Technologiepartner";
            
            title = "برايت باث تك | Brightpath Tech";
            
            desc_ar = "تطوير تطبيقات الجوال الذكية (المدارس، العيادات، السيارات)، تصميم المواقع والبروشورات وCompany Profile، والحلول الرائدة: تطبيق Bright Trans و Bright Ship وموقع Bright School 360";
            desc_en = "Mobile App Development (Schools, Clinics, Vehicles), Web Design, Company Profile, and flagship solutions: Bright Trans, Bright Ship & Bright School 360";
            // The French and German descriptions list fewer items than the Arabic and English
            // ones.
            desc_fr = "Développement d'applications mobiles, Conception Web, et solutions phares: Bright Trans & Bright Ship";
            desc_de = "Entwicklung mobiler Apps, Webdesign und Flaggschiff-Lösungen: Bright Trans & Bright Ship";
            
            url = "https://brightpath.example/";
            
            button_ar = "زيارة الموقع ➜";
            button_en = "Visit Website ➜";
            button_fr = "Visiter le site ➜";
            button_de = "Website besuchen ➜";
        }
    }
}
