/*
 * Enumerates the phases an installation can be in, from NotInstalling through Complete, Error,
 * Exit, Uninstall and ReLaunch.
 */
using IXVEVO.CommonTools.CSI;
using IXVEVO.DeviceComponent.CSI;
using IXVEVO.InstallManager.CSI;
using IXVEVO.UserInterface.CSI.Localization;
using CommonServiceLocator;
using System.Windows;

namespace IXVEVO.UserInterface.CSI.ViewModel
{ 
    public enum InstallPhaseType { NotInstalling, PrepareToInstall, ConnectTheDevice, Install, Complete, Error, Exit, Uninstall, ReLaunch };
}
