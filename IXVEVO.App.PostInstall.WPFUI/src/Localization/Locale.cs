namespace IXVEVO.App.PostInstall.WPFUI.Localization
{
    /// <summary>
    /// Holds a locale name and its RTL flag; neither value is validated.
    /// </summary>
    public class Locale
    {
        /// <summary>(Complete) Locale/Language name, like en-EN or de</summary>
        public string Name { get; set; }
        
        public bool RTL { get; set; }
    }
}
