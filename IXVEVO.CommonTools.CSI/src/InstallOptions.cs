/*
 * Wraps an IInstallerParams source as IInstallOptions. Initialize initializes that source, then
 * caches its usage text and option dictionary, and later lookups read that cache. Initialize must
 * run before CheckOption or GetOption, because both index the cached dictionary.
 */
using System;
using System.Collections.Generic;

namespace IXVEVO.CommonTools.CSI
{
    public sealed class InstallOptions : IInstallOptions
    {
        #region Private Member Variables

        private readonly IInstallerParams m_installerParams;
        private readonly ILogger m_logger;
        private string m_usage = "";
        private Dictionary<string, string> m_paramsDictionary;
        
        #endregion

        #region Constructor

        public InstallOptions(ILogger logger, IInstallerParams installerParams)
        {
            m_logger = logger;
            m_installerParams = installerParams;
        }

        #endregion
        
        #region IInstallOptions Implementation Members
        
        public void Initialize()
        {
            m_logger.LogInfo("Entering InstallOptions Initialize", LogCat.InstallerParams);
            m_installerParams.Initialize();
            m_usage = m_installerParams.GetUsage;
            // Until this runs the dictionary is null, so CheckOption and GetOption would throw.
            m_paramsDictionary = m_installerParams.GetInstallOptions();
        }
        /// <summary>
        /// Reports the source's state, not whether this object's own cache was filled.
        /// </summary>
        public bool IsInitialized { get { return m_installerParams.IsInitialized; } }
        public string GetUsage { get { return m_usage; } }

        public bool CheckOption(string option)
        {
            if (m_paramsDictionary.ContainsKey(option))
            {
                // Case-insensitive match: a stored "TRUE" gives true, while "yes" or "1" give
                // false.
                return 0 == String.Compare(m_paramsDictionary[option], "true", true);                
            }
            return false;
        }
        
        public string GetOption(string option)
        {
            if (m_paramsDictionary.ContainsKey(option))
            {
                return m_paramsDictionary[option];
            }
            // Missing keys yield String.Empty rather than null.
            return String.Empty;
        }

        #endregion
    }
}
