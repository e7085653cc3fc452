/*
 * Abstract base for a PDU, holding common descriptive properties such as name, IDs, and visibility
 * and selection flags. Derived classes implement the abstract Setup to fill these from a
 * configuration item.
 */
using IXVEVO.CommonTools.CSI;
using IXVEVO.InstallConfig.CSI;
using System;
using System.Collections.Generic;

namespace IXVEVO.PDUObjects.CSI
{
    public abstract class PDU
    {
        #region these methods are meant to be overridden by derived classes

        /// <summary>
        /// Names of PDUs that must already be in the engine's InstalledPDUs before this one is
        /// installed.
        /// </summary>
        public abstract List<string> DependentUponPDU { get; set; }

        /// <summary>
        /// Called by PDUProvider right after the object is resolved and before it is added to the
        /// engine's list.
        /// </summary>
        public abstract void Setup(PDUEngine pduEngine, PDUItem pduItem);

        #endregion

        #region properties
        public string PDUName { get; set; }
        public Guid PDUID { get; set; }
        public Guid PDUTypeID { get; set; }
        public string LocalizedName { get; set; }
        public string LocalizationKey { get; set; }
        public FeatureType TypeOfFeature { get; set; }
        public bool IsCustomerVisibleAtInstall { get; set; }
        public bool IsCustomerVisiblePostInstall { get; set; }
        public bool IsCritical { get; set; }
        public bool IsSelected { get; set; }
        public bool IsIndividuallySelectable { get; set; }
        public bool IsInternetComponent { get; set; }
        public string PDUDataPath { get; set; }
        public string DateCode { get; set; }
        public string PDUVersion { get; set; }
        public bool IsToolbar { get; set; }
        #endregion
    }
}
