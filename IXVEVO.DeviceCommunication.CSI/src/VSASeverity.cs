namespace IXVEVO.DeviceCommunication.CSI
{
    /// <summary>
    /// Severity of a device VSA code. The lower-case names are the same values under the
    /// spelling the EWS accessor uses.
    /// </summary>
    public enum VSASeverity
    {
        Unknown = 0,
        Debug,
        Error,
        Fatal,
        Info,
        StrictWarning,
        Warning,
        unknown = Unknown, debug = Debug, error = Error, fatal = Fatal, info = Info,
        strict_warning = StrictWarning, warning = Warning
    }
}
