/*
 * View model for the uninstall page. StartUninstall, run directly or through RunForcedUninstall,
 * disables Cancel, waits for the device to be disconnected and then runs the uninstall through
 * InstallManager. FinishUninstall later requests a reboot or defers it, depending on the
 * IsRebootNow checkbox. The view is told of each stage through property-change notifications, some
 * of which (RebootNow, RebootLater, FinishUninstall) name events rather than properties.
 */
using System;
using IXVEVO.CommonTools.CSI;
using IXVEVO.CommonTypes.CSI;
using IXVEVO.UserInterface.CSI.Localization;
using System.Threading;
using Caliburn.PresentationFramework.Actions;
using Caliburn.PresentationFramework.Filters;

namespace IXVEVO.UserInterface.CSI.ViewModel
{
    public class UninstallPageViewModel : CSIPageViewModelBase 
    {

       public UninstallPageViewModel()
       {
          HasBackEnabled = false;
          HasCancelEnabled = true;
          HasHelpEnabled = false;
          HasNextEnabled = false;
          NextButtonFunction = ButtonFunctionType.Exit;
          InstallPhase = InstallPhaseType.Uninstall;
          m_pageName = "UninstallPage";
          // Reboot-now starts out selected; ToggleRebootNow changes it from the view.
          IsRebootNow = true;
       }

       private bool isRebootNow;
       
       public string ProductTitle
       {
          get
          {
             return InstallManager.ProductInfo.Title;
          }
       }

       /// <summary>
       /// Get/set the IsRebootNow property
       /// 
       /// </summary>
       public bool IsRebootNow
       {
          get { return isRebootNow; }
          set { isRebootNow = value; }
       }


       /// <summary>
       /// Runs as a blocking asynchronous action; exceptions from subscribing or uninstalling are
       /// logged and not rethrown.
       /// </summary>
       [AsyncAction(BlockInteraction = true)]
       public void UpdateProgress()
       {
          try
          {
             Logger.LogVerbose("Uninstall - UpdateProgress", LogCat.HPBCSIUI, LogVerb.Entry);
             SubscribeToInstMgrUninstallEvents();
             ReturnStatusType returnStatus = InstallManager.Uninstall(true);
          }
          catch (Exception e)
          {
             Logger.LogError("U/I UpdateProgress Exception: " + e.Message, LogCat.HPBCSIUI);
          }
       }

       /// <summary>
       /// Preview guard for RunForcedUninstall: the action runs only while ForcedUninstall is set,
       /// and StartUninstall clears that flag, so a forced run cannot start twice.
       /// </summary>
       public bool CanForcedUninstallRun()
       {
          return ForcedUninstall;
       }

       [AsyncAction(BlockInteraction = true)]
       [Preview("CanForcedUninstallRun")]
       public void RunForcedUninstall()
       {
          StartUninstall();
       }

       [AsyncAction(BlockInteraction = true)]
       public void StartUninstall()
       {
          try
          {
             ForcedUninstall = false;

             Logger.LogVerbose("StartUninstall", LogCat.HPBCSIUI, LogVerb.Entry);
             // IsUninstalling and the disabled Cancel are published before the wait below, so the
             // view shows the locked state while this action is blocked.
             IsUninstalling = true;
             HasCancelEnabled = false;
             RaisePropertyChanged("DisableCancel");
             RaisePropertyChanged("IsUninstalling");

             if (ShowConnectionFlow)
             {
                RaisePropertyChanged("DisconnectUSBOverlay");
             }

             // Polls every 500 ms and blocks this action until IsDeviceStillConnected turns false;
             // there is no timeout.
             while (IsDeviceStillConnected)
             {
                Logger.LogVerbose("IsDeviceStillConnected=TRUE.", LogCat.HPBCSIUI, LogVerb.Entry);
                Thread.Sleep(500);
             }
             UpdateProgress();
          }
          catch (Exception e)
          {
             Logger.LogError(e, LogCat.HPBCSIUI);
          }
       }

       public void ToggleRebootNow(bool isRebootNowChecked)
       {
          if (isRebootNowChecked)
          {
             IsRebootNow = true;
             RaisePropertyChanged("IsRebootNow");
          }
          else
          {
             IsRebootNow = false;
             RaisePropertyChanged("IsRebootNow");
          }
       }

       public void FinishUninstall()
       {
          // When a reboot is requested, RebootNow(20) is tried, and any status other than Success
          // falls back to the RebootLater notification. FinishUninstall is raised in every case,
          // after RebootNow or RebootLater.
          if (IsRebootNow == true)
          {
             // reboot requested
             ReturnStatusType rebootStatus = InstallManager.RebootNow(20);
             if (rebootStatus == ReturnStatusType.Success)
             {
                RaisePropertyChanged("RebootNow");
             }
             else
             {
                RebootLater();
             }
          }
          // This is the end - we need an alert FinishUninstall()
          RaisePropertyChanged("FinishUninstall");
       }

       public void RebootLater()
       {
          // This is the end - we need an alert RebootLater()
          RaisePropertyChanged("RebootLater");
       }

       internal override bool IsValid()
       {
          // Nothing really on this page
          return true;
       }
    }
}
