/*
 * Base for all PDU engines. It holds the logger, configuration and provider passed in by derived
 * constructors, and owns the engine's PDU list and the names of PDUs already installed.
 * ActivatePDUsForThisEngine hands the engine itself and its list field to the provider. The
 * provider replaces that list with the PDUs whose type ID matches this engine, and the status it
 * returns is folded into Successful or Error. Derived classes implement the per-phase install,
 * cleanup and uninstall operations and the flags that steer them.
 */
using System;
using System.Collections.Generic;
using IXVEVO.CommonTools.CSI;
using IXVEVO.InstallConfig.CSI;

namespace IXVEVO.PDUObjects.CSI
{
    public abstract class PDUEngine : IPDUEngine
    {
        protected IXVEVO.CommonTools.CSI.ILogger m_logger;
        protected IXVEVO.InstallConfig.CSI.IInstallerConfig m_installerConfig;
        private IPDUProvider m_pduProvider;

        private string m_engineName;
        /// <summary>
        /// Replaced wholesale by the provider during activation through a ref argument, not
        /// appended to.
        /// </summary>
        private List<PDU> m_pduList;
        /// <summary>
        /// Set only when the provider reports Successful; nothing here resets it to false.
        /// </summary>
        private bool m_isPDUListInitialized;
        private List<string> m_installedPDUs;

        #region these methods are meant to be overridden by derived classes

        public abstract int NumStepsPrepareToInstall { get; }

        public abstract int NumStepsInstall { get; }

        public abstract int NumStepsCleanup { get; }

        public abstract int NumStepsUninstall { get; }

        public abstract bool IsRebootNeeded { get; }

        public abstract bool IsReConnect { get; set; }

        public abstract bool IsWirelessReConfig { get; set; }

        public abstract bool IsHWFirst { get; set; }

        public abstract bool IsNetworkHWFirst { get; set; }

        public abstract bool IsNetworkHWFirstDeviceNotFound { get; set; }

        public abstract string PrintDriverModelName { get; }

        public abstract string PrinterFriendlyName { get; set; }

        public abstract ReturnStatusType PrepareToInstall();

        public abstract ReturnStatusType Install(Installer_NetworkPrinterPort printerPort, bool criticalInstall);

        public abstract ReturnStatusType PostInstall();

        public abstract ReturnStatusType Cleanup();

        public abstract ReturnStatusType Uninstall();

        public abstract ReturnStatusType EvaluateSystemChecks();
        public abstract ReturnStatusType UninstallUSBSOWPrinter(string printerName, string portName);

        public abstract ReturnStatusType UninstallPrintQueues(string printerName);

        #endregion

        protected PDUEngine(ILogger logger, IInstallerConfig installerConfig, IPDUProvider pduProvider)
        {
            m_logger = logger;
            m_installerConfig = installerConfig;
            m_pduProvider = pduProvider;
            // Starts empty rather than null, so DependenciesAreMet can scan it before any PDU is
            // recorded.
            m_installedPDUs = new List<string>();
        }

        #region properties

        public bool IsPDUListInitialized
        {
            get
            {
                return m_isPDUListInitialized;
            }            
        }

        public string PDUEngineName
        {
            get 
            { 
                return m_engineName; 
            }
            set 
            { 
                m_engineName = value; 
            }
        }


        public Guid PDUTypeID { get; set; }

        public string DateCode { get; set; }

        public List<PDU> PDUList
        {
            get 
            { 
                return m_pduList; 
            }
            set 
            { 
                m_pduList = value; 
            }
        }

        public bool IncludeToolbar { get; set; }

        public List<string> InstalledPDUs
        {
            get 
            { 
                return m_installedPDUs; 
            }
            set 
            { 
                m_installedPDUs = value; 
            }
        }

        #endregion

        public ReturnStatusType ActivatePDUsForThisEngine()
        {
            // The provider writes m_pduList directly, so even on Error the field holds whatever
            // PDUs were added before the failure.
            switch (m_pduProvider.ResolveAll(this, ref m_pduList))
            {
                // No PDU matched this engine's type ID. This is treated as success, but
                // IsPDUListInitialized stays false and the list is empty.
                case ReturnStatusType.GenericInformational:
                    m_logger.LogWarning("Warning: No PDUs found to match for PDU Engine: " + m_engineName + ".  Returning Success.", LogCat.PDUENGINE);
                    return ReturnStatusType.Successful;

                case ReturnStatusType.Successful:
                    m_logger.LogInfo("Success initializing: " + m_engineName, LogCat.PDUENGINE);
                    m_isPDUListInitialized = true;
                    return ReturnStatusType.Successful;

                // Error or any other status becomes Error; an exception thrown by the provider is
                // not caught here.
                default:
                    m_logger.LogError("Error initializing: " + m_engineName, LogCat.PDUENGINE);
                    return ReturnStatusType.Error;
            }
        } 

        /// <summary>
        /// Returns a new list holding the entries of actionList, or null when actionList is null or
        /// empty, so callers must expect null in both cases.
        /// </summary>
        public List<PDUEngineActionItem> GetActions(List<PDUEngineActionItem> actionList)
        {
            if (null != actionList)
            {
                if (actionList.Count > 0)
                {
                    List<PDUEngineActionItem> ac = new List<PDUEngineActionItem>();

                    foreach (PDUEngineActionItem a in actionList)
                    {
                        // The cast is to the element's own type, so each entry is added as is.
                        PDUEngineActionItem newA = (PDUEngineActionItem)a;
                        ac.Add(newA);
                    }
                    return ac;
                }
            }
            return null;
        }
    }
}
