// Stand-in for the vendor's LEDM object manager and LEDM tree objects (Com.HP.HPXML.DD.LEDMObjects):
// plain XmlSerializer classes with the members the code uses. Tree names are the class names.
using System;
using System.Collections.Generic;
using System.Linq;
using Com.HP.HPXML.DD.LEDMObjects.IOMgmt;

namespace Com.HP.HPXML.DD.LEDMObjects
{
    public class LedmXmlObjectManager : XmlObjectManager
    {
        private static readonly Dictionary<string, Type> Trees = new[]
        {
            typeof(hpLedmIoConfigDyn), typeof(Adapter), typeof(WifiNetworks), typeof(VsaCodes),
        }.ToDictionary(t => t.Name);

        protected override Type TreeType(string treeName)
        {
            Type type;
            return treeName != null && Trees.TryGetValue(treeName, out type) ? type : null;
        }

        internal T GetTree<T>() where T : class
        {
            return (T)GetTreeObject(typeof(T).Name);
        }
    }

    public class hpLedmIoConfigDyn
    {
        public bool Ipv4Enabled { get; set; }
        public string Ipv4Address { get; set; }
        public bool Ipv6Enabled { get; set; }
        public string Ipv6PreferredIpAddress { get; set; }
        public string CurrentHostname { get; set; }
    }
}
