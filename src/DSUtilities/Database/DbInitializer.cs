using System;
using System.Data.SQLite;
using System.IO;

namespace DSUtilities.Database
{
    /// <summary>
    /// Makes the folder of a database and, for a new database, runs its schema script.
    /// </summary>
    public sealed class DbInitializer
    {
        private readonly DbInitializerParams parameters;

        public DbInitializer(DbInitializerParams parameters)
        {
            this.parameters = parameters;
        }

        /// <summary>
        /// Creates the database folder under the local application data folder, and the database when its file is missing.
        /// </summary>
        public void Initialize()
        {
            var fileSystem = parameters.FileSystemServices;
            var localAppData = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            var folderPath = Path.Combine(localAppData, parameters.PathAfterLocalAppData);
            fileSystem.CreateDirectory(folderPath);

            if (fileSystem.FileExists(Path.Combine(folderPath, parameters.DbFileName)))
            {
                return;
            }

            var scriptPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, parameters.DbScriptFileName);
            using (var command = new SQLiteCommand(fileSystem.ReadAllText(scriptPath)))
            {
                parameters.DatabaseApi.ExecuteNonQuery(command);
            }
        }
    }
}
