namespace Scheduler
{
    /// <summary>
    /// The result of validating the Task Scheduler's jobs folder.
    /// </summary>
    public enum ScheduleValidationResult
    {
        Valid,
        TasksDirNotFound,
        TasksDirNotAccessible
    }
}
