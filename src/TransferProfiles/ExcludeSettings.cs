using System;

namespace TransferProfiles
{
    /// <summary>
    /// The folders excluded from an automated transfer, relative to the home folders of the two sides.
    /// </summary>
    [Serializable]
    public class ExcludeSettings
    {
        public string LeftHomeDirectory { get; set; }

        public string RightHomeDirectory { get; set; }
    }

    /// <summary>
    /// Resets the exclude settings of profiles.
    /// </summary>
    public static class ExcludeSettingsResetter
    {
        /// <summary>
        /// Sets the home folders of the profile's exclude settings to its current left and right folders.
        /// </summary>
        public static void ResetHomeDirs(IAutomatedTransferProfile atp)
        {
            atp.ExcludeSettings.LeftHomeDirectory = atp.LeftFileManagerSettings.CurrentFolder;
            atp.ExcludeSettings.RightHomeDirectory = atp.RightFileManagerSettings.CurrentFolder;
        }
    }
}
