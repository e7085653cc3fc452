using System.Collections.Generic;

namespace IXVEVO.CommonTools.CSI
{
    //-----------------------------------------------------------------------
    // Interface: IInstallerParams
    // Single responsibility is to read the command line and 
    //  save the parameters for easy access by command line 
    //  accessor methods.
    // Usage:
    //  Create an instance of concrete class InstallerParams and 
    //  call the method of this interface to access parameters and switches.
    //-----------------------------------------------------------------------
    public interface IInstallerParams
    {
        /// <summary>
        /// Call Initialize before reading options. Options given to OverRideFromCmdLine take
        /// precedence over values already loaded, whether from the XML file or elsewhere.
        /// </summary>
        void Initialize(bool useXmlParamsFile = true);
        bool IsInitialized { get; }
        Dictionary<string, string> GetInstallOptions();

        string GetUsage{get;}

        bool CheckOption(string option);
        string GetOption(string option);
        void OverRideFromCmdLine(Dictionary<string, string> commandParams);
        string GetCommandString();
    }
}
