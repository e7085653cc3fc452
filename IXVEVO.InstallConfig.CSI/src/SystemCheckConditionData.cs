/*
 * Groups system check condition items into three lists, block, supported and minimum-only, exposed
 * through plain get/set properties that neither copy the lists nor create defaults.
 */
using CommonToolsCSI = IXVEVO.CommonTools.CSI;

namespace IXVEVO.InstallConfig.CSI {
    public class SystemCheckConditionData {
        #region Private members
        /// <summary>
        /// All three lists stay null until a caller assigns them.
        /// </summary>
        private System.Collections.Generic.List<CommonToolsCSI.SystemCheckConditionItem> blockConditions;
        private System.Collections.Generic.List<CommonToolsCSI.SystemCheckConditionItem> supportedConditions;
        private System.Collections.Generic.List<CommonToolsCSI.SystemCheckConditionItem> minimumOnlyConditions;
        #endregion

        #region Public Properties
        public System.Collections.Generic.List<CommonToolsCSI.SystemCheckConditionItem> BlockCondtions { get { return this.blockConditions; } set { this.blockConditions = value; } }
        public System.Collections.Generic.List<CommonToolsCSI.SystemCheckConditionItem> SupportedConditions { get { return this.supportedConditions; } set { this.supportedConditions = value; } }
        public System.Collections.Generic.List<CommonToolsCSI.SystemCheckConditionItem> MinimumOnlyConditions { get { return this.minimumOnlyConditions; } set { this.minimumOnlyConditions = value; } }
        /// <summary>
        /// MinimumOnlyCondtions reads and writes the same field as MinimumOnlyConditions, so
        /// assigning through either replaces the list seen through both.
        /// </summary>
        public System.Collections.Generic.List<CommonToolsCSI.SystemCheckConditionItem> MinimumOnlyCondtions { get { return this.minimumOnlyConditions; } set { this.minimumOnlyConditions = value; } }
        #endregion
    }
}
