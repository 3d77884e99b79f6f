// Stand-in for the Windows Task Scheduler, which this machine lacks. Each registered task is a text file
// "<product long name>_<schedule guid>.job" in the jobs folder that the environment variable
// TASK_SCHEDULER_JOBS_DIR names (default: <LocalAppData>/Tasks).
using System;
using System.IO;
using System.Linq;
using TransferProfiles.Schedules;

namespace Scheduler
{
    /// <summary>
    /// Keeps the tasks of schedules as files in the jobs folder.
    /// </summary>
    public sealed class ScheduleManager : IScheduleManager
    {
        /// <summary>
        /// The jobs folder of the Task Scheduler.
        /// </summary>
        public static string JobsFolder
        {
            get
            {
                var folder = Environment.GetEnvironmentVariable("TASK_SCHEDULER_JOBS_DIR");
                return string.IsNullOrEmpty(folder)
                    ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Tasks")
                    : folder;
            }
        }

        /// <summary>
        /// Gets the path of the task file of a schedule.
        /// </summary>
        public static string GetTaskFilePath(string productLongName, string scheduleGuid)
        {
            return Path.Combine(JobsFolder, productLongName + "_" + scheduleGuid + ".job");
        }

        public void AddSchedule(WindowsTaskSchedule schedule)
        {
            var lines = new[] { "Name=" + schedule.Name, "UserName=" + schedule.UserName, "RunEvenIfNotLoggedOn=" + schedule.RunEvenIfNotLoggedOn }
                .Concat(schedule.Triggers.Select(t => string.Format("Trigger={0};RepeatEveryNMinute={1};RepetitionDuration={2}", t.GetType().Name, t.RepeatEveryNMinute, t.RepetitionDuration)));
            File.WriteAllLines(GetTaskFilePath(schedule.ProductLongName, schedule.Guid), lines);
        }

        public void UpdateSchedule(WindowsTaskSchedule schedule)
        {
            DeleteSchedule(schedule);
            AddSchedule(schedule);
        }

        public void DeleteSchedule(WindowsTaskSchedule schedule)
        {
            DeleteSchedule(schedule.ProductLongName, schedule.Guid);
        }

        public void DeleteSchedule(string productLongName, string scheduleGuid)
        {
            File.Delete(GetTaskFilePath(productLongName, scheduleGuid));
        }

        public bool IsScheduleExists(string productLongName, string scheduleGuid)
        {
            return File.Exists(GetTaskFilePath(productLongName, scheduleGuid));
        }

        public ScheduleValidationResult ValidateTasksDir(string productShortName, string productLongName)
        {
            if (!Directory.Exists(JobsFolder))
            {
                return ScheduleValidationResult.TasksDirNotFound;
            }

            try
            {
                Directory.GetFiles(JobsFolder);
                return ScheduleValidationResult.Valid;
            }
            catch (UnauthorizedAccessException)
            {
                return ScheduleValidationResult.TasksDirNotAccessible;
            }
        }
    }
}
