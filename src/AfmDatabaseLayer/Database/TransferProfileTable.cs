namespace AfmDatabaseLayer
{
    /// <summary>
    /// The table of the transfer profiles, one serialized profile a row.
    /// </summary>
    internal static class TransferProfileTable
    {
        public const string TableName = "TransferProfiles";
        public const string ProfileGuidColumn = "ProfileGuid";
        public const string ProfileColumn = "Profile";
    }

    /// <summary>
    /// The queries of the transfer profile table.
    /// </summary>
    internal static class TransferProfileQueries
    {
        public const string GetAllTransferProfilesQuery = "SELECT " + TransferProfileTable.ProfileGuidColumn + ", " + TransferProfileTable.ProfileColumn + " FROM " + TransferProfileTable.TableName;
    }
}
