using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace IXVEVO.App.PostInstall.WPFUI.Localization
{
    /// <summary>
    /// The UI languages offered by the locale switcher: English, the language of the neutral
    /// resources, first, then every culture with a satellite resource assembly beside this one.
    /// </summary>
    public class LocaleMapping
    {
        public class MappingItem
        {
            public string Ietf { get; set; }
            public string Name { get; set; }
        }

        public LocaleMapping()
        {
            var items = new List<MappingItem> { new MappingItem { Ietf = "en-US", Name = "English" } };
            Assembly assembly = typeof(LocaleMapping).Assembly;
            string folder = Path.GetDirectoryName(assembly.Location);
            string satellite = assembly.GetName().Name + ".resources.dll";
            foreach (CultureInfo culture in CultureInfo.GetCultures(CultureTypes.AllCultures))
            {
                if (culture.Name.Length > 0 && culture.Name != "en-US" && File.Exists(Path.Combine(Path.Combine(folder, culture.Name), satellite)))
                {
                    items.Add(new MappingItem { Ietf = culture.Name, Name = culture.NativeName });
                }
            }
            Items = items;
        }

        public IEnumerable<MappingItem> Items { get; private set; }
    }
}
