using TransferProfiles.Schedules;

namespace AfmDatabaseLayer
{
    /// <summary>
    /// Converts the last run status strings of older versions.
    /// </summary>
    public static class LastRunStatusConverter
    {
        /// <summary>
        /// Converts an old last run status string to its <see cref="LastRunStatus"/>.
        /// </summary>
        /// <param name="lastRunStatus">The old string.</param>
        /// <returns>The last run status.</returns>
        public static LastRunStatus ConvertStringToEnum(string lastRunStatus)
        {
            switch (lastRunStatus)
            {
                case null:
                case "":
                    return LastRunStatus.NeverRun;
                case Constants.ScheduleCompleteStatus:
                    return LastRunStatus.Successful;
                case Constants.ScheduleFailedStatus:
                    return LastRunStatus.Failed;
                default:
                    return LastRunStatus.Undefined;
            }
        }
    }
}
