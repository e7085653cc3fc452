using System.Collections.Generic;
using System.Globalization;
using System.Resources;
using System.Threading;

namespace IXVEVO.App.PostInstall.WPFUI.Localization
{
    /// <summary>
    /// Keeps the UI's resource managers by name and the current UI locale. ChangeLocale sets the UI
    /// culture of the calling (UI) thread, which the managers read strings in, and raises
    /// LocaleChanged.
    /// </summary>
    public static class ResourceManagerService
    {
        private static readonly Dictionary<string, ResourceManager> s_managers = new Dictionary<string, ResourceManager>();

        public static event LocaleChangedEventHander LocaleChanged;

        public static Locale CurrentLocale { get; private set; } = ToLocale(CultureInfo.CurrentUICulture);

        /// <summary>
        /// Registers the manager under the name; with refresh, listeners are told the current locale
        /// again so that they re-read their strings.
        /// </summary>
        public static void RegisterManager(string managerName, ResourceManager manager, bool refresh)
        {
            s_managers[managerName] = manager;
            if (refresh)
            {
                OnLocaleChanged();
            }
        }

        public static void ChangeLocale(string ietf)
        {
            CultureInfo culture = CultureInfo.GetCultureInfo(ietf);
            Thread.CurrentThread.CurrentUICulture = culture;
            CurrentLocale = ToLocale(culture);
            OnLocaleChanged();
        }

        private static void OnLocaleChanged()
        {
            LocaleChanged?.Invoke(null, new LocaleChangedEventArgs(CurrentLocale));
        }

        private static Locale ToLocale(CultureInfo culture)
        {
            return new Locale { Name = culture.Name, RTL = culture.TextInfo.IsRightToLeft };
        }
    }
}
