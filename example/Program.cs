using System;
using System.Globalization;
using System.IO;
using System.Linq;
using AfmDatabaseLayer;
using DSUtilities.Controls.Themes;
using DSUtilities.Products;
using Scheduler;
using TransferProfiles;
using TransferProfiles.Schedules;

namespace AfmDatabaseLayer.Example
{
    /// <summary>
    /// Uses the library as the desktop program does: opens the database, loads the profiles, adds a quick-connect and an
    /// automated profile with a daily schedule, lists profiles and schedules, and stores one application setting.
    /// </summary>
    public static class Program
    {
        #region Public Methods

        /// <summary>
        /// Runs the example on the folder given as the only argument (default: afm-example in the temp folder).
        /// </summary>
        public static void Main(string[] args)
        {
            var folder = Path.GetFullPath(args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "afm-example"));
            var jobsFolder = Path.Combine(folder, "Tasks");
            Directory.CreateDirectory(jobsFolder);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", folder);
            Environment.SetEnvironmentVariable("TASK_SCHEDULER_JOBS_DIR", jobsFolder);

            DatabaseLayer.Instance.Init(Afm.LongName, 6, "AfmDatabase.sql");
            var profiles = ProfileManager.Instance;
            profiles.Initialize(DatabaseLayer.Instance);
            Console.WriteLine("{0} profile(s) loaded from the database in {1}", profiles.TransferProfiles.Count(), folder);

            profiles.AddProfile(new QuickConnectProfile { Name = UniqueName("Example site") });
            var automated = new AutomatedTransferProfile { Name = UniqueName("Nightly upload") };
            var schedule = new WindowsTaskSchedule { Name = "Every night", ScheduleType = ScheduleType.Daily };
            schedule.Triggers.Add(new Daily { StartBoundary = DateTime.Today.AddHours(2) });
            profiles.SetUsername(schedule);
            automated.AddSchedule(schedule);
            profiles.UpdateScheduleNameIfExists(schedule, automated.Schedules);
            profiles.AddProfile(automated);

            foreach (var profile in profiles.TransferProfiles)
            {
                Console.WriteLine("Profile \"{0}\": {1}", profile.Name, profile.GetType().Name);
            }

            foreach (var s in profiles.GetAllSchedules())
            {
                var type = new ScheduleTypeConverter().Convert(s.Guid, typeof(string), null, CultureInfo.InvariantCulture);
                var task = File.Exists(ScheduleManager.GetTaskFilePath(s.ProductLongName, s.Guid));
                Console.WriteLine("Schedule \"{0}\": {1}, task registered: {2}", s.Name, type, task);
            }

            Console.WriteLine("Tasks folder: {0}", profiles.ValidateTasksDir());

            var settings = (IApplicationSettings)ApplicationSettingsManager.Instance.ApplicationSettings.Clone();
            Console.Write("ApplicationTheme: {0} -> ", settings.ApplicationTheme);
            settings.ApplicationTheme = ControlsTheme.Dark;
            ApplicationSettingsManager.Instance.UpdateApplicationSettings(settings);
            Console.WriteLine("{0} (read back from the database)", DatabaseLayer.Instance.GetApplicationSettings().ApplicationTheme);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Gives the name, or a unique one made from it when a profile already has it.
        /// </summary>
        private static string UniqueName(string name)
        {
            var profiles = ProfileManager.Instance;
            return profiles.ProfileWithSameNameAlreadyExists(name) ? profiles.GetUniqueProfileName(name) : name;
        }

        #endregion
    }
}
