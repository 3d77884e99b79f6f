namespace AfmDatabaseLayer
{
    /// <summary>
    /// The table of the application settings: one row, id 1, holding the serialized settings.
    /// </summary>
    internal static class ApplicationSettingsTable
    {
        public const string TableName = "ApplicationSettings";
        public const string AppSettingsIdColumn = "Id";
        public const string SettingsColumn = "Settings";
    }

    /// <summary>
    /// The queries of the application settings table.
    /// </summary>
    internal static class ApplicationSettingsQueries
    {
        /// <summary>
        /// The stored settings; no row while none were stored yet.
        /// </summary>
        public const string GetApplicationSettings = "SELECT " + ApplicationSettingsTable.SettingsColumn + " FROM " + ApplicationSettingsTable.TableName
            + " WHERE " + ApplicationSettingsTable.AppSettingsIdColumn + " = 1 AND " + ApplicationSettingsTable.SettingsColumn + " IS NOT NULL";
    }
}
