namespace TransferProfiles
{
    /// <summary>
    /// Makes the default names of profiles.
    /// </summary>
    public static class ProfileNameCreator
    {
        /// <summary>
        /// Makes the default name of a profile from its two sides: each side's host name, or its folder for a local side.
        /// </summary>
        public static string CreateDefaultProfileName(FileManagerSettings left, FileManagerSettings right)
        {
            return string.Format("{0} - {1}", GetSideName(left), GetSideName(right));
        }

        private static string GetSideName(FileManagerSettings side)
        {
            return string.IsNullOrEmpty(side.HostName) ? side.CurrentFolder : side.HostName;
        }
    }
}
