/*
 * Holds the two names used to find the installer config file: a fixed default of
 * "InstallerConfig.xml" and a custom name read from the "InstallerConfigFileName" installer
 * option, after the parameters are initialized with the UseFile flag.
 */
using CommonToolsCSI = IXVEVO.CommonTools.CSI;


namespace IXVEVO.InstallConfig.CSI {

    public class InstallerConfigFileName {
        string _customFileName;
        string _defaultFileName;

        public InstallerConfigFileName(CommonToolsCSI.IInstallerParams installerParams, CommonToolsCSI.IUseXmlParamsFile useXmlParamsFile) {

            DefaultFileName = "InstallerConfig.xml";
            installerParams.Initialize(useXmlParamsFile.UseFile);
            CustomFileName = installerParams.GetOption("InstallerConfigFileName");

        }

        public string CustomFileName { get { return _customFileName; } set { _customFileName = value; } }
        public string DefaultFileName { get { return _defaultFileName; } set { _defaultFileName = value; } }
    }

}
