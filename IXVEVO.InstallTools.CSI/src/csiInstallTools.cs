/*
 * Declares the contracts behind the install system checks: ISystemChecksManager, which
 * SystemChecksManager implements, and the IConditionChecker and IElevationTools services that it
 * calls. Also declares SystemConditionItem, a property bag describing one named system condition.
 * Every SystemConditionItem value can be null and starts null, so a property left unset can be
 * told apart from one set to 0.
 */
using System.Security.Principal;
using IXVEVO.CommonTools.CSI;

namespace IXVEVO.InstallTools.CSI
{
    /// <summary>
    /// Callers assign the three condition lists and then call the check methods.
    /// SystemChecksManager treats a null list as having nothing to evaluate.
    /// </summary>
    public interface ISystemChecksManager
    {
        #region Public Methods

        // Properties
        System.Collections.Generic.List<SystemCheckConditionItem> BlockCondtions
        {
            get;
            set;
        }

        System.Collections.Generic.List<SystemCheckConditionItem> SupportedConditions
        {
            get;
            set;
        }

        System.Collections.Generic.List<SystemCheckConditionItem> MinimumOnlyCondtions
        {
            get;
            set;
        }

        // Methods
        bool IsCurrentSystemBlocked();

        /// <summary>
        /// In SystemChecksManager, only IsCurrentSystemBlocked tests administrator rights; this
        /// method and IsCurrentSystemMinimumOnly go straight to their lists.
        /// </summary>
        bool IsCurrentSystemSupported();

        bool IsCurrentSystemMinimumOnly();

        /// <summary>
        /// Read-only here; SystemChecksManager forwards the value from IConditionChecker.
        /// </summary>
        bool IsWin2k8ServerWithoutDesktopExperience
        {
            get;
        }

        #endregion
    }

    /// <summary>
    /// A plain data holder: every property only stores and returns its value, with no validation or
    /// checks between properties.
    /// </summary>
    public class SystemConditionItem
    {
        /// <summary>
        /// Every property, Name included, starts null, so a new item is entirely unset and callers
        /// fill in only the values they need.
        /// </summary>
        public SystemConditionItem()
        {
            this.CurrentOSPlatform = null;
            this.CurrentOSVersionMajor = null;
            this.CurrentOSVersionMinor = null;
            this.CurrentOSVersionProductType = null;
            this.CurrentOSVersionServicePack = null;
            this.CurrentOSVersionSuiteMask = null;
            this.MinDiskSpace = null;
            this.MinOSVersionMajor = null;
            this.MinOSVersionMinor = null;
            this.MinOSVersionProductType = null;
            this.MinOSVersionServicePack = null;
            this.MinRAM = null;
            this.Name = null;
            this.CurrentArchitecture = null;
            this.CurrentLanguage = null;
            this.MinScreenRes = null;
        }

        public int? CurrentOSPlatform
        {
            get
            {
                return m_currentOSPlatform;
            }
            set
            {
                m_currentOSPlatform = value;
            }
        }

        public int? CurrentOSVersionMajor
        {
            get
            {
                return m_currentOSVersionMajor;
            }
            set
            {
                m_currentOSVersionMajor = value;
            }
        }

        public int? CurrentOSVersionMinor
        {
            get
            {
                return m_currentOSVersionMinor;
            }
            set
            {
                m_currentOSVersionMinor = value;
            }
        }

        public int? CurrentOSVersionProductType
        {
            get
            {
                return m_currentOSVersionProductType;
            }
            set
            {
                m_currentOSVersionProductType = value;
            }
        }

        public int? CurrentOSVersionServicePack
        {
            get
            {
                return m_currentOSVersionServicePack;
            }
            set
            {
                m_currentOSVersionServicePack = value;
            }
        }

        public uint? CurrentOSVersionSuiteMask
        {
            get
            {
                return m_currentOSVersionSuiteMask;
            }
            set
            {
                m_currentOSVersionSuiteMask = value;
            }
        }

        public ulong? MinDiskSpace
        {
            get
            {
                return m_minDiskSpace;
            }
            set
            {
                m_minDiskSpace = value;
            }
        }

        public int? MinOSVersionMajor
        {
            get
            {
                return m_minOSVersionMajor;
            }
            set
            {
                m_minOSVersionMajor = value;
            }
        }

        public int? MinOSVersionMinor
        {
            get
            {
                return m_minOSVersionMinor;
            }
            set
            {
                m_minOSVersionMinor = value;
            }
        }

        public int? MinOSVersionProductType
        {
            get
            {
                return m_minOSVersionProductType;
            }
            set
            {
                m_minOSVersionProductType = value;
            }
        }

        public int? MinOSVersionServicePack
        {
            get
            {
                return m_minOSVersionServicePack;
            }
            set
            {
                m_minOSVersionServicePack = value;
            }
        }

        public ulong? MinRAM
        {
            get
            {
                return m_minRAM;
            }
            set
            {
                m_minRAM = value;
            }
        }

        public string Name
        {
            get
            {
                return m_name;
            }
            set
            {
                m_name = value;
            }
        }

        public SystemArchitectureType? CurrentArchitecture
        {
            get
            {
                return m_currentArchitecture;
            }
            set
            {
                m_currentArchitecture = value;
            }
        }

        public HPLocalizationLanguageType? CurrentLanguage
        {
            get
            {
                return m_currentLanguage;
            }
            set
            {
                m_currentLanguage = value;
            }
        }

        /// <summary>
        /// Unlike the other values this is not a Nullable&lt;T&gt;. Null works because IntPair must
        /// be a reference type, which also means the item holds whatever instance is assigned
        /// rather than a copy.
        /// </summary>
        public IntPair MinScreenRes
        {
            get
            {
                return m_minScreenRes;
            }
            set
            {
                m_minScreenRes = value;
            }
        }

        private int? m_currentOSPlatform;
        private int? m_currentOSVersionMajor;
        private int? m_currentOSVersionMinor;
        private int? m_currentOSVersionProductType;
        private int? m_currentOSVersionServicePack;
        private uint? m_currentOSVersionSuiteMask;
        private ulong? m_minDiskSpace;
        private int? m_minOSVersionMajor;
        private int? m_minOSVersionMinor;
        private int? m_minOSVersionProductType;
        private int? m_minOSVersionServicePack;
        private ulong? m_minRAM;
        private string m_name;
        private SystemArchitectureType? m_currentArchitecture;
        private HPLocalizationLanguageType? m_currentLanguage;
        private IntPair m_minScreenRes;
    }

    /// <summary>
    /// SystemChecksManager uses only IsEmpty, EvaluateExpression and
    /// IsWin2k8ServerWithoutDesktopExperience. It treats any exception from EvaluateExpression as a
    /// failed check.
    /// </summary>
    public interface IConditionChecker
    {
        void AddConditions(System.Collections.Generic.List<SystemConditionItem> conditionList);
        void Empty();
        /// <summary>
        /// SystemChecksManager consults this before evaluating any list and skips all lists while
        /// it returns true, so conditions need to be added through AddConditions before the checks
        /// run.
        /// </summary>
        bool IsEmpty();
        bool EvaluateCondition(string conditionItemName);
        bool EvaluateCondition(SystemConditionItem conditionItem);
        bool EvaluateExpression(string expression);
        SystemArchitectureType OSArchitecture { get; }
        bool IsWin2k8ServerWithoutDesktopExperience { get; }
    }

    /// <summary>
    /// SystemChecksManager calls only IsElevatedAndAdministrator, and skips it when the installer
    /// option "skipAdminCheck" is set.
    /// </summary>
    public interface IElevationTools
    {
        bool IsElevated();
        bool IsElevatedAndAdministrator();
    }
}
