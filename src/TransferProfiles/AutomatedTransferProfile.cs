/*
 * Holds everything an automated profile needs beyond its two sides: schedules, per-side delete
 * options, rename rules, post-transfer actions, filters, exclusions and report records. The
 * constructor creates each of these, so none starts null. Schedules are added through AddSchedule,
 * which ties each one to this profile's GUID.
 */
using System;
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
    [Serializable]
    public class AutomatedTransferProfile : TransferProfile, IAutomatedTransferProfile
    {
        public AutomatedTransferProfile()
        {
            Schedules = new List<ITransferSchedule>();
            LeftDeleteOptionSettings = new DeleteOptionSettings();
            RightDeleteOptionSettings = new DeleteOptionSettings();
            RenameFileSettings = new List<IRenameFileSettings>();
            ActionsToPerform = new List<IActionToPerform>();
            // NeverRun, not Default, because Default marks a status not yet read from an older
            // version's RunStatus string, and a new profile has no such string.
            LastRunStatus = AutomatedTransferLastRunStatus.NeverRun;
            FilterCollection = new FilterCollection();
            AutomatedTransferSettings = new AutomatedTransferSettings();
            ExcludeSettings = new ExcludeSettings();
            TransferReports = new List<TransferReportInfo>();
        }

        public List<ITransferSchedule> Schedules { get; private set; }

        public bool HasSchedules
        {
            get { return Schedules.Count > 0; }
        }

        public DeleteOptionSettings LeftDeleteOptionSettings { get; set; }

        public DeleteOptionSettings RightDeleteOptionSettings { get; set; }

        public List<IRenameFileSettings> RenameFileSettings { get; set; }

        public List<IActionToPerform> ActionsToPerform { get; set; }

        public bool IsToTurnOffComputerAfterComplete { get; set; }

        public AutomatedTransferLastRunStatus LastRunStatus { get; set; }

        public string RunStatus { get; set; }

        public FilterCollection FilterCollection { get; private set; }

        public FileConflictResolution FileConflictResolution { get; set; }

        public AutomatedTransferSettings AutomatedTransferSettings { get; private set; }

        public ExcludeSettings ExcludeSettings { get; private set; }

        public List<TransferReportInfo> TransferReports { get; set; }

        /// <summary>
        /// Adds a schedule to this profile.
        /// </summary>
        public void AddSchedule(ITransferSchedule schedule)
        {
            // The GUID is copied once, at add time, so changing ProfileGuid later leaves schedules
            // already added holding the old value. A null schedule throws here.
            schedule.ProfileGuid = ProfileGuid;
            Schedules.Add(schedule);
        }

        public void RemoveSchedule(ITransferSchedule schedule)
        {
            // List.Remove drops the first equal element and does nothing if none matches;
            // WindowsTaskSchedule does not override Equals, so for it only the same instance is
            // removed.
            Schedules.Remove(schedule);
        }

        public void AddActionToPerform(IActionToPerform actionToPerform)
        {
            ActionsToPerform.Add(actionToPerform);
        }
    }
}
