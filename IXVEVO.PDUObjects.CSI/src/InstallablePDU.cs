/*
 * Holds an installable PDU's metadata and its per-phase action lists. Setup fills them from a
 * configuration PDUItem, and the provider calls Setup after resolving the object.
 */
using IXVEVO.CommonTools.CSI;
using IXVEVO.InstallConfig.CSI;
using System.Collections.Generic;

namespace IXVEVO.PDUObjects.CSI
{
    public class InstallablePDU : PDU
    {
        public List<PDUEngineActionItem> SystemChecksActions { get; set; }

        public List<PDUEngineActionItem> PrepareToInstallActions { get; set; }

        public List<PDUEngineActionItem> InstallActions { get; set; }

        public List<PDUEngineActionItem> PostInstallActions { get; set; }

        /// <summary>
        /// Setup never assigns this list; InstallPDUEngine.AddUninstallActionsForCleanup fills it
        /// from UninstallActions when it is null or empty.
        /// </summary>
        public List<PDUEngineActionItem> CleanupActions { get; set; }

        public List<PDUEngineActionItem> UninstallActions { get; set; }

        public override List<string> DependentUponPDU { get; set; }

        #region these methods are meant to be overridden by derived classes

        /// <summary>
        /// Copies the item's descriptive fields, then builds each action list through
        /// pduEngine.GetActions. GetActions yields null for a null or empty source list, so any
        /// action list may be null afterwards. PDUVersion and TypeOfFeature are not set here.
        /// </summary>
        public override void Setup(PDUEngine pduEngine, PDUItem pduItem)
        {
            PDUName = pduItem.Name;
            LocalizedName = pduItem.NameLoc;
            LocalizationKey = pduItem.LocalizationKey;
            PDUTypeID = pduItem.PDUTypeID;
            PDUID = pduItem.PDUID;
            PDUDataPath = pduItem.PDUDataPath;
            DateCode = pduItem.DateCode;
            IsCustomerVisibleAtInstall = pduItem.IsCustomerVisibleAtInstall;
            IsCustomerVisiblePostInstall = pduItem.IsCustomerVisiblePostInstall;
            IsCritical = pduItem.IsCritical;
            IsSelected = pduItem.IsSelected;
            IsIndividuallySelectable = pduItem.IsIndividuallySelectable;
            IsInternetComponent = pduItem.IsInternetComponent;
            IsToolbar = pduItem.IsToolbar;
            DependentUponPDU = pduItem.DependentUponPDU;

            // An explicit cast: a PDUElements object of another type throws InvalidCastException,
            // while null passes and leaves the action lists untouched.
            InstallablePDUElements elements = (InstallablePDUElements)pduItem.PDUElements;
            if (null != elements)
            {
                SystemChecksActions = pduEngine.GetActions(elements.SystemChecksActions);
                PrepareToInstallActions = pduEngine.GetActions(elements.PrepareToInstallActions);
                InstallActions = pduEngine.GetActions(elements.InstallActions);
                UninstallActions = pduEngine.GetActions(elements.UninstallActions);
                PostInstallActions = pduEngine.GetActions(elements.PostInstallActions);
            }
        }

        #endregion
    }
}
