namespace AfmDatabaseLayer
{
    /// <summary>
    /// The run status strings that older versions stored.
    /// </summary>
    public static class Constants
    {
        public const string ScheduleCompleteStatus = "Completed";
        public const string ScheduleFailedStatus = "Failed";
    }
}
