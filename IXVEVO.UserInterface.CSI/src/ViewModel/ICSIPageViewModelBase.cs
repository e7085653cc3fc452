/*
 * Defines the contract that each page view model exposes. It covers which function each navigation
 * button carries, whether those buttons are enabled or visible, and the names of the next and
 * previous pages. It also holds device-connection and install-phase state, plus the install
 * manager, logger and service locator the page uses. Pages run through load and exit methods, and
 * they attach to or detach from install-manager and plug-and-play events through paired subscribe
 * and unsubscribe methods.
 */
using IXVEVO.CommonTools.CSI;
using IXVEVO.InstallManager.CSI;
using CommonServiceLocator;
using System.ComponentModel;

namespace IXVEVO.UserInterface.CSI.ViewModel
{
    /// <summary>
    /// Description of ButtonFunctionType.
    /// </summary>
    public enum ButtonFunctionType { Next, Back, Help, Cancel, Exit, Continue, Hidden, Welcome, Finish };

    public interface ICSIPageViewModelBase
    {
        /// <summary>
        /// Each of the four button properties takes a ButtonFunctionType, so any of these buttons
        /// can carry any function, including Hidden.
        /// </summary>
        ButtonFunctionType BackButtonFunction { get; set; }

        ButtonFunctionType NextButtonFunction { get; set; }

        ButtonFunctionType CancelButtonFunction { get; set; }

        ButtonFunctionType HelpButtonFunction { get; set; }
        
        int CurrentPercentage { get; set; }
        
        bool DeviceConnectionCompleteSuccess { get; set; }
        
        bool DeviceConnectionDetected { get; set; }
        
        bool DeviceDisconnected { get; set; }

        bool HasBackEnabled { get; set; }

        bool HasCancelEnabled { get; set; }

        bool HasHelpEnabled { get; set; }

        bool HasNextEnabled { get; set; }

        bool HasNavButtonsVisible { get; set; }

        IInstallManager InstallManager { get; set; } 

        /// <summary> Description of InstallPhaseType.</summary>
        InstallPhaseType InstallPhase { get; set; }

        bool IsCurrentPage { get; set; }

        bool IsWizardFlowPage { get; set; }
        
        NavigationPageItem CurrentNavigationPage { get; set; }

        void Load();

        ILogger Logger { get; set; }

        string NavigationButtonToHighlight { get; set; }

        string NextPage { get; set; }

        void OnPageExit();

        void OnPageLoad();
        
        /// <summary>
        /// Only PageName is read-only among the page names, while NextPage and PreviousPage can be
        /// reassigned.
        /// </summary>
        string PageName { get; }
        
        string PreviousPage { get; set; }
        
        event PropertyChangedEventHandler PropertyChanged;
        
        void RaisePropertyChanged(string propertyName);

        IServiceLocator ServiceLocator { get; set; }
        
        /// <summary>
        /// Each of these four subscribe methods has a matching UnSubscribe method declared below,
        /// covering install, prepare-to-install, connect and disconnect events.
        /// </summary>
        void SubscribeToInstMgrInstallEvents();
        
        void SubscribeToInstMgrPrepareToInstallEvents();
        
        void SubscribeToPnPConnectEvents();
        
        void SubscribeToPnPDisconnectEvents();
        
        void UnSubscribeToInstMgrInstallEvents();
        
        void UnSubscribeToInstMgrPrepareToInstallEvents();
        
        void UnSubscribeToPnPConnectEvents();
        
        void UnSubscribeToPnPDisconnectEvents();
        
        void RemoveUSBSSOWPrinter();
        
        bool IsAllFileNavActionItemsReachable { get; }

        bool IsRelaunchAndFileNavActionItemNotReachable { get; }

    }

}
