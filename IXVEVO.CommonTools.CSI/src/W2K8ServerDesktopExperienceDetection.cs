/*
 * Answers two questions about the host: whether the injected ISystemInfo reports Windows Server
 * 2008 or Server 2008 R2, and whether the WMI Win32_ServerFeature class lists a feature whose ID
 * is 35. The second check connects to the local root\cimv2 namespace on every call, logs each
 * feature it inspects, and logs the time at entry and exit.
 */
using System;
using System.Management;
using System.Text;


namespace IXVEVO.CommonTools.CSI
{
   public class W2K8ServerDesktopExperienceDetection : IW2K8ServerDesktopExperienceDetection
   {
      #region Constructor
      /// <summary>
      /// Constructor.
      /// </summary>
      /// <param name="logger"></param>
      /// <param name="sysInfo"></param>
      public W2K8ServerDesktopExperienceDetection(ILogger logger, ISystemInfo sysInfo)
      {
         m_logger = logger;
         m_sysInfo = sysInfo;
      }
      #endregion


      #region Public Methods
      public bool IsServer2k8OrGreater()
      {
         WindowsVersion winVersion = m_sysInfo.Version;
         // True only for those two version values; any other version, newer ones included, gives
         // false.
         return ((winVersion == WindowsVersion.WindowsServer2008) || (winVersion == WindowsVersion.WindowsServer2008R2));
      }
      #endregion


      #region Private Methods
      public bool IsDesktopExperienceInstalled()
      {
         // Time is logged at entry and again at exit, so the log shows how long the WMI query
         // took.
         m_logger.LogInfo(DateTime.Now.ToShortTimeString(), LogCat.InstallTools);

         bool bFoundDesktopExperience = false;
         try
         {
            ConnectionOptions connectionOptions = new ConnectionOptions();
            ManagementScope managementScope = new ManagementScope(@"\\localhost\root\cimv2", connectionOptions);
            ManagementPath path = new ManagementPath("Win32_ServerFeature");
            ObjectGetOptions getOptions = new ObjectGetOptions();
            ManagementClass serverFeatures = new ManagementClass(managementScope, path, getOptions);
            // Any failure in connecting, enumerating or reading a feature ends in the catch below,
            // and the method then returns false.
            ManagementObjectCollection mocInstances = serverFeatures.GetInstances();
               
            StringBuilder sb = new StringBuilder();
            foreach (ManagementObject serverFeature in mocInstances)
            {
               m_logger.LogInfo("...Checking " + serverFeature["Name"], LogCat.InstallTools);
               // The ID is unboxed as uint, and the loop stops at the first instance equal to 35.
               if ((uint)serverFeature["ID"] == (uint)35)
               {
                  bFoundDesktopExperience = true;
                  break;
               }
            }
         }
         catch (Exception ex)
         {
            m_logger.LogError(ex.Message, LogCat.InstallTools);
            m_logger.LogError(ex, LogCat.InstallTools);
         }

         if (bFoundDesktopExperience)
         {
            m_logger.LogInfo("Desktop Experience is installed.", LogCat.InstallTools);
         }
         else
         {
            m_logger.LogInfo("Desktop Experience is NOT installed.", LogCat.InstallTools);
         }
         m_logger.LogInfo(DateTime.Now.ToShortTimeString(), LogCat.InstallTools);

         return bFoundDesktopExperience;
      }
      #endregion


      #region Private Data
      private ISystemInfo m_sysInfo;
      private ILogger m_logger;
      #endregion
   }
}
