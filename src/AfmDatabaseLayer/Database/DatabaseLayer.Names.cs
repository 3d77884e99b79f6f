namespace AfmDatabaseLayer
{
    /// <summary>
    /// The names the database layer builds its file names from.
    /// </summary>
    public sealed partial class DatabaseLayer
    {
        /// <summary>
        /// The part of a product name that its database file name leaves out.
        /// </summary>
        private const string DbNamePostfix = " Beta";
    }
}
