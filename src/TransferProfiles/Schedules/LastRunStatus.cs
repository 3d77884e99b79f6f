namespace TransferProfiles.Schedules
{
    /// <summary>
    /// The status of a schedule's last run. Default: not read yet from older versions' string.
    /// </summary>
    public enum LastRunStatus
    {
        Default,
        NeverRun,
        Successful,
        Failed,
        Undefined
    }
}
