/*
 * Contract for the component that manages transfer profiles and their schedules on top of an
 * IDatabaseLayer passed to Initialize. Profiles and schedules are looked up by GUID strings, and
 * added or deleted profiles and added, updated or deleted schedules are announced through events.
 * It also covers unique naming for profiles and schedules, a selected profile, and keeping
 * schedules in step with the Windows Task Scheduler.
 */
using FtpTransferCore.ClientSettings;
using Scheduler;
using System;
using System.Collections.Generic;
using TransferProfiles;
using TransferProfiles.Schedules;

namespace AfmDatabaseLayer
{
    public interface IProfileManager
    {
        IEnumerable<ITransferProfile> TransferProfiles { get; }
        bool IsLicenseActivated { get; set; }
        string SelectedProfileGuid { get; set; }
        void AddProfile(ITransferProfile transferProfile);
        void UpdateProfile(ITransferProfile transferProfile);
        void RemoveProfile(string profileGuid);
        ITransferProfile GetProfile(string profileGuid);
        ITransferProfile GetSelectedProfile();
        ITransferSchedule GetSelectedSchedule();

        event EventHandler<ProfileEventArgs> ProfileAdded;
        event EventHandler<ProfileEventArgs> ProfileDeleted;
        event EventHandler<DeleteScheduleEventArgs> ScheduleDeleted;
        event EventHandler<AddScheduleEventArgs> ScheduleAdded;
        /// <summary>
        /// Updates are raised with the same AddScheduleEventArgs type that additions use.
        /// </summary>
        event EventHandler<AddScheduleEventArgs> ScheduleUpdated;

        void Initialize(IDatabaseLayer databaseLayer);
        /// <summary>
        /// Profile name checks take only the name, whereas the schedule checks below also take the
        /// schedules to compare against.
        /// </summary>
        bool ProfileWithSameNameAlreadyExists(string profileName);
        string GetUniqueProfileName(string profileName);
        ITransferSchedule GetSchedule(string scheduleGuid);
        IEnumerable<ITransferSchedule> GetAllSchedules();
        int GetScheduleCount();
        /// <summary>
        /// The caller supplies the schedules whose names must be avoided, rather than the manager
        /// using its own list.
        /// </summary>
        string GetUniqueScheduleName(string scheduleName, IEnumerable<ITransferSchedule> allSchedules);
        void DeleteSchedule(string scheduleGuid);
        string TrimSequenceNumber(string profileName);
        void AddToWindowsTaskScheduler(ITransferSchedule schedule);
        void UpdateToWindowsTaskScheduler(ITransferSchedule schedule);
        int GetAutomatedProfilesCount();
        void TryRestoreHiddenProfiles();
        void RemoveExtraSchedulesFromWinTaskScheduler();
        /// <summary>
        /// Takes both the schedule and the collection its name is checked against.
        /// </summary>
        void UpdateScheduleNameIfExists(ITransferSchedule transferSchedule, IEnumerable<ITransferSchedule> schedules);
        ScheduleValidationResult ValidateTasksDir();
        void SetUsername(WindowsTaskSchedule schedule);
        bool IsWindowsTaskSchedulerDisabled();
        void UpdateScheduleCredentialsIfNeeded(WindowsTaskSchedule schedule);
        bool IsScheduleWithSameNameExists(string scheduleName, IEnumerable<ITransferSchedule> allSchedules);
    }
}
