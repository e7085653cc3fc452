/*
 * Builds an engine's PDU list from the installer configuration. Each non-null PDUItem whose
 * PDUTypeID equals the engine's is resolved from the DI container by its class name, set up
 * against the engine and added to the list. The returned status tells the engine whether nothing
 * matched, all matches loaded, or loading failed.
 */
using IXVEVO.CommonTools.CSI;
using IXVEVO.InstallConfig.CSI;
using System;
using System.Collections.Generic;

namespace IXVEVO.PDUObjects.CSI
{
    public class PDUProvider : IPDUProvider
    {
        private IXVEVO.CommonTools.CSI.ILogger m_logger;
        private IDIContainer m_diContainer;
        private IInstallerConfig m_installerConfig;

        public PDUProvider(IXVEVO.CommonTools.CSI.ILogger logger, IDIContainer container, IInstallerConfig installerConfig)
        {
            m_logger = logger;
            m_diContainer = container;
            m_installerConfig = installerConfig;
        }

        public ReturnStatusType ResolveAll(PDUEngine pduEngine, ref List<PDU> pduList)
        {
            // Stays GenericInformational unless at least one item matches, so no match gives an
            // empty list with that status.
            ReturnStatusType ret = ReturnStatusType.GenericInformational;
            // The caller's list is replaced up front, before any check, so a null configuration
            // still leaves an empty list.
            pduList = new List<PDU>();

            if (null != m_installerConfig)
            {
                if (null != m_installerConfig.PDUItems)
                {
                    foreach (PDUItem item in m_installerConfig.PDUItems)
                    {
                        if (null != item)
                        {
                            try
                            {
                                if (item.PDUTypeID.Equals(pduEngine.PDUTypeID))
                                {
                                    //Create then add to pduObject
                                    InstallablePDU pduObject = m_diContainer.Resolve<InstallablePDU>(item.ClassName);
                                    pduObject.Setup(pduEngine, item);
                                    pduList.Add(pduObject);
                                    ret = ReturnStatusType.Successful;
                                }
                            }
                            catch (Exception e)
                            {
                                m_logger.LogError("Error on Loading PDU assembly: " + item.PDUTypeID, LogCat.PDUENGINE);
                                m_logger.LogError("   Make sure the assembly " + item.AssemblyName + " is in the bin directory.", LogCat.PDUENGINE);
                                m_logger.LogError("   Exception caught while initializing of the PDU: " + item.ClassName, LogCat.PDUENGINE);
                                m_logger.LogError(e, LogCat.PDUENGINE);
                                // Stops at the first failure; PDUs added before it remain in
                                // pduList.
                                return ReturnStatusType.Error;
                            }
                        }
                    }
                }
                else
                {
                    // A configuration without PDUItems throws rather than returning a status,
                    // unlike a null configuration, which returns GenericInformational.
                    throw new ApplicationException("null pduItem.");
                }
            }
            return ret;
        }
    }
}
