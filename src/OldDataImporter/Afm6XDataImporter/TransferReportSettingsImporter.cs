using System.Collections.Generic;
using TransferProfiles;

namespace OldDataImporter.Afm6XDataImporter
{
    /// <summary>
    /// Brings the transfer report settings of profiles written by AFM 6.x up to date.
    /// </summary>
    public static class TransferReportSettingsImporter
    {
        /// <summary>
        /// Gives a profile stored without a list of transfer reports an empty one.
        /// </summary>
        public static void LoadSettings(IAutomatedTransferProfile atp)
        {
            if (atp.TransferReports == null)
            {
                atp.TransferReports = new List<TransferReportInfo>();
            }
        }
    }
}
