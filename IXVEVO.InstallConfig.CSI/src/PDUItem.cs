using System;
using System.Collections.Generic;

namespace IXVEVO.InstallConfig.CSI
{
    /// <summary>
    /// One PDU of the installer config, as PDUProvider turns it into an installable PDU.
    /// PDUElements holds the InstallablePDUElements of the item.
    /// </summary>
    public class PDUItem
    {
        public string Name { get; set; }
        public string NameLoc { get; set; }
        public string LocalizationKey { get; set; }
        public string AssemblyName { get; set; }
        public string ClassName { get; set; }
        public string Version { get; set; }
        public string DateCode { get; set; }
        public Guid PDUID { get; set; }
        public Guid PDUTypeID { get; set; }
        public bool IsCustomerVisibleAtInstall { get; set; }
        public bool IsCustomerVisiblePostInstall { get; set; }
        public bool IsCritical { get; set; }
        public bool IsSelected { get; set; }
        public bool IsIndividuallySelectable { get; set; }
        public bool IsInternetComponent { get; set; }
        public string PDUDataPath { get; set; }
        public bool IsToolbar { get; set; }
        public object PDUElements { get; set; }
        public List<string> DependentUponPDU { get; set; }
    }
}
