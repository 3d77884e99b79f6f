using TransferProfiles.Schedules;

namespace Scheduler
{
    /// <summary>
    /// Registers schedules as tasks of the Windows Task Scheduler.
    /// </summary>
    public interface IScheduleManager
    {
        void AddSchedule(WindowsTaskSchedule schedule);
        void UpdateSchedule(WindowsTaskSchedule schedule);
        void DeleteSchedule(WindowsTaskSchedule schedule);
        void DeleteSchedule(string productLongName, string scheduleGuid);
        bool IsScheduleExists(string productLongName, string scheduleGuid);

        /// <summary>
        /// Validates that the Task Scheduler's jobs folder exists and is accessible.
        /// </summary>
        ScheduleValidationResult ValidateTasksDir(string productShortName, string productLongName);
    }
}
