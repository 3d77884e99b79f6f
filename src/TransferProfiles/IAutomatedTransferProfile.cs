using System.Collections.Generic;
using FtpTransferCore.TransferRequest;
using TransferProfiles.BeforeAfterTransferActions;
using TransferProfiles.DeleteOptions;
using TransferProfiles.RenameFile;
using TransferProfiles.Schedules;

namespace TransferProfiles
{
    /// <summary>
    /// A profile whose transfers run by themselves, on its schedules.
    /// </summary>
    public interface IAutomatedTransferProfile : ITransferProfile
    {
        List<ITransferSchedule> Schedules { get; }
        bool HasSchedules { get; }
        DeleteOptionSettings LeftDeleteOptionSettings { get; set; }
        DeleteOptionSettings RightDeleteOptionSettings { get; set; }
        List<IRenameFileSettings> RenameFileSettings { get; set; }
        List<IActionToPerform> ActionsToPerform { get; set; }
        void AddActionToPerform(IActionToPerform actionToPerform);

        /// <summary>
        /// Older versions' flag to shut the computer down after the transfer.
        /// </summary>
        bool IsToTurnOffComputerAfterComplete { get; set; }

        AutomatedTransferLastRunStatus LastRunStatus { get; set; }

        /// <summary>
        /// Older versions' last run status string.
        /// </summary>
        string RunStatus { get; set; }

        FilterCollection FilterCollection { get; }
        FileConflictResolution FileConflictResolution { get; set; }
        AutomatedTransferSettings AutomatedTransferSettings { get; }
        ExcludeSettings ExcludeSettings { get; }
        List<TransferReportInfo> TransferReports { get; set; }
    }
}
