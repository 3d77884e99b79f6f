namespace TransferProfiles.Schedules
{
    /// <summary>
    /// The kinds of schedules. Default: not read yet from older versions' string.
    /// </summary>
    public enum ScheduleType
    {
        Default,
        Unknown,
        Once,
        Daily,
        TriggerHour,
        TriggerMinutes,
        Weekly,
        Monthly,
        OnFolderChange,
        OnLaunch
    }
}
