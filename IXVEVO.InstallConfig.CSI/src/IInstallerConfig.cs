/*
 * Gives read-only access to the installer configuration: product and installation data, navigation
 * pages, languages, system checks, and connection, engine and communication settings. InstallData
 * reads InstallationInfo and ProductInfo from it once, in its constructor, to build its file path.
 */
using System.Collections.Generic;
using IXVEVO.CommonTools.CSI;
using IXVEVO.InstallTools.CSI;

namespace IXVEVO.InstallConfig.CSI
{
    public interface IInstallerConfig
    {
        ProductInformationData ProductInfo { get; }
        InstallationInfoData InstallationInfo { get; }        
		List<NavigationPageItem> NavPageItems { get; }
        List<HPLocalizationLanguageType> SupportedLanguages { get; }
        List<SystemConditionItem> SystemConditionItems { get; }
        SystemCheckConditionData SystemCheckConditions { get; }
        List<ConnectionItem> ConnectionItems { get; }
        List<PDUEngineItem> PDUEngineItems { get; } 
        List<PDUItem> PDUItems { get; }
        CommunicationObjectData CommunicationObjectInfo { get; }
        void UpdateLocStrings();
        string ValidationErrorMessage { get; }
        bool IsScanInstance { get; }
    }
}
