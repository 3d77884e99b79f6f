using DSUtilities.IO;

namespace DSUtilities.Database
{
    /// <summary>
    /// What <see cref="DbInitializer"/> needs to make a database.
    /// </summary>
    public sealed class DbInitializerParams
    {
        /// <summary>
        /// The folder of the database, relative to the local application data folder.
        /// </summary>
        public string PathAfterLocalAppData { get; set; }

        public string DbFileName { get; set; }

        /// <summary>
        /// The schema script, found beside the program.
        /// </summary>
        public string DbScriptFileName { get; set; }

        public IDatabaseApi DatabaseApi { get; set; }

        public FileSystemServices FileSystemServices { get; set; }
    }
}
