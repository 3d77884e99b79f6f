using System;

namespace TransferProfiles
{
    /// <summary>
    /// Where a transfer report of an automated profile is kept.
    /// </summary>
    [Serializable]
    public class TransferReportInfo
    {
        public string ProfileGuid { get; set; }

        public bool IsFailedToSave { get; set; }

        /// <summary>
        /// The report's path in the legacy location.
        /// </summary>
        public string Location { get; set; }

        public string ReportFileFullPath { get; set; }

        public TransferReportLocation LocationNew { get; set; }
    }

    /// <summary>
    /// The places transfer reports are kept in.
    /// </summary>
    public enum TransferReportLocation
    {
        /// <summary>
        /// The legacy location.
        /// </summary>
        ConfigurationFile,
        SentinelReportDir
    }
}
