namespace IXVEVO.CommonTools.CSI
{
    /// <summary>
    /// TestAndExit does not return normally when another instance already holds the mutex named by
    /// MutexName.
    /// </summary>
    public interface IApplicationMutex
    {
        /// <summary>
        /// Called to test if the application is already started.
        /// If the application is already started this call will exit the application.
        /// </summary>
        void TestAndExit(ILogger logger);

        /// <summary>
        /// Gets or sets the mutex name.
        /// </summary>
        /// <value>The name of the mutex.</value>
        string MutexName { get; set; }

    }
}
