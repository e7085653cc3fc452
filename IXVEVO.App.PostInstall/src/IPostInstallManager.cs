/*
 * Defines the contract for the post-install manager. It exposes a title, launch action items
 * grouped by how they are triggered (automatic, button, check box) and several single named items.
 * It also offers a managed post-install run with a completion flag, launching of individual items,
 * and shutdown with a matching RequestShutdown event.
 */
using IXVEVO.CommonTools.CSI;
using System;
using System.Collections.Generic;

namespace IXVEVO.App.PostInstall {
    public interface IPostInstallManager {

        string Title { get; }
        List<LaunchActionItem> AutomaticLaunchActionItems { get; set; }
        List<LaunchActionItem> ButtonLaunchActionItems { get; set; }
        List<LaunchActionItem> CheckBoxLaunchActionItems { get; set;  }
        LaunchActionItem EPrintWebSiteLaunchActionItem { get; set; }
        LaunchActionItem WebRegLaunchActionItem { get; set; }
        void ManagedPostInstall();
        bool IsManagedPostInstallComplete { get; set; }
        void HandleWebRegLaunchActionItem();
        /// <summary>
        /// The shorter overload takes no waitForCommandToComplete flag; the longer one lets the
        /// caller say whether to wait for the launched command.
        /// </summary>
        ReturnStatusType LaunchItem(LaunchActionItem item, bool launchedFromUI);
        ReturnStatusType LaunchItem(LaunchActionItem item, bool launchedFromUI, bool waitForCommandToComplete);
        LaunchActionItem InstallReportUploaderLaunchActionItem { get; set; }
        LaunchActionItem PonyExpressLaunchActionItem { get; set; }
        void Shutdown();
        event EventHandler RequestShutdown;
    }
}
