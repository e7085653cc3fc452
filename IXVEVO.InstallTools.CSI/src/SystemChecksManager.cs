/*
 * Decides, from configured lists of condition expressions, whether the current machine blocks
 * installation, is supported, or must take a minimum install. Each list item's Name is passed as
 * an expression to the injected IConditionChecker. Results are written to the logger, and failures
 * meant for the user go through IUserErrors with the item's ErrorMessage. The three lists are
 * settable properties, so a caller assigns them before calling the check methods. A null list, or
 * a checker reporting empty, is logged as nothing to check and yields not blocked, supported and
 * not minimum-only.
 */
using System;
using System.Collections.Generic;
using IXVEVO.CommonTools.CSI;

namespace IXVEVO.InstallTools.CSI
{
    public class SystemChecksManager : ISystemChecksManager
    {

        #region Private Data Members

        private readonly ILogger m_logger;
        private readonly IConditionChecker m_conditionChecker;
        private readonly IUserErrors m_userErrors;
        private readonly IElevationTools m_elevationTools;
        private readonly IInstallerParams m_installerParams;
        /// <summary>
        /// The constructor does not initialize these, so each list is null until its property is
        /// assigned.
        /// </summary>
        private List<SystemCheckConditionItem> m_blockConditions;
        private List<SystemCheckConditionItem> m_supportedConditions;
        private List<SystemCheckConditionItem> m_minimumOnlyConditions;

        #endregion

        #region Public Methods

        /// <summary>
        /// Only stores the collaborators, with no null checks, so a null argument shows up when a
        /// method first uses it.
        /// </summary>
        public SystemChecksManager(ILogger logger, IConditionChecker conditionChecker, IUserErrors userErrors, IElevationTools elevationTools, IInstallerParams installerParams)
        {
            m_logger = logger;
            m_conditionChecker = conditionChecker;
            m_userErrors = userErrors;
            m_elevationTools = elevationTools;
            m_installerParams = installerParams;
        }

        #endregion

        #region ISystemChecksManager Members

        /// <summary>
        /// The setter keeps the caller's list object itself, so changes the caller later makes to
        /// that list are seen by the next check.
        /// </summary>
        public List<SystemCheckConditionItem> BlockCondtions
        {
            get
            {
                return m_blockConditions;
            }
            set
            {
                m_blockConditions = value;
            }
        }

        public List<SystemCheckConditionItem> SupportedConditions
        {
            get
            {
                return m_supportedConditions;
            }
            set
            {
                m_supportedConditions = value;
            }
        }

        public List<SystemCheckConditionItem> MinimumOnlyCondtions
        {
            get
            {
                return m_minimumOnlyConditions;
            }
            set
            {
                m_minimumOnlyConditions = value;
            }
        }

        /// <summary>
        /// Returns true on the first reason to block: missing administrator rights, the first block
        /// expression that evaluates true, or an exception while evaluating one. Items after a hit
        /// are not evaluated.
        /// </summary>
        public bool IsCurrentSystemBlocked()
        {
            bool reb = false;

            // Check to see if the user is running the installer with elevated privileges.
            if (!m_installerParams.CheckOption("skipAdminCheck"))
            {
                // The administrator test runs before the lists, so without elevation the method
                // returns true even when the checker is empty and no conditions are configured.
                if (!m_elevationTools.IsElevatedAndAdministrator())
                {
                    m_logger.LogError("User does not have administrator privileges.", LogCat.SystemChecks);
                    // Sets the dedicated NoAdminPrivileges error, whereas condition hits all
                    // report UserError.Unknown with the item's message.
                    m_userErrors.SetError(UserError.NoAdminPrivileges, "strErrorNoAdminPrivilegesDetails");
                    m_logger.InstallReportError(UserError.NoAdminPrivileges + " : SystemChecksManager.IsCurrentSystemBlocked()");
                    return true;
                }
            }

            // With an empty checker, all list evaluation is skipped and reb stays false, so the
            // system is not blocked.
            if (IsConditionItemsListPopulated())
            {
                // Check for blocked conditions
                if (BlockCondtions != null)
                {
                    m_logger.LogInfo("Evalutating " + BlockCondtions.Count + " Blocking Conditions...", LogCat.SystemChecks);
                    foreach (SystemCheckConditionItem item in BlockCondtions)
                    {
                        m_logger.LogInfo("Evaluating condition " + item.Name, LogCat.SystemChecks);
                        try
                        {
                            // True means the blocking situation is present. With items A (false)
                            // and B (true), A is logged as absent, B sets the user error, and the
                            // loop stops before any later item.
                            if (m_conditionChecker.EvaluateExpression(item.Name))
                            {
                                m_logger.LogInfo("Blocking Condition: '" + item.Name + "' IS present on the current system.", LogCat.SystemChecks);
                                m_logger.LogError("Error message: " + item.ErrorMessage, LogCat.SystemChecks);
                                m_userErrors.SetError(UserError.Unknown, item.ErrorMessage);
                                m_logger.InstallReportError(UserError.Unknown + " : SystemChecksManager.IsCurrentSystemBlocked()");
                                m_logger.LogInfo("User Error set: " + UserError.Unknown, LogCat.SystemChecks);
                                reb = true;
                                break;
                            }
                            else
                            {
                                m_logger.LogInfo("Blocking Condition: '" + item.Name + "' is not present on the current system.", LogCat.SystemChecks);
                            }
                        }
                        catch (Exception e)
                        {
                            // Any exception blocks: the result is true and the loop stops. Unlike
                            // a true condition, no user error is set and the message is logged at
                            // info level.
                            m_logger.LogInfo("Exception caught calling ConditionChecker.EvaluateExpression(): " + e.Message, LogCat.SystemChecks);
                            reb = true;
                            break;
                        }
                    }
                }
                else
                {
                    m_logger.LogInfo("No Blocking Conditions specified.", LogCat.SystemChecks);
                }
            }
            else
            {
                m_logger.LogInfo("No Conditions have been specified for evaluation.", LogCat.SystemChecks);
            }

            m_logger.LogInfo("Returning: " + reb.ToString(), LogCat.SystemChecks);
            return reb;
        }

        /// <summary>
        /// Passed straight through from the checker, independent of the condition lists.
        /// </summary>
        public bool IsWin2k8ServerWithoutDesktopExperience
        {
            get
            {
                return m_conditionChecker.IsWin2k8ServerWithoutDesktopExperience;
            }
        }

        /// <summary>
        /// Starts from true and needs every supported expression to evaluate true. It does not stop
        /// at the first failure: each failing item logs and sets its own user error, and only an
        /// exception ends the loop early.
        /// </summary>
        public bool IsCurrentSystemSupported()
        {
            bool reb = true;

            if (IsConditionItemsListPopulated())
            {
                // Check for required Supported conditions
                if (SupportedConditions != null)
                {
                    m_logger.LogInfo("Evalutating " + SupportedConditions.Count + " Supported Conditions...", LogCat.SystemChecks);
                    // An empty list logs a count of 0 but skips the loop and the summary, and the
                    // method returns true.
                    if (SupportedConditions.Count > 0)
                    {
                        foreach (SystemCheckConditionItem item in SupportedConditions)
                        {
                            m_logger.LogInfo("Evaluating condition " + item.Name, LogCat.SystemChecks);
                            try
                            {
                                // With items A (true), B (false) and C (false), both B and C are
                                // logged and passed to SetError in turn, and the method returns
                                // false.
                                if (!m_conditionChecker.EvaluateExpression(item.Name))
                                {
                                    m_logger.LogInfo("Required Supported Condition: '" + item.Name + "' IS NOT met on the current system.", LogCat.SystemChecks);
                                    m_logger.LogError("Error message: " + item.ErrorMessage, LogCat.SystemChecks);
                                    m_userErrors.SetError(UserError.Unknown, item.ErrorMessage);
                                    m_logger.InstallReportError(UserError.Unknown + " : SystemChecksManager.IsCurrentSystemSupported()");
                                    m_logger.LogInfo("User Error set: " + UserError.Unknown, LogCat.SystemChecks);
                                    reb = false;
                                }
                                else
                                {
                                    m_logger.LogInfo("Required Supported Condition: '" + item.Name + "' is met on the current system.", LogCat.SystemChecks);
                                }
                            }
                            catch (Exception e)
                            {
                                // An exception makes the system unsupported and stops evaluation;
                                // no user error is set for it, and later items are not checked.
                                m_logger.LogInfo("Exception caught calling ConditionChecker.EvaluateExpression(): " + e.Message, LogCat.SystemChecks);
                                reb = false;
                                break;
                            }
                        }
                        // This summary covers both outcomes that clear reb: a false expression and
                        // an exception.
                        if (reb)
                        {
                            m_logger.LogInfo("All required conditions are met on the current system.", LogCat.SystemChecks);
                        }
                        else
                        {
                            m_logger.LogInfo("One or more required conditions are NOT met on the current system.", LogCat.SystemChecks);
                        }
                    }
                }
                else
                {
                    m_logger.LogInfo("No Supported Conditions specified.", LogCat.SystemChecks);
                }
            }
            else
            {
                m_logger.LogInfo("No Conditions have been specified for evaluation.", LogCat.SystemChecks);
            }

            m_logger.LogInfo("Returning: " + reb.ToString(), LogCat.SystemChecks);
            return reb;
        }

        /// <summary>
        /// Returns true at the first expression that evaluates true. No user error is set on any
        /// path, so the result only chooses between minimum and normal install.
        /// </summary>
        public bool IsCurrentSystemMinimumOnly()
        {
            bool reb = false;

            if (IsConditionItemsListPopulated())
            {
                if (MinimumOnlyCondtions != null)
                {
                    m_logger.LogInfo("Evalutating " + MinimumOnlyCondtions.Count + " MinimumOnly Conditions...", LogCat.SystemChecks);
                    if (MinimumOnlyCondtions.Count > 0)
                    {
                        foreach (SystemCheckConditionItem item in MinimumOnlyCondtions)
                        {
                            m_logger.LogInfo("Evaluating condition " + item.Name, LogCat.SystemChecks);
                            try
                            {
                                if (m_conditionChecker.EvaluateExpression(item.Name))
                                {
                                    m_logger.LogInfo("MinimumOnly Condition: '" + item.Name + "' is met, so the current system requires a minimum install..", LogCat.SystemChecks);
                                    reb = true;
                                    break;
                                }
                            }
                            catch (Exception e)
                            {
                                // The exception stops the loop without changing the result. reb is
                                // still false here, because a true result would already have left
                                // the loop, so the method returns false.
                                m_logger.LogInfo("Exception caught calling ConditionChecker.EvaluateExpression(): " + e.Message, LogCat.SystemChecks);
                                break;
                            }
                        }
                        if (reb)
                        {
                            m_logger.LogInfo("Running on a Server OS, so going to force a minimum install.", LogCat.SystemChecks);
                        }
                        else
                        {
                            m_logger.LogInfo("Not running on a Server OS, so *not* going to force a minimum install.", LogCat.SystemChecks);
                        }
                    }
                }
                else
                {
                    m_logger.LogInfo("No MinimumOnly Conditions specified.", LogCat.SystemChecks);
                }
            }
            else
            {
                m_logger.LogInfo("No Condtions have been specified for evaluation.", LogCat.SystemChecks);
            }

            m_logger.LogInfo("IsCurrentSystemMinimumOnly returning: " + reb.ToString(), LogCat.SystemChecks);
            return reb;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// This gate is shared by all three check methods. It asks the checker rather than the
        /// lists, so configured lists are ignored while the checker reports empty.
        /// </summary>
        private bool IsConditionItemsListPopulated()
        {
            if (m_conditionChecker.IsEmpty())
            {
                return false;
            }
            return true;
        }

        #endregion

    }
}
