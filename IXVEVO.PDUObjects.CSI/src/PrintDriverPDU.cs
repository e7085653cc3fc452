/*
 * Carries a print-driver install unit's scan and print model names and its INF file names, which
 * Setup copies from the item's configuration elements after the base class's own Setup has run;
 * the properties are plain get/set accessors over the fields.
 */
using System.Collections.Generic;

using IXVEVO.CommonTools.CSI;
using IXVEVO.InstallConfig.CSI;
using IXVEVO.PDUTools.CSI;

namespace IXVEVO.PDUObjects.CSI
{
    public class PrintDriverPDU : InstallablePDU
    {
        #region Data Members
        private string m_scanDriverModelName;
        private string m_printDriverModelName;
        private string m_initialInstallDriverInfFileName;
        private List<string> m_preloadDriverInfFileNames;
        /// <summary>
        /// Same List&lt;string&gt; shape that IDifxHandler.DriverPackageUninstall takes.
        /// </summary>
        private List<string> m_uninstallDriverInfFileNames;
        #endregion

        #region Public Properties
        public string ScanDriverModelName
        {
            get { return m_scanDriverModelName; }
            set { m_scanDriverModelName = value; }
        }

        public string PrintDriverModelName
        {
            get { return m_printDriverModelName; }
            set { m_printDriverModelName = value; }
        }

        public string InstallDriverInfFileName
        {
            get { return m_initialInstallDriverInfFileName; }
            set { m_initialInstallDriverInfFileName = value; }
        }

        public List<string> PreloadDriverInfFileNames
        {
            get { return m_preloadDriverInfFileNames; }
            set { m_preloadDriverInfFileNames = value; }
        }

        public List<string> UninstallDriverInfFileNames
        {
            get { return m_uninstallDriverInfFileNames; }
            set { m_uninstallDriverInfFileNames = value; }
        }
        #endregion

        #region Public methods

        #region Initialize methods
        public override void Setup(PDUEngine pduEngine, PDUItem pduItem)
        {
            base.Setup(pduEngine, pduItem);

            // A direct cast, so elements of any other type throw InvalidCastException here; only a
            // null value is tolerated by the check below.
            IXVEVO.InstallConfig.CSI.InstallablePDUElements pDUElements = (IXVEVO.InstallConfig.CSI.InstallablePDUElements)pduItem.PDUElements;
            // When the elements are null, every property keeps whatever value it held before
            // Setup.
            if (pDUElements != null)
            {
                // Model names are only overwritten by non-null config values, so a name set
                // earlier survives a missing entry.
                if (null != pDUElements.ScanDriverModelName)
                {
                    ScanDriverModelName = pDUElements.ScanDriverModelName;
                }
                if (null != pDUElements.PrintDriverModelName)
                {
                    PrintDriverModelName = pDUElements.PrintDriverModelName;
                }

                // INF names are copied even when null, clearing earlier values; the two lists are
                // the same references the elements object holds, so changes through either are
                // seen by both.
                InstallDriverInfFileName = pDUElements.InstallDriverInfFileName;
                PreloadDriverInfFileNames = pDUElements.PreloadDriverInfFileNames;
                UninstallDriverInfFileNames = pDUElements.UninstallDriverInfFileNames;
            }
        }// Setup
        #endregion

        #endregion

    }// PrintDriverPDU
}
