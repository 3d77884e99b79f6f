namespace TransferProfiles
{
    /// <summary>
    /// The status of an automated profile's last run. Default: not read yet from older versions' string.
    /// </summary>
    public enum AutomatedTransferLastRunStatus
    {
        Default,
        NeverRun,
        Successful,
        Failed,
        Undefined
    }
}
