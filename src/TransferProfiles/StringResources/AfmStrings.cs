namespace TransferProfiles.StringResources
{
    /// <summary>
    /// The schedule type strings that AFM 5.x and older stored.
    /// </summary>
    public static class AfmStrings
    {
        public const string Once = "OneTime";
        public const string Weekly = "EveryWeek";
        public const string Monthly = "EveryMonth";
        public const string OnFolderChange = "OnFolderChange";
        public const string OnLaunch = "OnLaunch";
    }
}
