/*
 * Holds the display texts for schedule types. The plural forms take a {0} placeholder for
 * string.Format, so "Every {0} days" with 3 gives "Every 3 days". Singular forms such as "Every
 * day" carry no number.
 */
namespace TransferProfiles.StringResources
{
    /// <summary>
    /// The texts of the schedule types.
    /// </summary>
    public static class Strings
    {
        public const string Once = "Once";
        public const string EveryDay = "Every day";
        public const string EveryDays = "Every {0} days";
        public const string EveryHour = "Every hour";
        public const string EveryHours = "Every {0} hours";
        public const string EveryMinute = "Every minute";
        public const string EveryMinutes = "Every {0} minutes";
        public const string Weekly = "Weekly";
        public const string Monthly = "Monthly";
        public const string OnFolderChange = "On folder change";
        public const string OnLaunch = "On launch";
    }
}
