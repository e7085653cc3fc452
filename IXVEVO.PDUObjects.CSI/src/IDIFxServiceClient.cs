namespace IXVEVO.InstallManager.CSI
{
    /// <summary>
    /// DIFx driver package calls made for DifxHandler. The int results are the difxapi error
    /// codes, 0 meaning success.
    /// </summary>
    public interface IDIFxServiceClient
    {
        int DIFxDriverPackagePreInstall(string infPath);

        /// <summary>
        /// Returns the driver store INF of the package, or an empty string when there is none.
        /// </summary>
        string DIFxDriverPackageGetPath(string infPath);

        int DIFxDriverPackageUninstall(string infPath);
    }
}
