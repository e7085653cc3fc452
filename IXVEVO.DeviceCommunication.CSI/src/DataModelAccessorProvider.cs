using System;
using IXVEVO.CommonTools.CSI;
using IXVEVO.InstallConfig.CSI;

namespace IXVEVO.DeviceCommunication.CSI
{
    /// <summary>
    /// Determines the data accessor using the InstallerConfig.xml file and the Dependency Injection Container constructed on
    /// startup.
    /// </summary>
    public class DataModelAccessorProvider : IDataModelAccessorProvider
    {
        protected ILogger m_logger;
        protected string m_className = string.Empty;
        private IDIContainer m_diContainer = null;
        private IInstallerConfig m_installerConfig;
        /// <summary>
        /// DataModelAccessorProvider
        /// </summary>
        /// <param name="logger"></param>
        /// <param name="diContainer"></param>
        /// <param name="installerConfig"></param>
        public DataModelAccessorProvider(ILogger logger, IDIContainer diContainer, IInstallerConfig installerConfig)
        {
            this.m_logger = logger;
            // Logging happens before the null-check-free assignments, so a null logger throws at
            // once.
            this.m_logger.LogInfo("Entry.", LogCat.DevCom);
            m_className = this.GetType().Name;
            this.m_diContainer = diContainer;
            this.m_installerConfig = installerConfig;
        }

        #region IDataModelAccessorProvider Members
        /// <summary>
        /// Determine correct wireless data accessor using the InstallerConfig.xml file and the Dependency Injection Container. Will throw an ApplicationException
        /// if unable to resolve data accessor.
        /// </summary>
        /// <returns>the correct data accessor</returns>
        public IWirelessDataModel ResolveWirelessDataAccessor()
        {
            IWirelessDataModel dataAccessor = null;
            try
            {
                m_logger.LogInfo("Entering ResolveWirelessDataAccessor.", LogCat.DevCom);
                // The class name in the installer configuration is the key the container resolves
                // by; an empty name is rejected before asking the container.
                if (!String.IsNullOrEmpty(this.m_installerConfig.CommunicationObjectInfo.ClassName))
                {
                    dataAccessor = this.m_diContainer.Resolve<IWirelessDataModel>(this.m_installerConfig.CommunicationObjectInfo.ClassName);
                    m_logger.LogInfo("Exiting ResolveWirelessDataAccessor.", LogCat.DevCom);
                }
                else
                {
                    // Thrown inside the try so it is logged and rethrown as the same
                    // ApplicationException as a failed resolve.
                    throw new Exception("Undefined CommunicationModel classname.");
                }

            }
            catch (Exception e)
            {
                // Only the message is logged; the original exception is not attached to the
                // ApplicationException, so callers see only the generic text.
                m_logger.LogError("Exception caught:  " + e.Message, LogCat.DevCom);
                m_logger.LogError("Obtaining data accessor from InstallerConfig.xml file.", LogCat.DevCom);
                // Every failure, whether a missing name, a null configuration or a container
                // error, reaches callers as ApplicationException.
                throw new ApplicationException("Unable to Resolve Data Accessor.");
            }
            return dataAccessor;
        }
       
         
        #endregion
    }
}
