namespace IXVEVO.InstallManager.CSI
{
    /// <summary>
    /// Exit code of a silent run.
    /// </summary>
    public enum TerminationRetStatus { SUCCESS = 0, FAILURE = 1 }
}
