/*
 * Backs a page that only lets the user go on or cancel: Next and Cancel are enabled, Back and Help
 * disabled, and IsValid always returns true, so Next is never blocked.
 */
using IXVEVO.CommonTools.CSI;
using IXVEVO.CommonTypes.CSI;

namespace IXVEVO.UserInterface.CSI.ViewModel
{
    public class DeviceNotWirelessPageViewModel : CSIPageViewModelBase
    {
        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public DeviceNotWirelessPageViewModel()
        {
            HasNextEnabled = true;
            HasBackEnabled = false;
            HasHelpEnabled = false;
            HasCancelEnabled = true;
            InstallPhase = InstallPhaseType.Install;
            m_pageName = "DeviceNotWirelessPage";
        }


        #endregion
        internal override bool IsValid()
        {
            return true;
        }
    }
}
