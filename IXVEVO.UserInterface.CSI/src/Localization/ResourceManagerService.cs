using System.Collections.Generic;
using System.Globalization;
using System.Resources;
using System.Threading;

namespace IXVEVO.UserInterface.CSI.Localization
{
    /// <summary>
    /// Keeps the wizard's resource managers by name and the current UI locale. ChangeLocale sets the
    /// culture and UI culture of the calling (UI) thread, which the managers read strings in, and
    /// raises LocaleChanged.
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

        public static void ChangeLocale(string cultureName)
        {
            CultureInfo culture = CultureInfo.GetCultureInfo(cultureName);
            Thread.CurrentThread.CurrentCulture = culture;
            Thread.CurrentThread.CurrentUICulture = culture;
            CurrentLocale = ToLocale(culture);
            OnLocaleChanged();
        }

        /// <summary>
        /// The string of the key in the current UI culture, or null when the manager or key is unknown.
        /// </summary>
        public static string GetResourceString(string managerName, string key)
        {
            ResourceManager manager;
            return s_managers.TryGetValue(managerName, out manager) ? manager.GetString(key, Thread.CurrentThread.CurrentUICulture) : null;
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
