using System;
using System.IO;
using System.Reflection;
using AfmDatabaseLayer;

namespace AfmDatabaseLayer.Tests
{
    /// <summary>
    /// Points LocalAppData and the Task Scheduler stand-in's jobs folder at a new folder of the test's own, and forgets
    /// what an earlier migration left in the DatabaseLayer singleton, so no test's data reaches another's database.
    /// </summary>
    public abstract class TestFolder : IDisposable
    {
        /// <summary>
        /// A new Guid per instance gives every test its own root, even when tests run side by side.
        /// </summary>
        protected readonly string Root = Path.Combine(Path.GetTempPath(), "afm-tests", Guid.NewGuid().ToString("N"));

        protected TestFolder()
        {
            // Creating the jobs folder creates Root with it.
            Directory.CreateDirectory(JobsFolder);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Root);
            Environment.SetEnvironmentVariable("TASK_SCHEDULER_JOBS_DIR", JobsFolder);
            // Clearing the singleton's cached data makes the next call read from this test's
            // database, not from one opened earlier.
            foreach (var field in new[] { "_transferProfiles", "_applicationSettings" })
            {
                typeof(DatabaseLayer).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(DatabaseLayer.Instance, null);
            }
        }

        protected string JobsFolder
        {
            get { return Path.Combine(Root, "Tasks"); }
        }

        protected static IDatabaseLayer Db
        {
            get { return DatabaseLayer.Instance; }
        }

        public void Dispose()
        {
            // The recursive delete removes the database and the jobs with the folder.
            Directory.Delete(Root, true);
        }
    }
}
