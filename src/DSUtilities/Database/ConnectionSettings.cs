/*
 * Carries the user name, password and database file path set once in the constructor; the private
 * setters keep them fixed from outside the class.
 */
namespace DSUtilities.Database
{
    /// <summary>
    /// What a database connection is opened with.
    /// </summary>
    public sealed class ConnectionSettings
    {
        /// <summary>
        /// Nothing is checked here; Afm5XDatabaseReader passes empty strings for the user name and
        /// password.
        /// </summary>
        public ConnectionSettings(string userName, string password, string databaseFilePath)
        {
            UserName = userName;
            Password = password;
            DatabaseFilePath = databaseFilePath;
        }

        public string UserName { get; private set; }

        public string Password { get; private set; }

        public string DatabaseFilePath { get; private set; }
    }
}
