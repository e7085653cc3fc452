using System;
using System.Collections.Generic;
using System.Windows.Forms;
using IXVEVO.CommonTools.CSI;

namespace IXVEVO.InstallTools.CSI
{
    /// <summary>
    /// Evaluates each system-condition item against this machine when it is added and keeps the
    /// result under the item's Name for the condition expressions. A null field of an item sets no
    /// check; every field that is set must hold.
    /// </summary>
    public class ConditionChecker : IConditionChecker
    {
        #region Private Data Members

        private readonly ILogger m_logger;
        private readonly IKernel32 m_kernel32;
        private readonly IW2K8ServerDesktopExperienceDetection m_desktopExperienceDetection;
        private readonly IGetSystemLCID m_getSystemLCID;
        private readonly ExpressionEvaluator m_evaluator = new ExpressionEvaluator();
        /// <summary>
        /// Counts items added, not distinct names. Only Empty resets it, and IsEmpty reads nothing
        /// else.
        /// </summary>
        private int m_conditionCount;

        #endregion

        public ConditionChecker(ILogger logger, IKernel32 kernel32, IW2K8ServerDesktopExperienceDetection desktopExperienceDetection, IGetSystemLCID getSystemLCID)
        {
            m_logger = logger;
            m_kernel32 = kernel32;
            m_desktopExperienceDetection = desktopExperienceDetection;
            m_getSystemLCID = getSystemLCID;
        }

        #region IConditionChecker Members

        /// <summary>
        /// Items are evaluated and stored in list order. A name that is already set makes
        /// SetCondition throw, and the earlier items of the same list stay set and counted. An
        /// empty list changes nothing.
        /// </summary>
        public void AddConditions(List<SystemConditionItem> conditionList)
        {
            foreach (SystemConditionItem item in conditionList)
            {
                bool state = EvaluateCondition(item);
                m_logger.LogInfo("System condition " + item.Name + " = " + state, LogCat.SystemChecks);
                m_evaluator.SetCondition(item.Name, state);
                m_conditionCount++;
            }
        }

        public void Empty()
        {
            m_evaluator.ClearAllConditions();
            m_conditionCount = 0;
        }

        public bool IsEmpty()
        {
            return m_conditionCount == 0;
        }

        /// <summary>
        /// The name is parsed as an expression, so "a and b" works here as well. A name that was
        /// never added throws instead of giving false.
        /// </summary>
        public bool EvaluateCondition(string conditionItemName)
        {
            return m_evaluator.Evaluate(conditionItemName);
        }

        public bool EvaluateCondition(SystemConditionItem conditionItem)
        {
            OperatingSystem os = Environment.OSVersion;
            // This is parsed on every call, even when no service-pack field is set, so a
            // non-numeric value makes every item throw. It is also the third part of the minimum
            // version. Machine 6.1 SP0 against a minimum of 6.1 SP1 compares 6.1.0 with 6.1.1 and
            // fails, while 6.2 SP0 passes. A negative minimum part makes the Version constructor
            // throw.
            int servicePack = int.Parse(m_kernel32.OSServicePackValue());
            bool met = true;

            if (conditionItem.CurrentOSPlatform.HasValue)
                met &= conditionItem.CurrentOSPlatform.Value == (int)os.Platform;
            if (conditionItem.CurrentOSVersionMajor.HasValue)
                met &= conditionItem.CurrentOSVersionMajor.Value == os.Version.Major;
            if (conditionItem.CurrentOSVersionMinor.HasValue)
                met &= conditionItem.CurrentOSVersionMinor.Value == os.Version.Minor;
            // Every bit of the required mask must be set on the machine, and extra machine bits
            // are allowed. Required 0x0003 against machine 0x0013 gives 0x0003 and passes. Against
            // 0x0011 it gives 0x0001 and fails.
            if (conditionItem.CurrentOSVersionSuiteMask.HasValue)
                met &= (conditionItem.CurrentOSVersionSuiteMask.Value & (ushort)m_kernel32.OSSuiteMask()) == conditionItem.CurrentOSVersionSuiteMask.Value;
            if (conditionItem.CurrentOSVersionProductType.HasValue)
                met &= conditionItem.CurrentOSVersionProductType.Value == m_kernel32.OSProductType();
            if (conditionItem.CurrentOSVersionServicePack.HasValue)
                met &= conditionItem.CurrentOSVersionServicePack.Value == servicePack;
            // The minimum version compares major, minor and service pack in that order.
            if (conditionItem.MinOSVersionMajor.HasValue || conditionItem.MinOSVersionMinor.HasValue || conditionItem.MinOSVersionServicePack.HasValue)
                met &= new Version(os.Version.Major, os.Version.Minor, servicePack) >=
                       new Version(conditionItem.MinOSVersionMajor ?? 0, conditionItem.MinOSVersionMinor ?? 0, conditionItem.MinOSVersionServicePack ?? 0);
            // Product types are compared by their numeric values, so this minimum follows that
            // numeric order.
            if (conditionItem.MinOSVersionProductType.HasValue)
                met &= m_kernel32.OSProductType() >= conditionItem.MinOSVersionProductType.Value;
            // ARM64 reports as 64-bit. An unrecognised architecture matches only an item that asks
            // for ARCHUNKNOWN.
            if (conditionItem.CurrentArchitecture.HasValue)
                met &= conditionItem.CurrentArchitecture.Value == OSArchitecture;
            if (conditionItem.CurrentLanguage.HasValue)
                met &= conditionItem.CurrentLanguage.Value == GetCurrentLanguage();
            if (conditionItem.MinRAM.HasValue)
                met &= m_kernel32.TotalPhysicalMemory() >= conditionItem.MinRAM.Value;
            // Space is measured on the volume of the process's current directory, so changing the
            // current directory changes the result.
            if (conditionItem.MinDiskSpace.HasValue)
                met &= m_kernel32.DiskBytesAvailable(Environment.CurrentDirectory) >= conditionItem.MinDiskSpace.Value;
            if (conditionItem.MinScreenRes != null)
                met &= IsScreenAtLeast(conditionItem.MinScreenRes);

            // No check short-circuits. Every set field is queried, even after an earlier one has
            // failed.
            return met;
        }

        public bool EvaluateExpression(string expression)
        {
            return m_evaluator.Evaluate(expression);
        }

        public SystemArchitectureType OSArchitecture
        {
            get
            {
                switch ((OSArchitectureType)m_kernel32.OSArchitecture())
                {
                    case OSArchitectureType.OS_32BIT:
                        return SystemArchitectureType.ARCH32BIT;
                    case OSArchitectureType.OS_64BIT:
                    case OSArchitectureType.OS_ARM64:
                        return SystemArchitectureType.ARCH64BIT;
                    default:
                        return SystemArchitectureType.ARCHUNKNOWN;
                }
            }
        }

        public bool IsWin2k8ServerWithoutDesktopExperience
        {
            get
            {
                // The desktop-experience query runs only when the server check is true.
                return m_desktopExperienceDetection.IsServer2k8OrGreater() && !m_desktopExperienceDetection.IsDesktopExperienceInstalled();
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// The language of the system LCID: an exact LCID match, else the first language with the
        /// same primary language (e.g. de-AT gives German), else Unsupported.
        /// </summary>
        private HPLocalizationLanguageType GetCurrentLanguage()
        {
            int lcid = m_getSystemLCID.GetSysLCID();
            HPLocalizationLanguageType language = HPLocalizationLanguageType.Unsupported;
            foreach (HPLocalizationLanguageType candidate in Enum.GetValues(typeof(HPLocalizationLanguageType)))
            {
                // Every enum value, Unsupported included, must carry this attribute, or the cast
                // or the LCID read throws.
                int candidateLCID = ((HPLocalizationLanguageTypeAttr)candidate.GetAttr()).LCID;
                if (candidateLCID == lcid)
                    return candidate;
                // The 0x3FF mask keeps the primary language of the LCID, so 0x0C07 and 0x0407 both
                // give 0x007. Only the first such match in enum order is kept, and a later exact
                // match still wins.
                if (language == HPLocalizationLanguageType.Unsupported && (candidateLCID & 0x3FF) == (lcid & 0x3FF))
                    language = candidate;
            }
            return language;
        }

        /// <summary>
        /// A machine without a display has no screen to read, and the minimum then counts as not met.
        /// </summary>
        private bool IsScreenAtLeast(IntPair minScreenRes)
        {
            try
            {
                // Both the width and the height of the primary screen's full bounds must reach the
                // minimum.
                return Screen.PrimaryScreen.Bounds.Width >= minScreenRes.First && Screen.PrimaryScreen.Bounds.Height >= minScreenRes.Second;
            }
            catch (Exception e)
            {
                m_logger.LogWarning("Screen resolution could not be read: " + e.Message, LogCat.SystemChecks);
                return false;
            }
        }

        #endregion
    }
}
