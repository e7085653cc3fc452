/*
 * Backs a page with Next, Back and Cancel enabled and Help disabled, whose IsValid always returns
 * true.
 */
using IXVEVO.CommonTools.CSI;

namespace IXVEVO.UserInterface.CSI.ViewModel
{
    public class DisconnectEthernetPageViewModel : CSIPageViewModelBase
    {
        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public DisconnectEthernetPageViewModel()
        {
            HasNextEnabled = true;
            HasBackEnabled = true;
            HasHelpEnabled = false;
            HasCancelEnabled = true;
            InstallPhase = InstallPhaseType.Install ;
            m_pageName = "DisconnectEthernetPage";
        }
		
        #endregion
        
        /// <summary>
        /// Sets PreviousPage to the connection choice page; it does not navigate by itself.
        /// </summary>
        public void PreviousPageOverride()
        {
            PreviousPage = "ConnectionChoicePage";
        }

        internal override bool IsValid()
        {
            return true;
        }
    }
}
