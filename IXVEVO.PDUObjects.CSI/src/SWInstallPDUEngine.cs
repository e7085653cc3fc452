/*
 * Runs the action lists that the install configuration attaches to each package (PDU) in PDUList,
 * phase by phase: system checks, prepare-to-install, install, post-install, cleanup and uninstall.
 * Each phase method walks PDUList, filters packages by selection, criticality or toolbar flag
 * where the phase calls for it, and passes actions to ProcessAction. ProcessAction raises progress
 * events and dispatches on ActionType to a private handler: MSI run, process launch, file copy or
 * delete, ARP registry entry, shortcut, service or toolbar check. Each phase folds the handler
 * results into one ReturnStatusType. Shared state is the reboot flag set by MSI runs and the
 * IsSelected flags that system checks clear and that Install and PostInstall read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

using IXVEVO.CommonTools.CSI;
using IXVEVO.InstallConfig.CSI;

namespace IXVEVO.PDUObjects.CSI
{
	/// <summary>	Console software for non emp installed printer.  </summary>
	public class SWInstallPDUEngine : InstallPDUEngine
	{
		/// <summary>
		/// Collaborators supplied through the constructor and never reassigned; the handlers do
		/// their registry, file, process, shortcut, localized-string and msiexec work through these
		/// interfaces.
		/// </summary>
		private readonly IRegistryManipulator _mRegistryManipulator;
		private readonly IFileManipulator m_fileManipulator;
		private readonly IProcessStart m_processStart;
		private readonly IShortcut m_shortcut;
		private readonly IStringLookup m_stringLookup;
        private readonly IMSIExecWrapper m_msiExecWrapper;
        private readonly IInstallData m_installData;
        private readonly ILocalizationInfo m_localizationInfo;
        private readonly IUserErrors m_userErrors;
        private readonly IDeviceQuery m_deviceQuery;
		
        /// <summary>
        /// Set to true only by HandleMSIExecAction when the MSI wrapper reports Reboot, and never
        /// cleared in this class, so once any MSI action in any phase asks for a reboot,
        /// IsRebootNeeded stays true for the engine's lifetime.
        /// </summary>
        private bool m_isRebootNeeded;

		#region Constructors
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="logger">the logger to use for logging</param>
		/// <param name="registryManipulator">A registry manipulator</param>
		/// <param name="installerConfig">
		/// The install configuration for this install
		/// </param>
		/// <param name="pduProvider">
		/// An object that provides access to the installed PDU
		/// </param>
        public SWInstallPDUEngine(ILogger logger, IProcessStart processStart, IFileManipulator fileManipulator, IRegistryManipulator registryManipulator, IInstallerConfig installerConfig, IPDUProvider pduProvider, IShortcut shortcut, IStringLookup stringLookup, IMSIExecWrapper msiExecWrapper, IInstallData installData, ILocalizationInfo localizationInfo, IUserErrors userErrors, IDeviceQuery deviceQuery, IServiceManipulator serviceManipulator) : base(logger, installerConfig, pduProvider, serviceManipulator)
        {
			// The base constructor has already run when these assignments execute, so
			// m_installerConfig is available below; copying SupportedLanguages into the
			// localization object here puts the list in place before any handler reads
			// m_localizationInfo.LCID.
			_mRegistryManipulator = registryManipulator;
			m_processStart = processStart;
			m_fileManipulator = fileManipulator;
			m_shortcut = shortcut;
			m_stringLookup = stringLookup;
            m_msiExecWrapper = msiExecWrapper;
            m_installData = installData;
            m_localizationInfo = localizationInfo;
            m_userErrors = userErrors;
            m_deviceQuery = deviceQuery;

            //set localization info supported languages
            m_localizationInfo.SupportedLanguages = m_installerConfig.SupportedLanguages;
		}
		#endregion

		#region HPPassthrough emp properties

        /// <summary>
        /// Inherited from PDUEngine.  See base.
        /// </summary>
		public override Installer_NetworkPrinterPort PrinterPort { get; set; }

        /// <summary>
        /// Inherited from PDUEngine.  See base.
        /// </summary>
		public override Installer_NetworkPrinter NetworkPrinter { get; set; }

        /// <summary>
        /// Inherited from PDUEngine.  See base.
        /// </summary>
        public override DeviceConnectionType ConnectionType { get; set; }

        /// <summary>
        /// Gets the number of steps (actions) processed in telling the
        /// PDUEngine to prepare to install.
        /// </summary>
		public override int NumStepsPrepareToInstall
		{
			get
			{
				// Recomputed from PDUList on every read rather than cached, so the count reflects
				// packages added or removed since the last read; see GetPrepareToInstallSteps for
				// what is counted.
				return GetPrepareToInstallSteps();
			}
		}

        /// <summary>
        /// Gets the number of steps (actions) processed in telling the
        /// PDUEngine to install.
        /// </summary>
		public override int NumStepsInstall
		{
			get
			{
				return GetInstallSteps();
			}
		}

        /// <summary>
        /// Gets the number of steps (actions) processed in telling the
        /// PDUEngine to cleanup.
        /// </summary>
		public override int NumStepsCleanup
		{
			get
			{
				return GetCleanupSteps();
			}
		}

        /// <summary>
        /// Gets the number of steps (actions) processed in telling the
        /// PDUEngine to uninstall
        /// </summary>
		public override int NumStepsUninstall
		{
			get
			{
				return GetUninstallSteps();
			}
		}

        /// <summary>
        /// Inherited from PDUEngine.  See base.
        /// </summary>
		public override bool IsRebootNeeded
		{
			get
			{
				// Backed by m_isRebootNeeded, which only HandleMSIExecAction sets; there is no
				// setter, so callers cannot clear it.
				return m_isRebootNeeded;
			}
		}

        /// <summary>
        /// Inherited from PDUEngine.  See base.
        /// </summary>
		public override bool IsReConnect { get; set; }

        /// <summary>
        /// Inherited from PDUEngine.  See base.
        /// </summary>
		public override bool IsWirelessReConfig { get; set; }

        /// <summary>
        /// Inherited from PDUEngine.  See base.
        /// </summary>
		public override bool IsHWFirst { get; set; }

        /// <summary>
        /// Inherited from PDUEngine.  See base.
        /// </summary>
        public override bool IsNetworkHWFirst { get; set; }

        /// <summary>
        /// Inherited from PDUEngine.  See base.
        /// </summary>
        public override bool IsNetworkHWFirstDeviceNotFound { get; set; }

        /// <summary>
        /// Inherited from PDUEngine.  See base.
        /// </summary>
        public override string PrintDriverModelName
        {
            get
            {
                // This engine reports no print driver model; the getter returns null on every
                // read, so callers must handle null.
                return null;
            }
        }

        /// <summary>
        /// Inherited from PDUEngine.  See base.
        /// </summary>
        public override string USBPortName { get; set; }

        /// <summary>
        /// Inherited from PDUEngine.  See base.
        /// </summary>
        public override DeviceConnectionType CurrentConnection { get; set; }

        /// <summary>
        /// Gets the Device Data specific to this device
        /// </summary>
        public override DeviceQueryData DeviceData 
		{ 
			get
			{
                // Each read runs a fresh device query keyed by PrinterFriendlyName; nothing is
                // cached, so PrinterFriendlyName must be set before the first read, and repeated
                // reads repeat the query.
                m_logger.LogInfo("Querying device data...", LogCat.PDUObject);
                DeviceQueryData myDeviceData = m_deviceQuery.GetDeviceQueryData(PrinterFriendlyName);
                return myDeviceData;
			}
		}
		#endregion
		

		
		#region PDUEngine replacements and overloads

		#region events
		/// <summary>
		/// An engine can tell the user something is going on through a status
		/// event
		/// </summary>
        public override event EventHandler StatusEvent;
		#endregion
		#region methods
		#region actions
		
        /// <summary>
        /// Inherited from PDUEngine.  See base.
        /// </summary>
		public override ReturnStatusType PrepareToInstall ()
		{
			// Result rules: a skipped action or a SuccessContinue result sets ret to
			// SuccessContinue, a FinishedFailError stops the package's remaining actions, and any
			// other status (for example FinishedFailNotError) leaves ret as it was. A failing
			// critical package ends the whole loop, while a failing non-critical one lets later
			// packages run. Unlike Install, this phase ignores IsSelected and does not check
			// dependencies.
			m_logger.LogInfo("Entry.", LogCat.PDUObject);
            
			// Starts as FinishedFailNotError, so with a null PDUList, or with no package holding
			// any actions, the phase reports FinishedFailNotError rather than success.
			ReturnStatusType ret = ReturnStatusType.FinishedFailNotError;
            bool nonCriticalErrorFound = false;
            
            try
            {
                if (PDUList != null)
                {
					foreach (InstallablePDU pdu in PDUList)
					{
						if (pdu.PrepareToInstallActions != null)
						{
							int numActions = pdu.PrepareToInstallActions.Count;
							bool isCriticalPDU = pdu.IsCritical;

							if (numActions > 0)
							{
								//Adding the uninstall actions for this PDU at this time in case we have
								// to cleanup before we get to install & hit some errors.
								base.AddUninstallActionsForCleanup(pdu);

								m_logger.LogInfo("Processing PrepareToInstall actions for PDU: " + pdu.PDUName, LogCat.PDUObject);

								// Fire the preliminary StatusUpdate event
								StatusEventData sed = new StatusEventData(StatusEventType.PrepareToInstallStarted,
																		  string.Empty,
																		  ReturnStatusType.NotStarted,
																		  false,
																		  PDUEngineName,
																		  pdu.PDUName,
																		  0,
																		  0,
																		  numActions);
                                
								foreach (PDUEngineActionItem action in pdu.PrepareToInstallActions)
								{
                                    //Only process if action should be processed.
                                    if(this.ShouldActionBeProcessed(action) == true)
                                    {
									    //Log the action prior to the execution of it.
									    base.LogInstallReportStep("PrepareToInstall", pdu.PDUName, action.ActionType);
                                        // The package's IsCritical flag is passed as
                                        // ProcessAction's retry flag, so only actions of critical
                                        // packages ask the MSI wrapper to retry on the 1638 exit
                                        // code.
                                        ReturnStatusType tempRet = this.ProcessAction(action, sed, pdu.PDUDataPath, isCriticalPDU);
                                        if(tempRet.Equals(ReturnStatusType.SuccessContinue))
                                        {
                                            ret = tempRet;
                                        }
                                        else if(tempRet.Equals(ReturnStatusType.FinishedFailError))
                                        {
										    m_logger.LogInfo("Error detected while processing PrepareToInstall actions for PDU: " + pdu.PDUName, LogCat.PDUObject);
                                            // MSIExecShowRebootOnError lets a failing action
                                            // record the Reboot_Required_Error user error with the
                                            // strRebootAndRestart string key and write it to the
                                            // install report before the loop stops.
                                            if(action.MSIExecShowRebootOnError == true)
                                            {
                                                m_logger.LogInfo("Action configured to show Reboot error message.", LogCat.PDUObject);
                                                m_userErrors.SetError(UserError.Reboot_Required_Error, "strRebootAndRestart");
                                                m_logger.InstallReportError(UserError.Reboot_Required_Error + " : SWInstallPDUEngine.PrepareToInstall()");
                                            }
                                            ret = tempRet;
										    //break out of this for loop.
										    break;
                                        }
                                    }
                                    else
                                    {
                                        // An action filtered out by ShouldActionBeProcessed still
                                        // counts as success, so a package whose actions are all
                                        // skipped reports SuccessContinue. ProcessAction is not
                                        // called for it, so the status event's CurrentStep does
                                        // not advance.
                                        ret = ReturnStatusType.SuccessContinue;
                                    }
								}//end for each action in pdu.prepareToInstallActions
								m_logger.LogInfo("Done processing PrepareToInstall actions for PDU: " + pdu.PDUName, LogCat.PDUObject);
								if (ret.Equals(ReturnStatusType.FinishedFailError))
								{
									// Example: with packages A (critical) then B, if A fails, B is
									// never visited and ret stays FinishedFailError, unless an
									// earlier non-critical package already set
									// nonCriticalErrorFound.
									if (isCriticalPDU)
									{
										m_logger.LogInfo("Error encountered processing Prepare-to-Install action in Critical PDU.", LogCat.PDUObject);
										m_logger.LogInfo("FailError being returned immediately.", LogCat.PDUObject);
                                        break;
									}
									
                                    m_logger.LogInfo("Error encountered processing Prepare-to-Install action in Non-Critical PDU.", LogCat.PDUObject);
									m_logger.LogInfo("FailWarning will being returned after other actions have finished.", LogCat.PDUObject);
									// At the end this flag turns the result into FinishedFailNotError, even
									// over a critical FinishedFailError or an exception.
									nonCriticalErrorFound = true;
								}
								
							}
						}
					}//end for each PDU in installablePDUs
				}// if (this.PDUList != null)
				else
				{
					m_logger.LogWarning("PDUList for this engine is empty.  Nothing to do.", LogCat.PDUObject);
				}
                
            }
			catch (Exception ex)
			{
				m_logger.LogError("Exception caught during 'PrepareToInstall' for engine = "
					+ base.PDUEngineName + ":  "
					+ ex.Message, LogCat.PDUObject);
				// An exception from any handler or base call abandons all remaining packages and
				// actions of this phase.
				ret = ReturnStatusType.FinishedFailError;
			} 

			if(nonCriticalErrorFound == true)
			{
				ret = ReturnStatusType.FinishedFailNotError;
			}
			
			m_logger.LogInfo("Returning: " + ret, LogCat.PDUObject);
			
			return ret;
		}
		
        /// <summary>
        /// Inherited from PDUEngine.  See base.
        /// </summary>
        public override ReturnStatusType Install(Installer_NetworkPrinterPort printerPort, bool criticalInstall)
		{
			// Called once per criticality pass: with criticalInstall true only critical packages
			// run, and with false only non-critical ones. ret holds the result of the last package
			// processed, so a later success overwrites an earlier non-critical failure;
			// nonCriticalErrorFound still records that failure and sets the final result.
			m_logger.LogInfo("Entry.  criticalInstall = " + criticalInstall, LogCat.PDUObject);
			
			ReturnStatusType ret = ReturnStatusType.SuccessContinue;
            bool nonCriticalErrorFound = false;
            
			try
			{
                if (PDUList != null)
                {
					// The foreach casts each element to SWInstallPDU; an element of another type
					// throws InvalidCastException, which the catch below turns into
					// FinishedFailError.
					foreach (SWInstallPDU pdu in PDUList)
					{
						//Only process if this PDU is selected.
						if (pdu.IsSelected)
						{
							//Determine if this is a critical install and we have a critical PDU
							//or if this is not a critical install and we have a non critical PDU.
							
							bool pduCriticalValue = pdu.IsCritical;
							// isCriticalPDU is true when the package's criticality matches this
							// pass: IsCritical true with criticalInstall true, or false with
							// false.
							bool isCriticalPDU = pduCriticalValue.Equals(criticalInstall);
							if (isCriticalPDU)
							{
								if(pdu.InstallActions != null)
								{
									int numActions = pdu.InstallActions.Count;
									if(numActions > 0)
									{
										// A package whose dependencies are not met is skipped
										// without logging or changing ret, and its uninstall
										// actions are not queued for cleanup.
										if(this.DependenciesAreMet(pdu) == true)
										{
                                            //Adding the uninstall actions for this PDU at this time in case we have
                                            // to cleanup before we get to install & hit some errors.
                                            base.AddUninstallActionsForCleanup(pdu);

											m_logger.LogInfo("Processing Install actions for PDU: " + pdu.PDUName, LogCat.PDUObject);
										
											// Fire the preliminary StatusUpdate event
											StatusEventData sed = new StatusEventData(StatusEventType.InstallStarted, 
																					  string.Empty,
																					  ReturnStatusType.NotStarted, 
																					  false,
																					  PDUEngineName,
																					  pdu.PDUName,
																					  0,
																					  0,
																					  numActions);

											// ProcessInstallActions stops at the first non-success
											// and reports FinishedFailError, so any failing action
											// fails the package, including one that returns
											// FinishedFailNotError.
											ret = ProcessInstallActions(pdu.InstallActions, sed, pdu.PDUDataPath, pdu.IsCritical, pdu.PDUName);
										
											if (ret.Equals(ReturnStatusType.FinishedFailError))
											{
												if (pdu.IsCritical)
												{
													m_logger.LogInfo("Error encountered processing install action in Critical PDU.", LogCat.PDUObject);
													m_logger.LogInfo("FailError being returned immediately.", LogCat.PDUObject);
													// Only reachable in the critical pass, since in the
													// non-critical pass every processed package has
													// IsCritical false; packages after this one in
													// PDUList are not installed in this call.
													break;
												}

												m_logger.LogInfo("Error encountered processing install action in Non-Critical PDU.", LogCat.PDUObject);
                                                m_logger.InstallReportInfo("NonCriticalInstallError=" + pdu.PDUName);
												nonCriticalErrorFound = true;
											}
											else
											{
												// Only packages that finished without
												// FinishedFailError are added to the base
												// InstalledPDUs list; a toolbar package also writes
												// ToolbarInstalled=true to the install report.
												base.InstalledPDUs.Add(pdu.PDUName);
                                                if (pdu.IsToolbar)
                                                {
                                                    m_logger.InstallReportInfo("ToolbarInstalled=true");
                                                }
											}

											m_logger.LogInfo("Done processing Install actions for PDU: " + pdu.PDUName, LogCat.PDUObject);
										}
									}
								}
							}
						}
					}//foreach (PDU pdu in installablePDUs)
				}
				else
				{
					m_logger.LogWarning("PDUList for this engine is empty.  Nothing to do.", LogCat.PDUObject);
				}
			}
			catch (Exception ex)
			{
				m_logger.LogError("Exception caught during 'Install' for engine = "
					+ base.PDUEngineName + ":  "
					+ ex.Message, LogCat.PDUObject);
				ret = ReturnStatusType.FinishedFailError;
			}
			
			if(nonCriticalErrorFound == true)
			{
				ret = ReturnStatusType.FinishedFailNotError;
			}
			
			m_logger.LogInfo("Returning (criticalInstall = " + criticalInstall + "): " + ret, LogCat.PDUObject);
			
			return ret;
		}
		
        /// <summary>
        /// Inherited from PDUEngine.  See base.
        /// </summary>
        public override ReturnStatusType PostInstall()
		{
			// Only selected packages run, so a package deselected by EvaluateSystemChecks is
			// skipped here too. Each action has its own try, so one failing or throwing action
			// does not stop the rest. Any non-success or exception sets errorFound, which the
			// final check turns into FinishedFailNotError, so a normal return yields only
			// SuccessContinue or FinishedFailNotError.
			m_logger.LogInfo("Entry.", LogCat.PDUObject);
            
			ReturnStatusType ret = ReturnStatusType.SuccessContinue;
            bool errorFound = false;
            
			if (PDUList != null)
			{
				foreach (SWInstallPDU pdu in PDUList)
				{
					//Only do this one if the PDU is selected
					if (pdu.IsSelected)
					{
						if (pdu.PostInstallActions != null)
						{
							if (pdu.PostInstallActions.Count > 0)
							{
								m_logger.LogInfo("Processing PostInstall actions for PDU: " + pdu.PDUName, LogCat.PDUObject);
								
								// Fire the preliminary StatusUpdate event
								StatusEventData sed = new StatusEventData(StatusEventType.PostInstallStarted, 
									string.Empty, 
									ReturnStatusType.NotStarted, 
									false,
									PDUEngineName, 
									pdu.PDUName,
									0,
									0,
									pdu.PostInstallActions.Count);
                                
								foreach (PDUEngineActionItem action in pdu.PostInstallActions)
								{
									try
									{
                                        //Only process if action should be processed.
                                        if(this.ShouldActionBeProcessed(action) == true)
                                        {
                                            // false is passed as the retry flag, so MSI actions in
                                            // this phase do not ask the wrapper to retry on 1638.
                                            ReturnStatusType tempRet = this.ProcessAction(action, sed, pdu.PDUDataPath, false);
                                            if(!tempRet.Equals(ReturnStatusType.SuccessContinue))
                                            {
                                                m_logger.LogInfo("Non-success observed processing post install action:  " + action.ActionType + ", returned: " + tempRet, LogCat.PDUObject);
                                                errorFound = true;
                                            }
                                        }
									}
									catch(Exception ex)
									{
										m_logger.LogError("Exception caught during 'PostInstall' for engine = "
															+ base.PDUEngineName + ":  "
															+ ex.Message, LogCat.PDUObject);
										ret = ReturnStatusType.FinishedFailError;
										errorFound = true;
									} 						
								}//end foreach action
								m_logger.LogInfo("Done processing PostInstall actions for PDU: " + pdu.PDUName, LogCat.PDUObject);
							}
							
						}
					}//end if pdu.IsSelected
				}//end foreach pdu
			}
			else
			{
				m_logger.LogWarning("PDUList for this engine is empty in PostInstall.  Nothing to do.", LogCat.PDUObject);
			}
            
            if(errorFound == true)
            {
                ret = ReturnStatusType.FinishedFailNotError;
            }
            
			m_logger.LogInfo("Returning: " + ret, LogCat.PDUObject);
			
			return ret;
		}
		
        /// <summary>
        /// Inherited from PDUEngine.  See base.
        /// </summary>
        public override ReturnStatusType Cleanup()
		{
			// Runs every package's cleanup actions whatever its IsSelected state and without the
			// ShouldActionBeProcessed filter. A failing action is logged and the loop continues.
			// Only an exception stops the loop and sets FinishedFailError, which errorFound then
			// lowers to FinishedFailNotError if an earlier action had failed.
			m_logger.LogInfo("Entry.", LogCat.PDUObject);
            
			ReturnStatusType ret = ReturnStatusType.SuccessContinue;
            bool errorFound = false;
			
			try
			{
                if (PDUList != null)
                {
					foreach (SWInstallPDU pdu in PDUList)
					{
						if (pdu.CleanupActions != null)
						{
							if (pdu.CleanupActions.Count > 0)
							{
								m_logger.LogInfo("Processing Cleanup actions for PDU: " + pdu.PDUName, LogCat.PDUObject);
								
								StatusEventData sed = new StatusEventData(StatusEventType.CleanupStarted, 
									string.Empty, 
									ReturnStatusType.NotStarted, 
									false,
									PDUEngineName, 
									pdu.PDUName,
									0,
									0,
									pdu.CleanupActions.Count);
                                
								foreach (PDUEngineActionItem action in pdu.CleanupActions)
								{
                                    ReturnStatusType tempRet = this.ProcessAction(action, sed, pdu.PDUDataPath, false);
                                    if(!tempRet.Equals(ReturnStatusType.SuccessContinue))
                                    {
                                        m_logger.LogInfo("Non-success observed processing cleanup action:  " + action.ActionType + ", returned: " + tempRet, LogCat.PDUObject);
                                        errorFound = true;
                                    }
								}//end foreach action
								m_logger.LogInfo("Done processing Cleanup actions for PDU: " + pdu.PDUName, LogCat.PDUObject);
							}
							
						}
					}//end foreach pdu
                }
			}
			catch (Exception ex)
			{
				m_logger.LogError("Exception caught during 'Cleanup' for engine = "
					+ base.PDUEngineName + ":  "
					+ ex.Message, LogCat.PDUObject);
				ret = ReturnStatusType.FinishedFailError;
			} 

            if(errorFound == true)
            {
                ret = ReturnStatusType.FinishedFailNotError;
            }
			m_logger.LogInfo("Returning: " + ret, LogCat.PDUObject);
			
			return ret;
		}
		
        /// <summary>
        /// Inherited from PDUEngine.  See base.
        /// </summary>
        public override ReturnStatusType Uninstall()
		{
			// Like Cleanup, runs every package's uninstall actions with no selection or
			// ShouldActionBeProcessed filter and continues past failures. Afterwards it tidies the
			// program folders, even if an exception stopped the loop.
			m_logger.LogInfo("Entry.", LogCat.PDUObject);
			
			ReturnStatusType ret = ReturnStatusType.SuccessContinue;
            bool errorFound = false;
			
			try
			{
                if (PDUList != null)
                {
					foreach (SWInstallPDU pdu in PDUList)
					{
						if (pdu.UninstallActions != null)
						{
							int numActions = pdu.UninstallActions.Count;
							
							if (numActions > 0)
							{
								m_logger.LogInfo("Processing Uninstall actions for PDU: " + pdu.PDUName, LogCat.PDUObject);
								
								StatusEventData sed = new StatusEventData(StatusEventType.UninstallStarted, 
									string.Empty, 
									ReturnStatusType.NotStarted, 
									false,
									PDUEngineName, 
									pdu.PDUName,
									0,
									0,
									numActions);
                                
								foreach (PDUEngineActionItem action in pdu.UninstallActions)
								{
									ReturnStatusType tempRet = this.ProcessAction(action, sed, pdu.PDUDataPath, false);
                                    if(!tempRet.Equals(ReturnStatusType.SuccessContinue))
                                    {
                                        m_logger.LogInfo("Non-success observed processing uninstall action:  " + action.ActionType + ", returned: " + tempRet, LogCat.PDUObject);
                                        errorFound = true;
                                    }
								}//end foreach action
								m_logger.LogInfo("Done processing Uninstall actions for PDU: " + pdu.PDUName, LogCat.PDUObject);
							}
							
						}
					}//end foreach pdu
                }
			}
			catch (Exception ex)
			{
				m_logger.LogError("Exception caught during 'Uninstall' for engine = "
					+ base.PDUEngineName + ":  "
					+ ex.Message, LogCat.PDUObject);
				ret = ReturnStatusType.FinishedFailError;
			} 
            
            #region Cleanup of empty program group folders
            // Remove the program group folder if it is left empty, and then
            // the parent folder if that is left empty too.
            
            string folderPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Programs), "IXVEVO");
		    m_logger.LogInfo("Deleting IXVEVO programs entries if folders are empty", LogCat.PDUObject);
		    // Targets Programs\IXVEVO\<ProgramGroupTitle>, the same folder
		    // CreateShortcutFolderPath builds for AllUsersProgramGroup. The IXVEVO parent is tried
		    // only when this first call returns true.
		    if(m_fileManipulator.DeleteDirIfEmpty(Path.Combine(folderPath, m_installerConfig.ProductInfo.ProgramGroupTitle)))
            {
                m_logger.LogInfo("Deleting " + folderPath, LogCat.PDUObject);
                m_fileManipulator.DeleteDirIfEmpty(folderPath);
            }
            #endregion
            
            if(errorFound == true)
            {
                ret = ReturnStatusType.FinishedFailNotError;
            }
			m_logger.LogInfo("Returning: " + ret, LogCat.PDUObject);
			
			return ret;
		}
		#endregion

		#region Toolbar call flow
		
        /// <summary>
        /// Inherited from PDUEngine.  See base.
        /// </summary>
		public override ReturnStatusType EvaluateSystemChecks()
		{
			// Runs system checks only for packages flagged IsToolbar, without status events. An
			// action that returns non-success clears the package's IsSelected, which keeps it out
			// of Install and PostInstall; for example, a toolbar check whose tool exits nonzero
			// returns FinishedFailNotError and so deselects the toolbar package. A thrown
			// exception is logged and flagged but leaves IsSelected as it was.
			m_logger.LogInfo("Entry.", LogCat.PDUObject);
            
			ReturnStatusType ret = ReturnStatusType.SuccessContinue;
            bool errorFound = false;
			
			if (PDUList != null)
			{
				foreach (SWInstallPDU pdu in PDUList)
				{
                    //System Checks should only be run on the toolbar PDU.
                    if(pdu.IsToolbar)
                    {
					    if (pdu.SystemChecksActions != null)
					    {
						    if (pdu.SystemChecksActions.Count > 0)
						    {
							    m_logger.LogInfo("Processing System Checks actions for PDU: " + pdu.PDUName, LogCat.PDUObject);
                                
							    foreach (PDUEngineActionItem action in pdu.SystemChecksActions)
							    {
								    //Only process if action should be processed.
                                    if(this.ShouldActionBeProcessed(action) == true)
                                    {
								        try
								        {
									        // We don't want to fire the StatusUpdate event b/c
									        // 1.  We know the field that will be updated doesn't exist yet
									        // 2.  If an exception is caught while firing the event, it'll look like a failure of the action.
									        ret = this.ProcessAction(action, null, pdu.PDUDataPath, false);
									        if (!ret.Equals(ReturnStatusType.SuccessContinue))
                                            {
                                                //Set pdu select to false b/c the system checks failed.
                                                pdu.IsSelected = false;
                                                m_logger.LogInfo("Setting IsSelected to false b/c non-success observed processing System Checks action:  " + action.ActionType + ", returned: " + ret, LogCat.PDUObject);
                                                errorFound = true;
                                            }
								        }
								        catch(Exception ex)
								        {
									        m_logger.LogError("Exception caught during 'System Checks' for engine = "
										        + base.PDUEngineName + ":  "
										        + ex.Message, LogCat.PDUObject);
									        ret = ReturnStatusType.FinishedFailError;
                                            errorFound = true;
								        } 
                                    }					
							    }//end foreach action
							    m_logger.LogInfo("Done processing System Checks actions for PDU: " + pdu.PDUName, LogCat.PDUObject);
						    }
						
					    }
                    }
				}//end foreach pdu
			}
			else
			{
				m_logger.LogWarning("PDUList for this engine is empty for System Checks.  Nothing to do.", LogCat.PDUObject);
			}
            
            // ret holds only the last action's result, so errorFound is what keeps an earlier
            // failure from being masked by a later success; a normal return is SuccessContinue or
            // FinishedFailNotError.
            if(errorFound == true)
            {
                ret = ReturnStatusType.FinishedFailNotError;
            }
			m_logger.LogInfo("Returning: " + ret, LogCat.PDUObject);
			
			return ret;
		}
		
        /// <summary>
        /// Inherited from PDUEngine.  See base.
        /// </summary>
        public override ReturnStatusType UninstallUSBSOWPrinter(string printDriverModelName, string portName)
        {
            // This engine does no printer or queue removal; the call only logs and reports
            // FinishedFailError, and both arguments are ignored.
            m_logger.LogInfo("UninstallUSBSOWPrinter not supported in SWInstallEngine. Returning FinishedFailError", LogCat.PDUObject);
            return ReturnStatusType.FinishedFailError;
        }
		/// <summary>
		/// Not supported by this engine; always returns FinishedFailError.
		/// </summary>
		/// <param name="printDriverModelName">Unused parm</param>
		public override ReturnStatusType UninstallPrintQueues(string printDriverModelName)
		{
			m_logger.LogInfo("UninstallPrintQueues not supported in SWInstallEngine. Returning FinishedFailError", LogCat.PDUObject);
			return ReturnStatusType.FinishedFailError;
		}

		#endregion
		#endregion
		#endregion

        #region Device Specific

        /// <summary>
        /// Friendly name for the PDU
        /// </summary>
        public override String PrinterFriendlyName { get; set; }

        #endregion 

        #region Private Methods

        /// <summary>
        /// Sums PrepareToInstall actions over every package in PDUList, including actions that
        /// ShouldActionBeProcessed will skip; for example, packages with 3 actions, 0 actions and a
        /// null list give 3 + 0 + 0 = 3. The three counters below follow the same pattern for their
        /// own lists.
        /// </summary>
        private int GetPrepareToInstallSteps()
		{
			int numSteps = 0;

            if (PDUList != null)
            {
				//Possible the counter internal said there *were* PDUs at some point,
				//but some were removed due to dependencies not met.
                foreach (InstallablePDU pdu in PDUList)
                {
					if (pdu.PrepareToInstallActions != null)
					{
						numSteps += pdu.PrepareToInstallActions.Count;
					}
                }
            }

			return numSteps;
		}
		
        /// <summary>
        /// Counts the Install actions of all packages regardless of IsSelected, criticality or
        /// dependencies, whereas Install runs only the matching subset in each pass, so the total
        /// can exceed the actions actually processed.
        /// </summary>
        private int GetInstallSteps()
		{
			int numSteps = 0;

            if (PDUList != null)
            {
				//Possible the counter internal said there *were* PDUs at some point,
				//but some were removed due to dependencies not met.
                foreach (InstallablePDU pdu in PDUList)
                {
					if (pdu.InstallActions != null)
					{
						numSteps += pdu.InstallActions.Count;
					}
                }
            }

			return numSteps;
		}

		private int GetCleanupSteps()
		{
			int numSteps = 0;

            if (PDUList != null)
            {
                foreach (InstallablePDU pdu in PDUList)
                {
					if (pdu.CleanupActions != null)
					{
						numSteps += pdu.CleanupActions.Count;
					}
                }
            }

			return numSteps;
		}

		private int GetUninstallSteps()
		{
			int numSteps = 0;

            if (PDUList != null)
            {
                foreach (InstallablePDU pdu in PDUList)
                {
					if (pdu.UninstallActions != null)
					{
						numSteps += pdu.UninstallActions.Count;
					}
                }
            }

			return numSteps;
		}

        /// <summary>
        /// Runs one package's install actions in order, skipping those ShouldActionBeProcessed
        /// rejects and logging each processed action to the install report first. The first result
        /// other than SuccessContinue stops the loop and becomes FinishedFailError; an empty list,
        /// or one whose actions are all skipped, returns SuccessContinue.
        /// </summary>
        private ReturnStatusType ProcessInstallActions(List<PDUEngineActionItem> installActions, StatusEventData sed, string pduDataPath, bool isCriticalPDU, string pduName)
        {
			ReturnStatusType ret = ReturnStatusType.SuccessContinue;
            // Criticality doubles as the MSI retry flag here, as in PrepareToInstall, and is
            // passed unchanged to every action of the package.
            bool retryMsiOn1638Error = isCriticalPDU;

			//Now process the Install actions.
			foreach (PDUEngineActionItem action in installActions)
			{
				//Only process if action should be processed.
				if(this.ShouldActionBeProcessed(action) == true)
				{
					//Log the action prior to the execution of it.
					base.LogInstallReportStep("Install",pduName, action.ActionType);
                    ReturnStatusType tempRet = this.ProcessAction(action, sed, pduDataPath, retryMsiOn1638Error);
                    if(tempRet.Equals(ReturnStatusType.SuccessContinue))
                    {
                        ret = tempRet;
                    }
                    else
                    {
						m_logger.LogInfo("Error detected while processing Install actions", LogCat.PDUObject);
						ret = ReturnStatusType.FinishedFailError;
						//break out of this for loop.
						break;
                    }
				}
			}//end for each action in pdu.installActions	

            return ret;
        }

        /// <summary>
        /// Shared by every phase. When sed is non-null, it advances the package's step counter and
        /// fires an InProgress event before the handler runs, then a second event carrying the
        /// handler's result afterwards; EvaluateSystemChecks passes null to suppress both. Handler
        /// exceptions are not caught here and reach the calling phase's try. Action types without a
        /// case return FinishedFailError.
        /// </summary>
        private ReturnStatusType ProcessAction(PDUEngineActionItem action, StatusEventData sed, string pduDataPath, bool retryMsiOn1638Error)
		{
			ReturnStatusType ret = ReturnStatusType.FinishedFailError;
			
			#region Fire status event
			if (sed != null)
			{
				// sed starts at step 0 for each package, so the first processed action reports
				// step 1 of the total given at construction; for 3 actions the steps read 1, 2, 3.
				sed.CurrentStep++;
				sed.Text = action.ToString();
				sed.CurrentStatus = ReturnStatusType.InProgress;
                this.FireStatusEvent(base.PDUEngineName, sed);
			}
			#endregion
			
			switch (action.ActionType)
			{
				//MSIEXEC
				case PDUEngineActionType.MSIEXEC:
					m_logger.LogInfo("MSIExec action received.", LogCat.PDUObject);
                    ret = HandleMSIExecAction(pduDataPath, action.MSIExecCommand, action.MSIExecAppendLangParam, action.MSIExecTestReturnErrorCodeValue, action.MSIExecAppendPortParam, action.MSIExecAppendTransformParam, retryMsiOn1638Error);
					break;
                //CREATEPROCESS
				case PDUEngineActionType.CREATEPROCESS:
					m_logger.LogInfo("ProcessStart action received.", LogCat.PDUObject);
					ret = HandleProcessStartAction(pduDataPath, action.ProcessStartCommand, action.ProcessStartArguments, action.ProcessStartWaitForReturn, action.ProcessStartCheckReturn, action.ProcessStartExpectedReturn, action.ProcessStartPassInstallData);
					break;
                case PDUEngineActionType.TEST:
					m_logger.LogInfo("Test action received.", LogCat.PDUObject);
                    ret = base.HandleTestAction(action.TestCommand);
                    break;
                //COPYFILES
				case PDUEngineActionType.COPYFILES:
					m_logger.LogInfo("CopyFiles action received.", LogCat.PDUObject);
					ret = HandleCopyFilesAction(action.CopyFilesSourceDir, action.CopyFilesToDir, action.CopyFilesInclude, action.CopyFilesSourceFile, action.CopyFilesToFile);
					break;
                //DELETEFILES
				case PDUEngineActionType.DELETEFILES:
					m_logger.LogInfo("DeleteFiles action received.", LogCat.PDUObject);
					ret = HandleDeleteFilesAction(action.DeleteFilesDir, action.DeleteFilesFile);
					break;
                //CREATEARP
				case PDUEngineActionType.CREATEARP:
					m_logger.LogInfo("CreateARP action received.", LogCat.PDUObject);
					ret = HandleCreateARPAction(action.ARPKey, action.ARPPublisher, action.ARPDisplayName);
					break;
                //DELETEARP
				case PDUEngineActionType.DELETEARP:
					m_logger.LogInfo("DeleteARP action received.", LogCat.PDUObject);
					ret = HandleDeleteARPAction(action.ARPKey);
					break;
                //CREATESHORTCUT
				case PDUEngineActionType.CREATESHORTCUT:
					m_logger.LogInfo("CreateShortcut action received.", LogCat.PDUObject);
					ret = HandleCreateShortcutAction(action.ShortcutName, action.ShortcutLocName, action.ShortcutDestination, action.ShortcutExecutuable, action.ShortcutExecutuableParams, action.ShortcutHoverDescription, action.ShortcutLocHoverDescription);
					break;
                //DELETESHORTCUT
				case PDUEngineActionType.DELETESHORTCUT:
					m_logger.LogInfo("DeleteShortcut action received.", LogCat.PDUObject);
					ret = HandleDeleteShortcutAction(action.ShortcutName, action.ShortcutLocName, action.ShortcutDestination);
					break;
                case PDUEngineActionType.TOOLBARCHECK:
					m_logger.LogInfo("HandleInstallToolbarCheck action received.", LogCat.PDUObject);
					ret = HandleInstallToolbarCheckAction(pduDataPath, action.InstallToolbarCheckCommand, action.InstallToolbarCheckArguments);
					break;
                case PDUEngineActionType.SERVICE:
                    m_logger.LogInfo("Service action received.", LogCat.PDUObject);
                    ret = HandleServiceAction(action.ServiceName, action.ServiceCommand);
                    break;
				default:
					ret = ReturnStatusType.FinishedFailError;
					m_logger.LogInfo("Unsupported ActionType (For this Engine): " + action.ActionType, LogCat.PDUObject);
					m_logger.LogInfo("  Returning an Error.", LogCat.PDUObject);
					break;
			}

			#region Fire Progress Bar Event
			if (sed != null)
			{
				sed.CurrentStatus = ret;
				FireStatusEvent(base.PDUEngineName, sed);
			}
			#endregion
			
			return ret;
		}
		#region action "adapters"
		
		#region shortcut actions
		/// <summary>
		/// Resolves the link name the same way HandleCreateShortcutAction does, then deletes it
		/// from the destination folder. Every return path yields SuccessContinue, so missing
		/// parameters, an empty folder path or a failed delete are only logged and never fail the
		/// phase.
		/// </summary>
		private ReturnStatusType HandleDeleteShortcutAction(string shortcutName, string shortcutLocName, ShortcutDestinationType shortcutDestination)
		{
			m_logger.LogInfo("HandleDeleteShortcutAction for: " + shortcutName, LogCat.PDUObject);
			
			string shortcutNameToUse;
			string linkNameToUse;
			string folderPath;

			#region Param Checks
			if (string.IsNullOrEmpty(shortcutName))
			{
				m_logger.LogWarning("shortcutName null or empty.", LogCat.PDUObject);
				return ReturnStatusType.SuccessContinue;
			}

			if (((object)shortcutDestination).IsNull())
			{
				m_logger.LogWarning("shortcutDestination is null.", LogCat.PDUObject);
				return ReturnStatusType.SuccessContinue;
			}
			#endregion
			
			//Look for localized string.
			string locString = m_stringLookup.GetString(shortcutLocName);
			
			if (!string.IsNullOrEmpty(locString))
			{
				shortcutNameToUse = locString;
				m_logger.LogInfo("Using localized string for shortcut name: " + shortcutNameToUse, LogCat.PDUObject);
			}
			else
			{
				m_logger.LogWarning("Unable to retrieve a localized string for " + shortcutLocName + ", so using shortcutName: " + shortcutName, LogCat.PDUObject);
				shortcutNameToUse = shortcutName;
			}

			// Example: with no localized string for shortcutLocName and a shortcutName of Scan,
			// the link name is Scan.lnk.
			linkNameToUse = shortcutNameToUse + ".lnk";
			
			folderPath = CreateShortcutFolderPath(shortcutDestination);
			if (string.IsNullOrEmpty(folderPath))
			{
				m_logger.LogWarning("Create shortcut failed: folderPath was null or empty", LogCat.PDUObject);
				return ReturnStatusType.SuccessContinue;
			}
			
			// Only deletion passes a folder level; HandleCreateShortcutAction gives CreateShortcut
			// none.
			int folderLevel = DetermineFolderLevel(shortcutDestination);
			if (m_shortcut.DeleteShortcut(folderPath, linkNameToUse, folderLevel))
			{
				m_logger.LogInfo("Successfully deleted shortcut: FolderPath = " + folderPath + ", LinkName = " + linkNameToUse, LogCat.PDUObject);
				return ReturnStatusType.SuccessContinue;
			}
			else
			{
				m_logger.LogWarning("Delete shortcut failed: FolderPath = " + folderPath + ", LinkName = " + linkNameToUse, LogCat.PDUObject);
				return ReturnStatusType.SuccessContinue;
			}
		}
		
		/// <summary>
		/// Checks parameters, resolves a localized name and hover text, builds the destination
		/// folder and creates the link. An executable of nop in any letter case does nothing. As
		/// with deletion, every return path yields SuccessContinue, so shortcut problems never fail
		/// a phase.
		/// </summary>
		private ReturnStatusType HandleCreateShortcutAction(string shortcutName, string shortcutLocName, ShortcutDestinationType shortcutDestination, string shortcutExecutuable, string shortcutExecutuableParams, string shortcutHoverDescription, string shortcutLocHoverDescription)
		{
			m_logger.LogInfo("HandleCreateShortcutAction for: " + shortcutName, LogCat.PDUObject);
			
			string shortcutNameToUse;
			string linkNameToUse;
			string hoverDescriptionToUse;
			string folderPath;

			#region Param Checks
			if (string.IsNullOrEmpty(shortcutName))
			{
				m_logger.LogWarning("shortcutName null or empty.", LogCat.PDUObject);
				return ReturnStatusType.SuccessContinue;
			}

			if (((object)shortcutDestination).IsNull())
			{
				m_logger.LogWarning("shortcutDestination is null.", LogCat.PDUObject);
				return ReturnStatusType.SuccessContinue;
			}

			if (string.IsNullOrEmpty(shortcutExecutuable))
			{
				m_logger.LogWarning("shortcutExecutuable null or empty.", LogCat.PDUObject);
				return ReturnStatusType.SuccessContinue;
			}

			if (shortcutExecutuable.Equals("nop", StringComparison.OrdinalIgnoreCase))
			{
				m_logger.LogInfo("NOP CreateShortcut received.  No action taken.", LogCat.PDUObject);
				return ReturnStatusType.SuccessContinue;
			}
			#endregion
			
			//Look for localized string.
			string locString = m_stringLookup.GetString(shortcutLocName);
			
			if (!string.IsNullOrEmpty(locString))
			{
				shortcutNameToUse = locString;
				m_logger.LogInfo("Found " + shortcutLocName + ". Using localized string for shortcut name: " + shortcutNameToUse, LogCat.PDUObject);
			}
			else
			{
				m_logger.LogWarning("Unable to retrieve a localized string for " + shortcutLocName + ", so using shortcutName: " + shortcutName, LogCat.PDUObject);
				shortcutNameToUse = shortcutName;
			}
			
			// Hover text falls back in order: the localized string, then the raw
			// shortcutHoverDescription, then an empty string, so CreateShortcut is never handed
			// null for it.
			locString = m_stringLookup.GetString(shortcutLocHoverDescription);
			
			if (!string.IsNullOrEmpty(locString))
			{
				hoverDescriptionToUse = locString;
				m_logger.LogInfo("Using localized string for shortcut hover description: " + hoverDescriptionToUse, LogCat.PDUObject);
			}
			else
			{
				if (!string.IsNullOrEmpty(shortcutHoverDescription))
				{
					hoverDescriptionToUse = shortcutHoverDescription;
					m_logger.LogWarning("Unable to retrieve a localized string for " + shortcutLocHoverDescription + ", so using shortcutHoverDescription: " + shortcutHoverDescription, LogCat.PDUObject);
				}
				else
				{
					hoverDescriptionToUse = string.Empty;
					m_logger.LogWarning("No HoverDescription provided for shortcut: " + shortcutName, LogCat.PDUObject);
				}
				
			}

			linkNameToUse = shortcutNameToUse + ".lnk";
			
			folderPath = CreateShortcutFolderPath(shortcutDestination);
			if (string.IsNullOrEmpty(folderPath))
			{
				m_logger.LogWarning("Create shortcut failed: folderPath was null or empty", LogCat.PDUObject);
				return ReturnStatusType.SuccessContinue;
			}
			
			// The executable and its parameters go to CreateShortcut as given; only the name gets
			// the localized form and the .lnk suffix.
			if (m_shortcut.CreateShortcut(folderPath, linkNameToUse, shortcutExecutuable, shortcutExecutuableParams, hoverDescriptionToUse))
			{
				m_logger.LogInfo("Successfully created shortcut: FolderPath = "
					+ folderPath + ", LinkName = " + linkNameToUse
					+ ", Exe = " + shortcutExecutuable, LogCat.PDUObject);
				return ReturnStatusType.SuccessContinue;
			}
			else
			{
				m_logger.LogWarning("Create shortcut failed: FolderPath = "
					+ folderPath + ", LinkName = " + linkNameToUse
					+ ", Exe = " + shortcutExecutuable, LogCat.PDUObject);
				return ReturnStatusType.SuccessContinue;
			}
		}
		#endregion
		
		#region ARP actions
        /// <summary>
        /// This method handles deleting ARP.  The optional passed in
        /// registryArpKey value will be used during the delete, but if not passed in,
        /// the InstallerConfig.ProductInfo.InstanceID value wil be used instead.
        /// If neither the passed in value, or InstallerConfig.ProductInfo.InstanceID
        /// exist, an error will be returned.
        /// </summary>
		private ReturnStatusType HandleDeleteARPAction(string arpKey)
		{
			m_logger.LogInfo("ARPKey: " + arpKey, LogCat.PDUObject);

            string registryArpKeyToUse;
            bool paramProvided = !string.IsNullOrEmpty(arpKey);
			if (paramProvided)
			{
                registryArpKeyToUse = arpKey;
			}
			else
			{
                //Param not provided, use InstallerConfig.ProductInfo.InstanceID
                if (string.IsNullOrEmpty(m_installerConfig.ProductInfo.InstanceID))
				{
					m_logger.LogError("InstanceID not specified in InstallerConfig, cannot DeleteARP", LogCat.PDUObject);
					return ReturnStatusType.FinishedFailError;
				}
				// Example: an InstanceID of ABC-123 gives the key {ABC-123}. Because the default
				// is wrapped in braces, the nop check below can only match a key passed explicitly
				// as arpKey.
				registryArpKeyToUse = "{" + m_installerConfig.ProductInfo.InstanceID + "}";
				m_logger.LogInfo("Key using default: " + registryArpKeyToUse, LogCat.PDUObject);
			}
			
			ReturnStatusType retVal;
			if(registryArpKeyToUse.Equals("nop", StringComparison.OrdinalIgnoreCase))
			{
				m_logger.LogInfo("NOP DeleteARP Key received.  No action taken.", LogCat.PDUObject);
				retVal = ReturnStatusType.SuccessContinue;
			}
			else
			{
				retVal = _mRegistryManipulator.DeleteARP(registryArpKeyToUse);
				// FinishedFailNotError from the registry layer is turned into SuccessContinue, so
				// that status does not count as a failure in any phase; every other result is
				// returned unchanged.
				if (retVal.Equals(ReturnStatusType.FinishedFailNotError))
				{
					retVal = ReturnStatusType.SuccessContinue;
				}
			}
			m_logger.LogInfo("Returning: " + retVal, LogCat.PDUObject);
			return retVal;
		}
		
		/// <summary>
		/// Builds an uninstall registry entry from the action's key, display name and publisher,
		/// falling back to InstallerConfig values for each, plus the configured uninstall command.
		/// A missing InstanceID, ProgramGroupTitle or uninstall command fails with
		/// FinishedFailError. A missing Manufacturer falls back to a fixed publisher name, and a
		/// missing InstanceVersion to an empty version.
		/// </summary>
		private ReturnStatusType HandleCreateARPAction(string arpKey, string arpPublisher, string arpDisplayName)
		{
			m_logger.LogInfo("ARPKey: " + arpKey, LogCat.PDUObject);
			m_logger.LogInfo("ARPDisplayName: " + arpDisplayName, LogCat.PDUObject);
			m_logger.LogInfo("ARPPublisher: " + arpPublisher, LogCat.PDUObject);

			string registryArpKeyToUse = "";
			string registryArpDisplayNameToUse = "";
			string registryArpPublisherToUse = "";
			string registryArpVersionToUse = "";

            bool paramProvided = !string.IsNullOrEmpty(arpKey);
			if (paramProvided)
			{
                registryArpKeyToUse = arpKey;
			}
			else
			{
                //Param not provided, use InstallerConfig.ProductInfo.InstanceID
                if (string.IsNullOrEmpty(m_installerConfig.ProductInfo.InstanceID))
				{
					m_logger.LogError("InstanceID not specified in InstallerConfig, cannot CreateARP", LogCat.PDUObject);
					return ReturnStatusType.FinishedFailError;
				}
				registryArpKeyToUse = "{" + m_installerConfig.ProductInfo.InstanceID + "}";
				m_logger.LogInfo("Key using default: " + registryArpKeyToUse, LogCat.PDUObject);
			}
			
			if(registryArpKeyToUse.Equals("nop", StringComparison.OrdinalIgnoreCase))
			{
				m_logger.LogInfo("NOP CreateARP Key received.  No action taken.", LogCat.PDUObject);
				return ReturnStatusType.SuccessContinue;
			}

            // Read before the display-name and publisher fallbacks but checked only at the end, so
            // a config missing both the title and the uninstall command reports the title error
            // first.
            string registryUninstallExeString = m_installerConfig.InstallationInfo.PreloadExeString;
            string registryUninstallArgsString = m_installerConfig.InstallationInfo.UninstallArgsString;

            paramProvided = !string.IsNullOrEmpty(arpDisplayName);
			if (paramProvided)
			{
                registryArpDisplayNameToUse = arpDisplayName;
			}
			else
			{
                //Param not provided, use InstallerConfig.ProductInfo.ProgramGroupTitle
				if (string.IsNullOrEmpty(m_installerConfig.ProductInfo.ProgramGroupTitle))
				{
					m_logger.LogError("ProgramGroupTitle not specified in InstallerConfig, cannot CreateARP", LogCat.PDUObject);
					return ReturnStatusType.FinishedFailError;
				}
				registryArpDisplayNameToUse = m_installerConfig.ProductInfo.ProgramGroupTitle;
				m_logger.LogInfo("DisplayName using default: " + registryArpDisplayNameToUse, LogCat.PDUObject);
			}


            paramProvided = !string.IsNullOrEmpty(arpPublisher);
			if (paramProvided)
			{
                registryArpPublisherToUse = arpPublisher;
			}
			else
			{
                //Param not provided, use InstallerConfig.InstallationInfo.Manufacturer
				if ((m_installerConfig.InstallationInfo.Manufacturer == null) || (m_installerConfig.InstallationInfo.Manufacturer.Length == 0))
				{
					m_logger.LogWarning("Manufacturer not specified in InstallerConfig, using Example Imaging Company", LogCat.PDUObject);
					registryArpPublisherToUse = "Example Imaging Company";
				}
				else
				{
					registryArpPublisherToUse = m_installerConfig.InstallationInfo.Manufacturer;
					m_logger.LogInfo("Publisher using default: " + registryArpPublisherToUse, LogCat.PDUObject);
				}
			}
			
			if (!string.IsNullOrEmpty(m_installerConfig.ProductInfo.InstanceVersion))
			{
                registryArpVersionToUse = m_installerConfig.ProductInfo.InstanceVersion;
			}
			

			// The uninstall executable and its arguments must both be non-empty; if either is
			// missing, no registry write is attempted. The registry layer's result is returned as
			// is, unlike HandleDeleteARPAction, which softens FinishedFailNotError.
			if (registryUninstallExeString != null
				&& registryUninstallExeString.Length > 0
				&& registryUninstallArgsString != null
				&& registryUninstallArgsString.Length > 0)
			{
				return _mRegistryManipulator.CreateARP(registryArpKeyToUse,
					registryArpDisplayNameToUse,
					registryUninstallExeString,
					registryUninstallArgsString,
					registryArpPublisherToUse,
					registryArpVersionToUse);
			}
			else
			{
				m_logger.LogError("Could not create Arp, UninstallExeString not valid: " + registryUninstallExeString, LogCat.PDUObject);
				m_logger.LogError("Could not create Arp, UninstallArgsString not valid: " + registryUninstallArgsString, LogCat.PDUObject);
				return ReturnStatusType.FinishedFailError;
			}
		}
		#endregion
		
		#region copy/delete actions
		/// <summary>
		/// Supports two modes: a single-file copy when both file paths are given, or a directory
		/// copy filtered by copyFilesInclude when the source dir, target dir and include pattern
		/// are all given. A source dir of nop in any letter case succeeds without copying. Anything
		/// else, or a failed copy, returns FinishedFailError.
		/// </summary>
		private ReturnStatusType HandleCopyFilesAction(string copyFilesSourceDir, string copyFilesToDir, string copyFilesInclude, string copyFilesSourceFile, string copyFilesToFile)
		{
			m_logger.LogInfo("CopyFilesSourceDir: " + copyFilesSourceDir, LogCat.PDUObject);
			m_logger.LogInfo("CopyFilesToDir: " + copyFilesToDir, LogCat.PDUObject);
			m_logger.LogInfo("CopyFilesInclude: " + copyFilesInclude, LogCat.PDUObject);
			
			m_logger.LogInfo("CopyFilesSourceFile: " + copyFilesSourceFile, LogCat.PDUObject);
			m_logger.LogInfo("CopyFilesToFile: " + copyFilesToFile, LogCat.PDUObject);
			
			if (copyFilesSourceDir != null
				&& copyFilesSourceDir.Equals("nop", StringComparison.OrdinalIgnoreCase))
			{
				m_logger.LogInfo("NOP CopyFiles command received.  No action taken.", LogCat.PDUObject);
				return ReturnStatusType.SuccessContinue;
			}
			
			bool copySucceeded = false;
			
			// The file pair wins when both pairs are filled, and the directory fields are then
			// ignored; for example, setting both file paths and all three directory fields copies
			// only the single file.
			if (copyFilesSourceFile != null
				&& copyFilesSourceFile.Length > 0
				&& copyFilesToFile != null
				&& copyFilesToFile.Length > 0)
			{
				copySucceeded = m_fileManipulator.Copy(copyFilesSourceFile, copyFilesToFile);
			}
			else if (copyFilesSourceDir != null
					 && copyFilesSourceDir.Length > 0
					 && copyFilesToDir != null
					 && copyFilesToDir.Length > 0
					 && copyFilesInclude != null
					 && copyFilesInclude.Length > 0)
			{
				copySucceeded = m_fileManipulator.Copy(copyFilesSourceDir, copyFilesToDir, copyFilesInclude);
			}
			else
			{
				m_logger.LogError("Improper CopyFiles Specified, files not Copied.", LogCat.PDUObject);
			}
			
			if (copySucceeded)
			{
				return ReturnStatusType.SuccessContinue;
			}
			else
			{
				return ReturnStatusType.FinishedFailError;
			}
			
		}

		/// <summary>
		/// A non-empty file path takes precedence over dir. A dir of nop in any letter case returns
		/// success before either is looked at, even if file is set. Neither value given, or a
		/// failed delete, returns FinishedFailError.
		/// </summary>
		private ReturnStatusType HandleDeleteFilesAction(string dir, string file)
		{
			m_logger.LogInfo("DeleteFilesDir: " + dir, LogCat.PDUObject);
			m_logger.LogInfo("DeleteFilesFile: " + file, LogCat.PDUObject);

			if (dir != null && dir.Equals("nop", StringComparison.OrdinalIgnoreCase))
			{
				m_logger.LogInfo("NOP DeleteFilesDir command received.  No action taken.", LogCat.PDUObject);
				return ReturnStatusType.SuccessContinue;
			}

			bool deleteSucceeded = false;

			if (file != null && file.Length > 0)
			{
				deleteSucceeded = m_fileManipulator.DeleteFile(file);
			}
			else if (dir != null && dir.Length > 0)
			{
				deleteSucceeded = m_fileManipulator.DeleteDir(dir, false, true);
			}				
			else
			{
				m_logger.LogError("Improper DeleteFiles Specified, files not Deleted.", LogCat.PDUObject);
			}
			
			if (deleteSucceeded)
			{
				return ReturnStatusType.SuccessContinue;
			}
			else
			{
				return ReturnStatusType.FinishedFailError;
			}
			
		}
		#endregion
		
		#region HandleMSIExecAction, HandleProcessStartAction
		/// <summary>
		/// Builds an msiexec argument line from the configured command plus optional LANG, PORT and
		/// TRANSFORMS properties, passes it with path to the MSI wrapper, and maps the wrapper's
		/// result. Example: the command /i a.msi with LCID 1033, port name P1 and an existing
		/// transform gives /i a.msi LANG=1033 PORT="P1" TRANSFORMS=1033.mst.
		/// </summary>
		private ReturnStatusType HandleMSIExecAction(string path, string command, bool appendLangParam, int testReturnErrorCodeValue, bool appendPortParam, bool appendTransformParam, bool retryOn1638Error)
		{
			ReturnStatusType ret = ReturnStatusType.FinishedFailError;

			m_logger.LogInfo("MSIExec command: " + command, LogCat.PDUObject);

            #region Check for nop
			// The test compares the whole command after upper-casing, so nop and Nop also skip the
			// run and return success.
			if (command.ToUpperInvariant().Equals("NOP"))
			{
				m_logger.LogInfo("NOP MSIExec command received.  No action taken.", LogCat.PDUObject);
				return ReturnStatusType.SuccessContinue;
			}
            #endregion

            StringBuilder sb = new StringBuilder(command);
			
            #region Append LANG param (if needed).
			m_logger.LogInfo("appendLangParam = " + appendLangParam, LogCat.PDUObject);
			if (appendLangParam)
			{
                sb.Append(" ").Append("LANG=").Append(m_localizationInfo.LCID);
                m_logger.LogInfo("Command line arguments updated to include LCID.", LogCat.PDUObject);
            }

		    #endregion

            #region Append PORT parameter (if needed).
            
            if (appendPortParam)
            {
                m_logger.LogInfo("We were asked to append the port name to the command line.", LogCat.PDUObject);
                if (PrinterPort != null)
                {
                    if (!string.IsNullOrEmpty(PrinterPort.PortName))
                    {
                        // Double quotes inside the port name are doubled so the value stays one
                        // quoted property; a name My"Port becomes PORT="My""Port". A null
                        // PrinterPort or an empty PortName appends nothing and does not fail the
                        // action.
                        sb.Append(" ").Append("PORT=\"").Append(PrinterPort.PortName.Replace("\"", "\"\"")).Append("\"");
                        m_logger.LogInfo("Command line arguments updated to include Portname.", LogCat.PDUObject);
                    }
                    else
                    {
                        m_logger.LogInfo("Portname is null or empty.  PORT parameter not appended.", LogCat.PDUObject);
                    }
                }
                else
                {
                    m_logger.LogInfo("We were asked to append the Port Name, but we can't because the PrinterPort is null", LogCat.PDUObject);
                }
            }

            #endregion

            #region Append TRANSFORM parameter (if needed).
			//We need the transform if we changed the Presentation upgrade from MUI to True MUI
			//so that all the features end up in right place in registry.
			m_logger.LogInfo("appendTransformParam = " + appendTransformParam, LogCat.PDUObject);
			if (appendTransformParam)
			{
				if (path != null)
				{
					int lcid = m_localizationInfo.LCID;
					// The absolute transform path is path followed directly by the LCID and .mst,
					// with no separator added, so path must end with a directory separator; for
					// example, C:\pkg\ with LCID 1033 checks C:\pkg\1033.mst.
					StringBuilder sbTransform = new StringBuilder(path);
                    sbTransform.Append(lcid).Append(".mst");
					string absoluteTransformPath = sbTransform.ToString();
					
					if (m_fileManipulator.Exists(absoluteTransformPath))
					{
						//We need a relative path when adding the TRANSFORMS parameter to MSIExec
						string relativeTransformPath = lcid + ".mst";
						
						// Only the relative name goes on the command line. A missing transform
						// file is logged and skipped rather than failing the MSI run, and a null
						// path likewise skips TRANSFORMS.
						sb.Append(" ").Append("TRANSFORMS=").Append(relativeTransformPath);
						m_logger.LogInfo("Command line arguments updated to include TRANSFORMS.", LogCat.PDUObject);
					}
                    else
                    {
                        m_logger.LogWarning("Transform File does not exist, so don't include so we don't cause a Fail", LogCat.PDUObject);
						m_logger.LogInfo("Determined Path for Transform to be: " + absoluteTransformPath, LogCat.PDUObject);
                    }
				}
				else
				{
					m_logger.LogError("We were asked to include TRANSFORMS, but cannot due to the PDUDataPath not being set for this PDUEngine.", LogCat.PDUObject);
				}
			}

            #endregion
			
			command = sb.ToString();

            #region Setup Process & MSIExec Variables.
			m_logger.LogInfo("Current Directory: = " + Directory.GetCurrentDirectory(), LogCat.PDUObject);
			m_logger.LogInfo("Setting up ProcessStart:  ", LogCat.PDUObject);
			m_logger.LogInfo("   path = " + path, LogCat.PDUObject);
			m_logger.LogInfo("   command = msiexec.exe", LogCat.PDUObject);
			m_logger.LogInfo("   arguments = " + command, LogCat.PDUObject);
            #endregion

            #region Handle MSIExecAction with return checking
		    // Success and Reboot both let the phase continue, and Error fails it; a wrapper result
		    // outside these three cases leaves ret at its FinishedFailError default.
		    switch(m_msiExecWrapper.MSIExecAction(path, command, testReturnErrorCodeValue, retryOn1638Error))
            {
                //SUCCESS
                case MSIReturnStatusType.Success:
                    ret = ReturnStatusType.SuccessContinue;
                break;
                //REBOOT
                case MSIReturnStatusType.Reboot:
                    m_isRebootNeeded = true;
                    ret = ReturnStatusType.SuccessContinue;
                break;
                //ERROR
                case MSIReturnStatusType.Error:
                    ret = ReturnStatusType.FinishedFailError;
                break;
            }
			#endregion
			
			return ret;
		}
		
        /// <summary>
        /// Launches command with arguments from path, optionally waiting and comparing the exit
        /// code. It fails only when it both waits and checks the return, and the exit code differs
        /// from expectedReturnValue. Without waiting, it reports SuccessContinue as soon as Start
        /// returns. Exceptions from Setup or Start are not caught here.
        /// </summary>
        private ReturnStatusType HandleProcessStartAction(string path, string command, string arguments, bool waitForReturn, bool checkReturn, int expectedReturnValue, bool passInstallData)
		{
			ReturnStatusType ret = ReturnStatusType.SuccessContinue;
			
			m_logger.LogInfo("CreateProcess command: " + command, LogCat.PDUObject);
			m_logger.LogInfo("Current Directory: = " + Directory.GetCurrentDirectory(), LogCat.PDUObject);
			m_logger.LogInfo("Setting up ProcessStart:  ", LogCat.PDUObject);
			m_logger.LogInfo("   path = " + path, LogCat.PDUObject);
			m_logger.LogInfo("   command = " + command, LogCat.PDUObject);
            if (passInstallData)
            {
                // InstallDataArguments is appended with no separator, so arguments needs a
                // trailing space, or the data must start with one, to keep them apart; a null
                // arguments string simply becomes the install data.
                arguments += m_installData.InstallDataArguments;
            }
			m_logger.LogInfo("   arguments = " + arguments, LogCat.PDUObject);
			
			// The NOP check runs after the install data was appended and logged, so a NOP action
			// still logs its full argument line.
			if (command.ToUpperInvariant().Equals("NOP"))
			{
				m_logger.LogInfo("NOP CreateProcess command received.  No action taken.", LogCat.PDUObject);
				m_logger.LogInfo("Returning: " + ret, LogCat.PDUObject);
				return ret;
			}
			
			m_logger.LogInfo("Calling processStart.Start()...", LogCat.PDUObject);
			//Need to remove the trailing space from the command line,
			//or it won't work.
			if (arguments.IsNotNull() && arguments.EndsWith(" ")) 
			{
				// Only one trailing space is removed: "/s " becomes "/s", while "/s  " keeps one
				// space.
				arguments = arguments.Remove(arguments.Length-1);
			}
			m_processStart.Setup(path, command, arguments);
			m_processStart.Start();	
			
            #region Wait for return if needed
			if (waitForReturn)
			{
				m_processStart.WaitForCompletion();
				if (checkReturn)
				{
					int returnVal = m_processStart.GetReturnValue();
				    if (returnVal.Equals(expectedReturnValue))
				    {
						m_logger.LogInfo(command + " returned expected value: " + returnVal, LogCat.PDUObject);
				    }
				    else
				    {
					    m_logger.LogError(command + " failed.  return value: " + returnVal, LogCat.PDUObject);
					    ret = ReturnStatusType.FinishedFailError;
				    }
				}
                else
                {
                    m_logger.LogInfo("Not checking return value.", LogCat.PDUObject);
                }
			}
            else
            {
                m_logger.LogInfo("Not waiting for return.", LogCat.PDUObject);
            }
			#endregion
			
			m_logger.LogInfo("Returning: " + ret, LogCat.PDUObject);
			return ret;
		}
		
		/// <summary>
		/// Runs the toolbar check program and sets the base IncludeToolbar flag from its result. A
		/// NOP command or an exit code of 0 sets the flag true and returns SuccessContinue. A
		/// nonzero exit code or an exception while running sets it false and returns
		/// FinishedFailNotError, which EvaluateSystemChecks treats as a reason to deselect the
		/// toolbar package. No path here returns FinishedFailError.
		/// </summary>
		private ReturnStatusType HandleInstallToolbarCheckAction(string path, string command, string arguments)
		{
			ReturnStatusType ret = ReturnStatusType.SuccessContinue;
			m_logger.LogInfo("Setting up HandleInstallToolbarCheck:  ", LogCat.PDUObject);
			m_logger.LogInfo("Current Directory: = " + Directory.GetCurrentDirectory(), LogCat.PDUObject);
			m_logger.LogInfo("   path = " + path, LogCat.PDUObject);
			m_logger.LogInfo("   command = " + command, LogCat.PDUObject);
			m_logger.LogInfo("   arguments = " + arguments, LogCat.PDUObject);
            
			// Setup runs before the NOP test, so it is called even for a NOP command, but Start is
			// not.
			m_processStart.Setup(path, command, arguments);
				
	        //Sometimes the ToolBar will exist in setup.xml but the
	        //program we are checking for does not exist.  In this case
	        //we don't want to return an error to the setup UI.  Instead,
	        //we want to set the IsToolbar flag to false so the
	        //UI does not display it.
			
			if(command.ToUpperInvariant().Equals("NOP"))
			{
				m_logger.LogInfo("HandleInstallToolbarCheckAction: NOP command received.  No action taken.", LogCat.PDUObject);
				base.IncludeToolbar = true;
			}
			else
			{
				m_logger.LogInfo("HandleInstallToolbarCheckAction: Calling processStart.Start()...", LogCat.PDUObject);
				try
				{
					m_processStart.Start();	
					m_processStart.WaitForCompletion();
					int returnVal = m_processStart.GetReturnValue();
					if (returnVal.Equals(0))
					{
						m_logger.LogInfo(command + " returned expected value in HandleInstallToolbarCheckAction: " + returnVal, LogCat.PDUObject);
						m_logger.LogInfo("     Setting IncludeToolbar = true", LogCat.PDUObject);
						base.IncludeToolbar = true;
					}
					else
					{
						m_logger.LogInfo(command + " failed.  Return value in HandleInstallToolbarCheckAction: " + returnVal, LogCat.PDUObject);
						m_logger.LogInfo("     Setting IncludeToolbar = false", LogCat.PDUObject);
						base.IncludeToolbar = false;
						ret = ReturnStatusType.FinishedFailNotError;
					}
				}
				catch (Exception ex)
				{
					m_logger.LogError("Exception caught while launching Toolbar wrapper: " + ex.Message, LogCat.PDUObject);
					m_logger.LogInfo("This execption will just be logged, and not returned as an error.", LogCat.PDUObject);
					m_logger.LogInfo("IncludeToolbar set to false.", LogCat.PDUObject);
					base.IncludeToolbar = false;
					ret = ReturnStatusType.FinishedFailNotError;
				}
			}
			m_logger.LogInfo("HandleInstallToolbarCheckAction returning: " + ret, LogCat.PDUObject);
			return ret;
		}
		#endregion 
		#endregion
		
		/// <summary>
		/// Maps a destination to a folder: plain special folders for Startup, Desktop and
		/// StartMenu, and IXVEVO or IXVEVO\&lt;ProgramGroupTitle&gt; under Programs or Desktop for
		/// the folder variants. Returns an empty string when ProgramGroupTitle is missing, when
		/// path building throws, or for any other value; both shortcut handlers treat empty as
		/// log-and-succeed.
		/// </summary>
		private string CreateShortcutFolderPath(ShortcutDestinationType shortcutDestination)
		{
			switch (shortcutDestination)
			{
				case ShortcutDestinationType.AllUsersStartup:
					return Environment.GetFolderPath(Environment.SpecialFolder.Startup);
				
				case ShortcutDestinationType.AllUsersProgramGroup:
					if (string.IsNullOrEmpty(m_installerConfig.ProductInfo.ProgramGroupTitle))
					{
						m_logger.LogWarning("ProductInfo.ProgramGroupTitle null or empty.", LogCat.PDUObject);
						return string.Empty;
					}
					
					try
					{
						// Example: a ProgramGroupTitle of Scanner Tools gives
						// Programs\IXVEVO\Scanner Tools, the same folder Uninstall later removes
						// when empty.
						return Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Programs), "IXVEVO"), m_installerConfig.ProductInfo.ProgramGroupTitle);
					}
					catch(Exception ex1)
					{
						m_logger.LogWarning("Exception thrown while creating FolderPath:" + ex1, LogCat.PDUObject);
						return string.Empty;
					}
					
				case ShortcutDestinationType.AllUsersProgramFolder:
					try
					{
						return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Programs), "IXVEVO");
					}
					catch(Exception ex2)
					{
						m_logger.LogWarning("Exception thrown while creating FolderPath:" + ex2, LogCat.PDUObject);
						return string.Empty;
					}
					
				case ShortcutDestinationType.AllUsersDesktop:
					return Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
				
				case ShortcutDestinationType.AllUsersDesktopFolder:
					if (string.IsNullOrEmpty(m_installerConfig.ProductInfo.ProgramGroupTitle))
					{
						m_logger.LogWarning("ProductInfo.ProgramGroupTitle null or empty.", LogCat.PDUObject);
						return string.Empty;
					}
					
					try
					{
						return Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Desktop), "IXVEVO"), m_installerConfig.ProductInfo.ProgramGroupTitle);
					}
					catch(Exception ex2)
					{
						m_logger.LogWarning("Exception thrown while creating FolderPath:" + ex2, LogCat.PDUObject);
						return string.Empty;
					}
					
				case ShortcutDestinationType.AllUsersStartMenu:
					return Environment.GetFolderPath(Environment.SpecialFolder.StartMenu);
	
				default:
					m_logger.LogError("Invalid value in XML for shortcutDestination: " + shortcutDestination, LogCat.PDUObject);
					return string.Empty;
			}
		}
		/// <summary>
		/// The level equals the number of folders CreateShortcutFolderPath appends below the
		/// special folder: 2 for IXVEVO\&lt;ProgramGroupTitle&gt;, 1 for IXVEVO, and 0 for the
		/// plain folders. Values without a case log an error and fall back to 0.
		/// </summary>
		private int DetermineFolderLevel(ShortcutDestinationType shortcutDestination)
		{
			switch (shortcutDestination)
			{
				case ShortcutDestinationType.AllUsersStartup:
				case ShortcutDestinationType.AllUsersDesktop:
				case ShortcutDestinationType.AllUsersStartMenu:
					return 0;
					
				case ShortcutDestinationType.AllUsersProgramGroup:
				case ShortcutDestinationType.AllUsersDesktopFolder:
					return 2;
					
				case ShortcutDestinationType.AllUsersProgramFolder:
					return 1;
					
				default:
					m_logger.LogError("Invalid value in XML for shortcutDestination: " + shortcutDestination, LogCat.PDUObject);
					m_logger.LogError("Returning 0 for shortcut folder level", LogCat.PDUObject);
					return 0;
			}
		}

		#region MessageHandlers
		/// <summary>
		/// Copies the delegate to a local before the null check, so a handler removed on another
		/// thread between the check and the call cannot cause a null invocation. The sender passed
		/// to listeners is the engine name string, not this object. The event args are the
		/// package's shared sed, which ProcessAction changes between calls.
		/// </summary>
		private void FireStatusEvent(string sender, StatusEventData statusData)
		{
			EventHandler handler = this.StatusEvent;
			if (handler != null)
			{
				handler(sender, statusData);
			}
		}
		#endregion
		#endregion
		
    }
}
