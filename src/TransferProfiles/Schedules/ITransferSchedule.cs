namespace TransferProfiles.Schedules
{
    /// <summary>
    /// A schedule of an automated transfer profile.
    /// </summary>
    public interface ITransferSchedule
    {
        string Guid { get; }
        string Name { get; set; }
        string ProfileGuid { get; set; }
        ScheduleType ScheduleType { get; set; }

        /// <summary>
        /// Older versions' schedule type string.
        /// </summary>
        string ScheduleTriggerType { get; set; }

        /// <summary>
        /// Older versions' last run status string.
        /// </summary>
        string LastRunStatus { get; set; }

        LastRunStatus LastRunStatusEnum { get; set; }
        string ProductLongName { get; }
    }
}
