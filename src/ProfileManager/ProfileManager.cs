namespace AfmDatabaseLayer
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Threading;
    using DSUtilities;
    using FtpTransferCore.TransferRequest;
    using global::TransferProfiles.Schedules;
    using Scheduler;
    using System.Runtime.CompilerServices;
    using global::TransferProfiles;

    /// <summary>
    /// Manages the Transfers. Contains a list of profiles
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "AFM-722")]
    public sealed class ProfileManager : IProfileManager
    {
        #region Static Fields

        /// <summary>
        /// Instance of the Singleton <see cref="ProfileManager"/>
        /// </summary>
        private static readonly Lazy<IProfileManager> instance = new Lazy<IProfileManager>(() => new ProfileManager());

        #endregion

        #region Fields

        /// <summary>
        /// The reference to the IDatabaseLayer object that implements the db methods.
        /// </summary>
        private IDatabaseLayer mProfilePersister;

        /// <summary>
        /// The reference to the list of transfer profiles
        /// </summary>
        private List<ITransferProfile> mTransferProfilesList;

        /// <summary>
        /// locks addition, remove or clear of transfer profiles
        /// </summary>
        private readonly object transferProfileAccessLocker = new object();

        /// <summary>
        /// Locks the restoring of schedules into the application
        /// </summary>
        private readonly object instanceLocker = new object();

        /// <summary>
        /// Instance of the schedule manager
        /// </summary>
        private IScheduleManager scheduleManager;

        /// <summary>
        /// Reference to system DsServiceController
        /// </summary>
        private DsServiceController.ServiceController serviceController;

        /// <summary>
        /// Event member for the ProfileAdded event
        /// </summary>
        private EventHandler<ProfileEventArgs> profileAdded;

        /// <summary>
        /// Event member for the ProfileDeleted event
        /// </summary>
        private EventHandler<ProfileEventArgs> profileDeleted;

        /// <summary>
        /// Event member for the ScheduleDeleted event
        /// </summary>
        private EventHandler<DeleteScheduleEventArgs> scheduleDeleted;

        /// <summary>
        /// Event for the ScheduleAdded event.
        /// </summary>
        private EventHandler<AddScheduleEventArgs> scheduleAdded;

        /// <summary>
        /// Event for the ScheduleUpdated event.
        /// </summary>
        private EventHandler<AddScheduleEventArgs> scheduleUpdated;

        /// <summary>
        /// Lock the ProfileAdded event
        /// </summary>
        private readonly object profileAddedLocker = new object();

        /// <summary>
        /// Lock the ProfileDeleted event
        /// </summary>
        private readonly object profileDeletedLocker = new object();

        /// <summary>
        /// Lock the ScheduleDeleted event
        /// </summary>
        private readonly object scheduleDeletedLocker = new object();

        /// <summary>
        /// Lock the ScheduleAdded event
        /// </summary>
        private readonly object scheduleAddedLocker = new object();

        /// <summary>
        /// Lock the ScheduleUpdated event
        /// </summary>
        private readonly object scheduleUpdatedLocker = new object();

        /// <summary>
        /// Represents whether the Activated version is installed
        /// </summary>
        private bool isLicenseActivated;

        /// <summary>
        /// Represents the last selected profile's guid
        /// </summary>
        private string selectedProfileGuid;

        #endregion

        #region Constructor

        /// <summary>
        /// Private constructor for Singleton.
        /// Will get called only the first time.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private ProfileManager()
        {
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the singleton instance.
        /// </summary>
        public static IProfileManager Instance
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return instance.Value; }
        }

        /// <summary>
        /// Gets the list of TransferProfiles
        /// </summary>
        public IEnumerable<ITransferProfile> TransferProfiles
        {
            // This is the live list, not a copy, and it is null until Initialize runs.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return mTransferProfilesList; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether Activated
        /// </summary>
        public bool IsLicenseActivated
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                isLicenseActivated = value;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return isLicenseActivated; }
        }

        /// <summary>
        /// Gets or Sets the selected profile guid 
        /// </summary>
        public string SelectedProfileGuid
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return selectedProfileGuid; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set { selectedProfileGuid = value; }
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// The initialize.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Initialize(IDatabaseLayer profilePersister)
        {
            mProfilePersister = profilePersister;
            // Each call starts from an empty list and reloads everything from the persister. Until
            // the first call, the list and the other references are null.
            mTransferProfilesList = new List<ITransferProfile>();
            scheduleManager = ScheduleManagerFactory.Instance.GetScheduleManager();
            serviceController = new DsServiceController.ServiceController();
            foreach (var transferProfile in mProfilePersister.GetAllProfiles())
            {
                lock (transferProfileAccessLocker)
                {
                    // Names are fixed for every profile kind before the QuickConnect split.
                    // Duplicates are judged against profiles loaded earlier, so the first one
                    // loaded keeps its name.
                    HandleInvalidProfileName(transferProfile);

                    if (transferProfile is QuickConnectProfile)
                    {
                        mTransferProfilesList.Add(transferProfile);
                        continue;
                    }

                    // Every profile that is not a QuickConnectProfile is cast to
                    // IAutomatedTransferProfile, so any other profile type throws here.
                    HandleInvalidAutomatedTransferProfile(transferProfile);
                }
            }
        }

        /// <summary>
        /// Handles the invalid profile name.
        /// </summary>
        /// <param name="transferProfile">The transfer profile object.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HandleInvalidProfileName(ITransferProfile transferProfile)
        {
            var validProfileName = FindValidProfileName(transferProfile);
            if (string.IsNullOrEmpty(validProfileName))
            {
                return;
            }

            transferProfile.Name = validProfileName;
            // This takes the same lock already held by Initialize. C# locks are re-entrant on the
            // same thread, so this does not block.
            UpdateProfile(transferProfile);
        }

        /// <summary>
        /// Finds the valid profile name.
        /// </summary>
        /// <param name="transferProfile">The transfer profile object.</param>
        /// <returns>The valid profile name or empty string if no replace is needed.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string FindValidProfileName(ITransferProfile transferProfile)
        {
            // A reserved name is replaced by a default name built from both file manager settings,
            // made unique if that name is taken.
            if (RegularExpressionValidator.IsReservedKeyword(transferProfile.Name))
            {
                return HandleReservedKeywordProfileName(transferProfile);
            }

            if (!ProfileWithSameNameAlreadyExists(transferProfile.Name))
            {
                // An empty string means the name is already free and nothing is renamed or
                // persisted.
                return string.Empty;
            }

            return GetUniqueProfileName(transferProfile.Name);
        }

        /// <summary>
        /// Handles the reserved keyword profile name.
        /// </summary>
        /// <param name="transferProfile">The transfer profile object.</param>
        /// <returns>The valid profile name or empty string if no changes are needed.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string HandleReservedKeywordProfileName(ITransferProfile transferProfile)
        {
            var defaultProfileName = CreateDefaultProfileName(transferProfile);
            if (!ProfileWithSameNameAlreadyExists(defaultProfileName))
            {
                return defaultProfileName;
            }

            return GetUniqueProfileName(defaultProfileName);
        }

        /// <summary>
        /// Creates the default profile name.
        /// </summary>
        /// <param name="transferProfile">The transfer profile object.</param>
        /// <returns>The default profile name.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string CreateDefaultProfileName(ITransferProfile transferProfile)
        {
            return ProfileNameCreator.CreateDefaultProfileName(transferProfile.LeftFileManagerSettings, transferProfile.RightFileManagerSettings);
        }

        /// <summary>
        /// Handles the invalid automated transfer profile.
        /// </summary>
        /// <param name="transferProfile">The transfer profile object.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HandleInvalidAutomatedTransferProfile(ITransferProfile transferProfile)
        {
            var atp = (IAutomatedTransferProfile)transferProfile;
            // Without activation, only the first automated profile read from the persister is
            // loaded. Every later one returns here, before it is added to the list at the end of
            // this method. The one that is kept is cut down to its first schedule.
            if (!IsLicenseActivated)
            {
                // This count only sees automated profiles already loaded, because the current
                // profile is added to the list after all checks. The first automated profile
                // therefore sees 0 and goes on.
                if (GetAutomatedProfilesCount() > 0)
                {
                    return;
                }

                if (HasMultipleSchedules(atp))
                {
                    ResetSchedules(atp);
                }
            }

            // Each profile guid and schedule guid is added to its application-settings sequence
            // only when missing, so reloading never adds duplicates.
            if (!IsAutomatedTransferProfileGuidInSequence(atp))
            {
                AddProfileGuidToSequence(atp.ProfileGuid);
            }

            if (atp.Schedules.Count > 0)
            {
                foreach (var transferSchedule in atp.Schedules)
                {
                    if (!IsInSchedulerSequenceManager(transferSchedule))
                    {
                        AddScheduleGuidToSequence(transferSchedule.Guid);
                    }

                    var wts = transferSchedule as WindowsTaskSchedule;
                    if (wts != null)
                    {
                        SetUsername(wts);
                    }

                    UpdateScheduleNameIfExists(transferSchedule, atp.Schedules);
                }
            }

            // A Synchronize profile may not keep Rename, Overwrite or OverwriteIfNewer. These
            // become ResumeAppend; other resolutions stay.
            if (HasResumeOnlyTransferRule(atp) && HasReplaceableFileConflictResolution(atp))
            {
                atp.FileConflictResolution = FileConflictResolution.ResumeAppend;
            }

            ExcludeSettingsResetter.ResetHomeDirs(atp);

            foreach (var reportInfo in atp.TransferReports)
            {
                // Legacy reports are those whose new location is still the configuration file.
                if (IsLegacySavedTransferReport(reportInfo))
                {
                    SetNewTransferReportInfo(reportInfo, atp);
                }
            }

            // The profile is added last, so the name, count and schedule checks above compare it
            // only against profiles loaded before it.
            mTransferProfilesList.Add(transferProfile);
        }

        /// <summary>
        /// Adds the schedule guid to the schedule sequence
        /// </summary>
        /// <param name="scheduleGuid">The schedule guid</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void AddScheduleGuidToSequence(string scheduleGuid)
        {
            ApplicationSettingsManager.Instance.ApplicationSettings.ScheduleSequence.Add(scheduleGuid);
        }

        /// <summary>
        /// Determines whether the transfer rule of the automated transfer profile only allows resuming conflicting files
        /// </summary>
        /// <param name="atp">The automated transfer profile</param>
        /// <returns>True if the transfer rule matches, false if not</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool HasResumeOnlyTransferRule(IAutomatedTransferProfile atp)
        {
            return atp.AutomatedTransferSettings.TransferRule == TransferRule.Synchronize;
        }

        /// <summary>
        /// Determines whether the file conflict resolution has to be replaced by resume/append
        /// </summary>
        /// <param name="atp">The automated transfer profile</param>
        /// <returns>True if the file conflict resolution has to be replaced, false if not</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool HasReplaceableFileConflictResolution(IAutomatedTransferProfile atp)
        {
            var resolution = atp.FileConflictResolution;
            return resolution == FileConflictResolution.Rename || resolution == FileConflictResolution.Overwrite || resolution == FileConflictResolution.OverwriteIfNewer;
        }

        /// <summary>
        /// Determine whether the transfer report is still stored in the legacy location.
        /// </summary>
        /// <param name="reportInfo">The transfer report info</param>
        /// <returns>True if the report uses the legacy location, false if not</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool IsLegacySavedTransferReport(TransferReportInfo reportInfo)
        {
            return reportInfo.LocationNew.Equals(TransferReportLocation.ConfigurationFile);
        }

        /// <summary>
        /// Determine whether the transfer reports need to be updated to the new transfer report itemspace and how to update them.
        /// </summary>
        /// <param name="reportInfo">The transfer report info</param>
        /// <param name="atp">The transfer profile owning the report</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void SetNewTransferReportInfo(TransferReportInfo reportInfo, ITransferProfile atp)
        {
            reportInfo.ProfileGuid = atp.ProfileGuid;
            // A report that failed to save gets an empty path and keeps its legacy location, so it
            // counts as legacy again on every load.
            if (reportInfo.IsFailedToSave)
            {
                reportInfo.ReportFileFullPath = string.Empty;
                return;
            }

            // The old Location becomes the full file path and the report is moved to the report
            // directory location.
            reportInfo.ReportFileFullPath = reportInfo.Location;
            reportInfo.LocationNew = TransferReportLocation.SentinelReportDir;
        }

        /// <summary>
        /// Rename transfer schedule name with unique by operations in this scope
        /// </summary>
        /// <param name="transferSchedule">The transfer schedule </param>
        /// <param name="schedules">The transfer schedules</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateScheduleNameIfExists(ITransferSchedule transferSchedule, IEnumerable<ITransferSchedule> schedules)
        {
            // During Initialize the profile being loaded is not in the list yet, so its own
            // schedules are added to the loaded ones here. Otherwise two schedules of the same
            // profile with one name would not be caught.
            var allSchedules = GetAllAndNewSchedules(schedules);
            if (IsScheduleWithSameNameExists(transferSchedule, allSchedules))
            {
                transferSchedule.Name = GetUniqueScheduleName(transferSchedule.Name, allSchedules);
            }
        }

        /// <summary>
        /// Get all and new schedules
        /// </summary>
        /// <param name="newSchedules">The new schedules</param>
        /// <returns>All existing schedules followed by the new schedules</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private List<ITransferSchedule> GetAllAndNewSchedules(IEnumerable<ITransferSchedule> newSchedules)
        {
            var allSchedules = new List<ITransferSchedule>();
            allSchedules.AddRange(GetAllSchedules());
            allSchedules.AddRange(newSchedules);
            return allSchedules;
        }

        /// <summary>
        /// Determines if schedule with same name already exists
        /// </summary>
        /// <param name="transferSchedule">Current schedule</param>
        /// <param name="allSchedules">Other possibly existing schedules</param>
        /// <returns>True if exists, false if not</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool IsScheduleWithSameNameExists(ITransferSchedule transferSchedule, IEnumerable<ITransferSchedule> allSchedules)
        {
            // The same schedule can be in the combined list twice (once as loaded, once among the
            // new ones). Skipping equal guids keeps a schedule from clashing with itself.
            return allSchedules.Any(schedule => !transferSchedule.Guid.Equals(schedule.Guid) && transferSchedule.Name.Equals(schedule.Name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Determines whether the atp has multiple schedules
        /// </summary>
        /// <param name="atp">The automated transfer profile</param>
        /// <returns>True if multiple schedules exist</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool HasMultipleSchedules(IAutomatedTransferProfile atp)
        {
            return atp.HasSchedules && atp.Schedules.Count > 1;
        }

        /// <summary>
        /// Remove all transfer schedules from list
        /// </summary>
        /// <param name="atp">The automated transfer profile</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void ResetSchedules(IAutomatedTransferProfile atp)
        {
            // Removes from the end down to index 1, so the schedule at index 0 is always kept and
            // the indexes still to visit never shift. For example, 3 schedules → indexes 2 and 1
            // are removed and one schedule is left. With 0 or 1 schedules the loop does nothing.
            for (var i = atp.Schedules.Count - 1; i > 0; i--)
            {
                atp.Schedules.RemoveAt(i);
            }
        }

        /// <summary>
        /// Determines whether the automated transfer profile guid is in the sequence manager
        /// </summary>
        /// <param name="transferProfile">The automated transfer profile</param>
        /// <returns>True if in sequence, false if not</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool IsAutomatedTransferProfileGuidInSequence(ITransferProfile transferProfile)
        {
            return ApplicationSettingsManager.Instance.ApplicationSettings.AutomatedProfileSequence.Contains(transferProfile.ProfileGuid);
        }

        /// <summary>
        /// Adds the automated transfer profile guid to the profile sequence
        /// </summary>
        /// <param name="profileGuid">The profile guid</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void AddProfileGuidToSequence(string profileGuid)
        {
            ApplicationSettingsManager.Instance.ApplicationSettings.AutomatedProfileSequence.Add(profileGuid);
        }

        /// <summary>
        /// Determines whether the schedule guid is in the sequence manager
        /// </summary>
        /// <param name="transferSchedule">The transfer schedule</param>
        /// <returns>True if in sequence, false if not</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool IsInSchedulerSequenceManager(ITransferSchedule transferSchedule)
        {
            return ApplicationSettingsManager.Instance.ApplicationSettings.ScheduleSequence.Contains(transferSchedule.Guid);
        }

        /// <summary>
        /// Sets the Username in the WindowsTaskSchedule if Username empty
        /// </summary>
        /// <param name="schedule">The WindowsTaskSchedule</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetUsername(WindowsTaskSchedule schedule)
        {
            if (string.IsNullOrEmpty(schedule.UserName))
            {
                schedule.UserName = GetLocalUserName();
            }
        }

        /// <summary>
        /// Gets the local user name.
        /// </summary>
        /// <returns>The local user name in the form of domain\username.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string GetLocalUserName()
        {
            return Environment.UserDomainName + @"\" + Environment.UserName;
        }

        /// <summary>
        /// Gets the AutomatedTransferProfiles count
        /// </summary>
        /// <returns>The AutomatedTransferProfiles count</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetAutomatedProfilesCount()
        {
            // Counts the live list directly, by interface, without taking the lock.
            return TransferProfiles.OfType<IAutomatedTransferProfile>().Count();
        }

        /// <summary>
        /// The try restore hidden profiles.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void TryRestoreHiddenProfiles()
        {
            foreach (ITransferProfile dbProfile in mProfilePersister.GetAllProfiles())
            {
                if (IsSavedInApplication(dbProfile))
                {
                    // A profile that is already loaded keeps its loaded copy. Only schedules whose
                    // guid it lacks are merged in from the database.
                    OverwriteProfileInApplication(dbProfile);
                    continue;
                }

                // A profile that is stored but not loaded is deleted from the database (raising
                // ProfileDeleted) and then written back by AddProfile (raising ProfileAdded). Its
                // name and schedule names are made unique against the loaded profiles before it is
                // added.
                RemoveProfile(dbProfile.ProfileGuid);
                HandleInvalidProfileName(dbProfile);
                OverrideAutomatedTransferProfileSchedulesInApplicationData(dbProfile);
                AddProfile(dbProfile);
            }
        }

        /// <summary>
        /// Determines whether the profile is saved in application.
        /// </summary>
        /// <param name="dbProfile">The database profile.</param>
        /// <returns>True if saved, false if not.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsSavedInApplication(ITransferProfile dbProfile)
        {
            return TransferProfiles.Any(appProfile => appProfile.ProfileGuid.Equals(dbProfile.ProfileGuid));
        }

        /// <summary>
        /// Replaces the transfer profile if there were changes during a task.
        /// </summary>
        /// <param name="dbProfile">The database profile.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OverwriteProfileInApplication(ITransferProfile dbProfile)
        {
            var dbAtp = dbProfile as AutomatedTransferProfile;
            if (dbAtp == null)
            {
                return;
            }

            // IsSavedInApplication found this guid, so GetProfile returns a profile. It must be
            // the concrete AutomatedTransferProfile or the cast throws.
            var appAtp = (AutomatedTransferProfile)GetProfile(dbProfile.ProfileGuid);
            // Schedules already in the loaded profile (same guid) are skipped, so repeated
            // restores add nothing twice.
            foreach (var dbSchedule in dbAtp.Schedules.Where(dbSchedule => !IsScheduleAlreadyRestored(appAtp, dbSchedule)))
            {
                lock (instanceLocker)
                {
                    // This must run before the schedule is added to the profile. The name-only
                    // overload does not skip equal guids, so once added the schedule would match
                    // its own name and always be renamed.
                    EnsureScheduleWithNameDoesNotAlreadyExist(dbSchedule);

                    appAtp.AddSchedule(dbSchedule);
                    AddToWindowsTaskScheduler(dbSchedule);
                }
            }

            // Persisted even when no schedule was merged.
            UpdateProfile(appAtp);
        }

        /// <summary>
        /// Determines whether schedule is already restored.
        /// </summary>
        /// <param name="appAtp">The automated transfer profile in the application.</param>
        /// <param name="dbSchedule">The database schedule.</param>
        /// <returns>True if already restored, false if not.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool IsScheduleAlreadyRestored(IAutomatedTransferProfile appAtp, ITransferSchedule dbSchedule)
        {
            return appAtp.Schedules.Any(appSchedule => appSchedule.Guid.Equals(dbSchedule.Guid));
        }

        /// <summary>
        /// Ensures that no added schedule has a name that already exists by renaming.
        /// </summary>
        /// <param name="dbSchedule">The database schedule.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void EnsureScheduleWithNameDoesNotAlreadyExist(ITransferSchedule dbSchedule)
        {
            // Exact, case-insensitive name match with no guid exclusion, so this must run on a
            // schedule not yet in any loaded profile.
            if (IsScheduleWithSameNameExists(dbSchedule.Name, GetAllSchedules()))
            {
                dbSchedule.Name = GetUniqueScheduleName(dbSchedule.Name, GetAllSchedules());
            }
        }

        /// <summary>
        /// Sets missing user names and unique names on the schedules of an automated transfer profile.
        /// </summary>
        /// <param name="transferProfile">The transfer profile.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OverrideAutomatedTransferProfileSchedulesInApplicationData(ITransferProfile transferProfile)
        {
            var atp = transferProfile as IAutomatedTransferProfile;
            // QuickConnect profiles and automated profiles without schedules need no schedule
            // fix-up.
            if (atp == null || !atp.HasSchedules)
            {
                return;
            }

            foreach (var schedule in atp.Schedules)
            {
                var wts = schedule as WindowsTaskSchedule;
                if (wts != null)
                {
                    SetUsername(wts);
                }

                UpdateScheduleNameIfExists(schedule, atp.Schedules);
            }
        }

        /// <summary>
        /// Add this profile to the list
        /// </summary>
        /// <param name="transferProfile">The TransferProfile object to add</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddProfile(ITransferProfile transferProfile)
        {
            lock (transferProfileAccessLocker)
            {
                mTransferProfilesList.Add(transferProfile);

                var atp = transferProfile as AutomatedTransferProfile;
                if (atp != null)
                {
                    // Same rule as on load: under Synchronize, Rename, Overwrite and
                    // OverwriteIfNewer become ResumeAppend.
                    if (HasResumeOnlyTransferRule(atp) && HasReplaceableFileConflictResolution(atp))
                    {
                        atp.FileConflictResolution = FileConflictResolution.ResumeAppend;
                    }

                    if (atp.HasSchedules)
                    {
                        if (!IsLicenseActivated)
                        {
                            // Without activation, a newly added profile keeps only its first
                            // schedule. The count of other automated profiles is not checked here.
                            ResetSchedules(atp);
                        }

                        foreach (var schedule in atp.Schedules)
                        {
                            AddToWindowsTaskScheduler(schedule);
                        }
                    }
                }

                // Persisted last, so the stored copy already has the adjusted conflict resolution
                // and the trimmed schedules.
                mProfilePersister.AddProfile(transferProfile);
            }

            // Raised after the lock is released, so handlers can call back into this manager from
            // other threads without waiting on the list lock.
            OnProfileAdded(new ProfileEventArgs(transferProfile.ProfileGuid));
        }

        /// <summary>
        /// Add a schedule to the Windows Task Scheduler
        /// </summary>
        /// <param name="schedule">The schedule to Add</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddToWindowsTaskScheduler(ITransferSchedule schedule)
        {
            var wts = schedule as WindowsTaskSchedule;
            if (wts != null && !IsWindowsTaskSchedulerDisabled())
            {
                UpdateScheduleCredentialsIfNeeded(wts);

                // Only the first trigger is looked at. First() throws on an empty trigger list, so
                // a WindowsTaskSchedule must have at least one trigger here.
                var trigger = wts.Triggers.First();
                var hasIntervalTrigger = trigger is Daily && trigger.RepeatEveryNMinute != 0;
                if (hasIntervalTrigger)
                {
                    // Daily triggers that repeat every N minutes get a repetition window 10
                    // seconds short of a full day. Each day's repeats end before the next daily
                    // start. A value of 0 for the interval means no repetition, and the trigger is
                    // left as it is.
                    trigger.RepetitionDuration = new TimeSpan(0, 23, 59, 50);
                }

                try
                {
                    scheduleManager.AddSchedule(wts);
                }
                catch (Exception)
                {
                    // If registration fails, the method returns before ScheduleAdded is raised.
                    // Listeners hear about a Windows task schedule only once it was registered, or
                    // when the scheduler service is stopped.
                    return;
                }
            }

            // Also raised for schedules that are not WindowsTaskSchedule, and when the scheduler
            // service is stopped and nothing was registered.
            OnScheduleAdded(new AddScheduleEventArgs(schedule));
        }

        /// <summary>
        /// Determines whether the Windows Task Scheduler is disabled
        /// </summary>
        /// <returns>True if disabled, false if not</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsWindowsTaskSchedulerDisabled()
        {
            return serviceController.IsStopped(DsServiceController.ServiceType.SchedulerService);
        }

        /// <summary>
        /// The remove profile.
        /// </summary>
        /// <param name="profileGuid">
        /// The profile guid to be removed.
        /// </param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemoveProfile(string profileGuid)
        {
            lock (transferProfileAccessLocker)
            {
                var transferProfile = mTransferProfilesList.FirstOrDefault(p => p.ProfileGuid == profileGuid);

                var automatedProfile = transferProfile as AutomatedTransferProfile;
                if (automatedProfile != null)
                {
                    // Always takes index 0 until none are left, so removal inside the loop never
                    // skips an entry. Each schedule is taken out of the task scheduler before it
                    // leaves the profile.
                    while (automatedProfile.HasSchedules)
                    {
                        var schedule = automatedProfile.Schedules[0];
                        DeleteFromWindowsTaskScheduler(schedule);
                        // The guid is read before the schedule is removed, so the event carries
                        // it.
                        var scheduleGuid = schedule.Guid;
                        automatedProfile.RemoveSchedule(schedule);
                        OnScheduleDeleted(new DeleteScheduleEventArgs(scheduleGuid));
                    }
                }

                // If no profile matches, transferProfile is null and nothing is removed from the
                // list. The database delete and ProfileDeleted below still happen.
                mTransferProfilesList.Remove(transferProfile);
            }

            // The database delete and the event run outside the list lock, so event handlers never
            // run while holding it.
            mProfilePersister.DeleteProfile(profileGuid);
            OnProfileDeleted(new ProfileEventArgs(profileGuid));
        }

        /// <summary>
        /// Pass the profile to update to the Persister
        /// </summary>
        /// <param name="transferProfile">
        /// The Profile to update.
        /// </param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateProfile(ITransferProfile transferProfile)
        {
            lock (transferProfileAccessLocker)
            {
                mProfilePersister.UpdateProfile(transferProfile);
            }
        }

        /// <summary>
        /// Get the profile from the profiles list
        /// </summary>
        /// <param name="profileGuid">The Id of the Profile</param>
        /// <returns>The Profile with the specified Id</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ITransferProfile GetProfile(string profileGuid)
        {
            lock (transferProfileAccessLocker)
            {
                return mTransferProfilesList.FirstOrDefault(profile => profile.ProfileGuid == profileGuid);
            }
        }

        /// <summary>
        /// Get the selected profile from the list based on the guid of the selected profile
        /// </summary>
        /// <returns> The selected profile </returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ITransferProfile GetSelectedProfile()
        {
            lock (transferProfileAccessLocker)
            {
                return mTransferProfilesList.FirstOrDefault(profile => profile.ProfileGuid == SelectedProfileGuid);
            }
        }

        /// <summary>
        /// Gets the selected schedule
        /// </summary>
        /// <returns>The selected schedule</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ITransferSchedule GetSelectedSchedule()
        {
            return GetSchedule(SelectedProfileGuid);
        }

        /// <summary>
        /// check if a profile already exists with the passed in name
        /// </summary>
        /// <param name="profileName">The name of the profile.</param>
        /// <returns>
        /// The profile with same name already exists.
        /// </returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ProfileWithSameNameAlreadyExists(string profileName)
        {
            return TransferProfiles.Any(transferProfile => string.Compare(transferProfile.Name, profileName, StringComparison.OrdinalIgnoreCase) == 0);
        }

        /// <summary>
        /// Gets the unique profile name.
        /// </summary>
        /// <param name="profileName">The profile name.</param>
        /// <returns>
        /// The unique profile name.
        /// </returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetUniqueProfileName(string profileName)
        {
            // Remove the sequence number
            var newName = TrimSequenceNumber(profileName);

            // Get a free sequence number.
            var sequenceNumber = FindFreeSequenceNumber(newName);

            // Result shape is "Name (n)", which TrimSequenceNumber strips back to "Name".
            return string.Format("{0} ({1})", newName, sequenceNumber);
        }

        /// <summary>
        /// Remove the sequence number at the end of the profile name if any.
        /// </summary>
        /// <param name="profileName">Profile name</param>
        /// <returns>Profile name without sequence</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string TrimSequenceNumber(string profileName)
        {
            // Drops a trailing "(digits)" plus any extra ")" after it, then trims the space left
            // behind. For example, "Backup (3)" → "Backup"; "Backup" stays "Backup".
            return Regex.Replace(profileName, @"\((\d)+\)+$", string.Empty).Trim();
        }

        /// <summary>
        /// Finds a free sequence number.
        /// </summary>
        /// <param name="trimmedProfileName">Name of the profile.</param>
        /// <returns>Returns a free sequence number.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private int FindFreeSequenceNumber(string trimmedProfileName)
        {
            var sequenceNumber = 1;
            foreach (var transferProfile in TransferProfiles)
            {
                if (TrimSequenceNumber(transferProfile.Name).Equals(trimmedProfileName, StringComparison.OrdinalIgnoreCase))
                {
                    var sequenceNumberFromProfile = GetSequenceNumber(transferProfile.Name);
                    sequenceNumber = Math.Max(sequenceNumberFromProfile, sequenceNumber);
                }
            }

            // Starts at 1 and takes the highest number found among names with the same base, then
            // adds one. For example, "Backup" (no number, -1) and "Backup (4)" exist → max(1, -1,
            // 4) = 4 → "Backup (5)". If only "Backup" exists → 2.
            return ++sequenceNumber;
        }

        /// <summary>
        /// Gets the sequence number.
        /// </summary>
        /// <param name="profileName">The profile name.</param>
        /// <returns>The sequence number.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static int GetSequenceNumber(string profileName)
        {
            var match = Regex.Match(profileName, @"\((?<number>\d+)\)+$", RegexOptions.IgnoreCase);
            int sequenceNumber;
            if (match.Success)
            {
                try
                {
                    sequenceNumber = Convert.ToInt32(match.Groups["number"].Value);
                }
                catch (OverflowException)
                {
                    // A number too large for an int becomes -1, below the starting value 1, so
                    // such a name never affects the chosen number.
                    sequenceNumber = -1;//set the minimum value
                }
            }
            else
            {
                // Names with no trailing "(n)" return -1, which is below the starting value of
                // both finders, so they are ignored.
                return -1;
            }

            return sequenceNumber;
        }

        /// <summary>
        /// Gets the schedule with specified id
        /// </summary>
        /// <param name="scheduleGuid">The id of the schedule</param>
        /// <returns>The schedule</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ITransferSchedule GetSchedule(string scheduleGuid)
        {
            return GetAllSchedules().ToList().FirstOrDefault(schedule => schedule.Guid == scheduleGuid);
        }

        /// <summary>
        /// Gets all available schedules
        /// </summary>
        /// <returns> All available schedules </returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<ITransferSchedule> GetAllSchedules()
        {
            List<ITransferSchedule> list = new List<ITransferSchedule>();
            // Works on a copy of the profile list taken under the lock. Only the concrete
            // AutomatedTransferProfile type is counted here, while GetAutomatedProfilesCount
            // counts the interface.
            foreach (AutomatedTransferProfile transferProfile in GetAutomatedTransferProfilesInApplication().Where(p => p.HasSchedules).ToList())
            {
                list.AddRange(transferProfile.Schedules);
            }

            return list;
        }

        /// <summary>
        /// Gets the automated transfer profiles of the application
        /// </summary>
        /// <returns>The automated transfer profiles</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private IEnumerable<AutomatedTransferProfile> GetAutomatedTransferProfilesInApplication()
        {
            lock (transferProfileAccessLocker)
            {
                // Copied while locked, so callers can enumerate the result while profiles are
                // added or removed.
                return mTransferProfilesList.OfType<AutomatedTransferProfile>().ToList();
            }
        }

        /// <summary>
        /// Gets the total count of schedules in PM
        /// </summary>
        /// <returns>Returns the total count of schedules in profile manager</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetScheduleCount()
        {
            return GetAllSchedules().ToList().Count;
        }

        /// <summary>
        /// Gets the unique schedule name.
        /// </summary>
        /// <param name="scheduleName">The profile name.</param>
        /// <param name="allSchedules">All schedules</param>
        /// <returns>
        /// The unique schedule name.
        /// </returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetUniqueScheduleName(string scheduleName, IEnumerable<ITransferSchedule> allSchedules)
        {
            // Remove the sequence number
            var newName = TrimScheduleSequenceNumber(scheduleName);

            // Get a free sequence number.
            var sequenceNumber = FindFreeScheduleSequenceNumber(newName,  allSchedules);

            return string.Format("{0} ({1})", newName, sequenceNumber);
        }

        /// <summary>
        /// Remove the sequence number at the end of the schedule name if any.
        /// </summary>
        /// <param name="scheduleName">Schedule name</param>
        /// <returns>Schedule name without sequence</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string TrimScheduleSequenceNumber(string scheduleName)
        {
            return Regex.Replace(scheduleName, @"\((\d)+\)+$", string.Empty).Trim();
        }

        /// <summary>
        /// Finds a free schedule sequence number.
        /// </summary>
        /// <param name="trimmedScheduleName">Name of the profile.</param>
        /// <param name="allSchedules">To check for duplicate</param>
        /// <returns>Returns a free sequence number.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static int FindFreeScheduleSequenceNumber(string trimmedScheduleName, IEnumerable<ITransferSchedule> allSchedules)
        {
            var sequenceNumber = 1;
            foreach (var schedule in allSchedules)
            {
                // This is a prefix match, unlike the profile finder, which compares whole trimmed
                // names. For example, when renaming "Daily", an existing "Daily backup (7)" also
                // counts, giving "Daily (8)".
                if (ScheduleStartsWithIgnoreCase(trimmedScheduleName, schedule.Name))
                {
                    var sequenceNumberFromSchedule = GetSequenceNumber(schedule.Name);
                    if (sequenceNumberFromSchedule > sequenceNumber)
                    {
                        sequenceNumber = sequenceNumberFromSchedule;
                    }
                }
            }

            // The first clash gets 2, as for profiles: "Nightly" alongside an existing "Nightly" →
            // "Nightly (2)".
            return ++sequenceNumber;
        }

        /// <summary>
        /// Determines whether the schedule name starts with the new schedule without case sensitivity
        /// </summary>
        /// <param name="newSchedule">The new schedule name</param>
        /// <param name="existingSchedule">The existing schedule name</param>
        /// <returns>True if starts with ignoring case, false if not</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool ScheduleStartsWithIgnoreCase(string newSchedule, string existingSchedule)
        {
            return existingSchedule.StartsWith(newSchedule, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Remove the Schedule from the profile and SchedulesList
        /// </summary>
        /// <param name="scheduleGuid">The schedule to remove</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DeleteSchedule(string scheduleGuid)
        {
            // The guid must match a loaded schedule whose profile is an AutomatedTransferProfile,
            // or the lookups below throw.
            var schedule = GetSchedule(scheduleGuid);
            var atp = (AutomatedTransferProfile)GetProfile(schedule.ProfileGuid);
            // Order: unregister, remove from the profile, notify, then persist the profile without
            // the schedule.
            DeleteFromWindowsTaskScheduler(schedule);
            atp.RemoveSchedule(schedule);
            OnScheduleDeleted(new DeleteScheduleEventArgs(scheduleGuid));
            UpdateProfile(atp);
        }

        /// <summary>
        /// Deletes the schedule from Windows Task Scheduler
        /// </summary>
        /// <param name="schedule">The schedule</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DeleteFromWindowsTaskScheduler(ITransferSchedule schedule)
        {
            var wts = schedule as WindowsTaskSchedule;
            if (wts != null && !IsWindowsTaskSchedulerDisabled())
            {
                try
                {
                    // Task scheduler errors are ignored, so removal from the profile still goes
                    // ahead.
                    scheduleManager.DeleteSchedule(wts);
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Updates the schedule to Windows Task Scheduler by removing existing and adding updated schedule
        /// </summary>
        /// <param name="schedule">The schedule to Update</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateToWindowsTaskScheduler(ITransferSchedule schedule)
        {
            if (!IsWindowsTaskSchedulerDisabled())
            {
                var wts = schedule as WindowsTaskSchedule;
                if (wts != null)
                {
                    try
                    {
                        UpdateScheduleCredentialsIfNeeded(wts);
                        // Only access errors are ignored. Any other exception skips
                        // ScheduleUpdated.
                        scheduleManager.UpdateSchedule(wts);
                    }
                    catch (UnauthorizedAccessException)
                    {
                    }
                }
                else
                {
                    //if the schedule is old with different type and now schedule is WindowsTaskSchedule, remove the schedule from windows task scheduler.       
                    if (scheduleManager.IsScheduleExists(schedule.ProductLongName, schedule.Guid))
                    {
                        scheduleManager.DeleteSchedule(schedule.ProductLongName, schedule.Guid);
                    }
                }
            }

            // Raised even when the scheduler service is stopped and nothing was changed in the
            // task scheduler.
            OnScheduleUpdated(new AddScheduleEventArgs(schedule));
        }

        /// <summary>
        /// Removes the extra schedules from Windows Task Scheduler
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemoveExtraSchedulesFromWinTaskScheduler()
        {
            // Only the first schedule of the first automated profile stored in the database stays
            // registered. All other loaded schedules are deleted from the task scheduler but stay
            // in memory. If there is no such profile or schedule, the empty guid matches none, so
            // every schedule is deleted from the task scheduler.
            var atpFromDb = GetAutomatedTransferProfile();
            var scheduleGuidFromDb = GetTransferScheduleGuid(atpFromDb);

            RemoveSchedulesThatDoNotMatch(scheduleGuidFromDb);
        }

        /// <summary>
        /// Removes the schedules that do not match the schedule guid
        /// </summary>
        /// <param name="scheduleGuidFromDb">The schedule guid to match</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RemoveSchedulesThatDoNotMatch(string scheduleGuidFromDb)
        {
            foreach (var transferSchedule in GetAllSchedules())
            {
                // Guid comparison is ordinal and case-sensitive.
                if (!scheduleGuidFromDb.Equals(transferSchedule.Guid))
                {
                    DeleteFromWindowsTaskScheduler(transferSchedule);
                }
            }
        }

        /// <summary>
        /// Gets the automated transfer profile.
        /// </summary>
        /// <returns>The automated transfer profile.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private IAutomatedTransferProfile GetAutomatedTransferProfile()
        {
            return mProfilePersister.GetAllProfiles().OfType<IAutomatedTransferProfile>().FirstOrDefault();
        }

        /// <summary>
        /// Gets the transfer schedule guid.
        /// </summary>
        /// <param name="atp">The automated transfer profile.</param>
        /// <returns>The transfer schedule guid.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string GetTransferScheduleGuid(IAutomatedTransferProfile atp)
        {
            // Either missing case yields an empty guid, which matches no schedule.
            if (atp == null)
            {
                return string.Empty;
            }

            if (!atp.HasSchedules)
            {
                return string.Empty;
            }

            return atp.Schedules[0].Guid;
        }

        /// <summary>
        /// Validate if Jobs Directory exists and is accessible
        /// </summary>
        /// <returns>ScheduleValidationResult</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ScheduleValidationResult ValidateTasksDir()
        {
            // A new WindowsTaskSchedule is created only for its product names.
            WindowsTaskSchedule schedule = new WindowsTaskSchedule();
            return scheduleManager.ValidateTasksDir(schedule.ProductShortName, schedule.ProductLongName);
        }

        /// <summary>
        /// Updates the schedule credentials if needed.
        /// </summary>
        /// <param name="schedule">The schedule.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateScheduleCredentialsIfNeeded(WindowsTaskSchedule schedule)
        {
            var currentWindowsUser = IsCurrentWindowsUser(schedule.UserName);
            if (!currentWindowsUser)
            {
                // The schedule is rebound to the identity this process runs under.
                schedule.UserName = System.Security.Principal.WindowsIdentity.GetCurrent().Name;
            }

            var hasValidCredentialsToActWhenUserNotLoggedIn = true;
            if (schedule.RunEvenIfNotLoggedOn)
            {
                hasValidCredentialsToActWhenUserNotLoggedIn = AreWindowsUserCredentialsValid(schedule.Password);
                if (!hasValidCredentialsToActWhenUserNotLoggedIn)
                {
                    // If the stored password does not validate, the task falls back to running
                    // only while the user is logged on, and the password is cleared.
                    schedule.RunEvenIfNotLoggedOn = false;
                    schedule.Password = string.Empty;
                }
            }

            // The profile is persisted only when the user or the credentials were changed above.
            if (currentWindowsUser && hasValidCredentialsToActWhenUserNotLoggedIn)
            {
                return;
            }

            // The owning profile is persisted, so schedule changes reach the database through it.
            // The schedule's ProfileGuid must match a loaded profile.
            UpdateProfile(GetProfile(schedule.ProfileGuid));
        }

        /// <summary>
        /// Determines whether it is the current windows user.
        /// </summary>
        /// <param name="scheduleUserName">The schedule user name.</param>
        /// <returns><c>true</c> if the schedule has the same user name as the current Windows user, otherwise <c>false</c>.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool IsCurrentWindowsUser(string scheduleUserName)
        {
            return scheduleUserName.Equals(System.Security.Principal.WindowsIdentity.GetCurrent().Name);
        }

        /// <summary>
        /// Determines whether the password is valid for the current Windows user.
        /// </summary>
        /// <param name="schedulePassword">The schedule password.</param>
        /// <returns><c>true</c> if the password is valid for the current Windows user, otherwise <c>false</c>.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool AreWindowsUserCredentialsValid(string schedulePassword)
        {
            return Schedule.ValidateCurrentWinUserCredentials(schedulePassword); 
        }

        #endregion

        #region Events

        /// <summary>
        /// The ProfileAdded Event handler.
        /// </summary>
        public event EventHandler<ProfileEventArgs> ProfileAdded
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                // Each event has its own lock, so subscribing and raising are serialized per event
                // only.
                lock (profileAddedLocker)
                {
                    profileAdded += value;
                }
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                lock (profileAddedLocker)
                {
                    profileAdded -= value;
                }
            }
        }

        /// <summary>
        /// The ProfileDeleted Event Handler.
        /// </summary>
        public event EventHandler<ProfileEventArgs> ProfileDeleted
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                lock (profileDeletedLocker)
                {
                    profileDeleted += value;
                }
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                lock (profileDeletedLocker)
                {
                    profileDeleted -= value;
                }
            }
        }

        /// <summary>
        /// The ScheduleDeleted Event Handler.
        /// </summary>
        public event EventHandler<DeleteScheduleEventArgs> ScheduleDeleted
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                lock (scheduleDeletedLocker)
                {
                    scheduleDeleted += value;
                }
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                lock (scheduleDeletedLocker)
                {
                    scheduleDeleted -= value;
                }
            }
        }

        /// <summary>
        /// Raises the profile added event.
        /// </summary>
        /// <param name="e">
        /// The e.
        /// </param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnProfileAdded(ProfileEventArgs e)
        {
            // Handlers run while this lock is held, so an add or remove on another thread waits
            // until all handlers return.
            lock (profileAddedLocker)
            {
                if (profileAdded != null)
                {
                    profileAdded(this, e);
                }
            }
        }

        /// <summary>
        /// Raises the profile deleted event
        /// </summary>
        /// <param name="e">The e.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnProfileDeleted(ProfileEventArgs e)
        {
            lock (profileDeletedLocker)
            {
                if (profileDeleted != null)
                {
                    profileDeleted(this, e);
                }
            }
        }

        /// <summary>
        /// Raises the schedule deleted event
        /// </summary>
        /// <param name="e">The e.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnScheduleDeleted(DeleteScheduleEventArgs e)
        {
            lock (scheduleDeletedLocker)
            {
                if (scheduleDeleted != null)
                {
                    scheduleDeleted(this, e);
                }
            }
        }

        /// <summary>
        /// The ScheduleAdded Event Handler.
        /// </summary>
        public event EventHandler<AddScheduleEventArgs> ScheduleAdded
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                lock (scheduleAddedLocker)
                {
                    scheduleAdded += value;
                }
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                lock (scheduleAddedLocker)
                {
                    scheduleAdded -= value;
                }
            }
        }

        /// <summary>
        /// Raises the schedule added event.
        /// </summary>
        /// <param name="e">
        /// The e.
        /// </param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnScheduleAdded(AddScheduleEventArgs e)
        {
            lock (scheduleAddedLocker)
            {
                if (scheduleAdded != null)
                {
                    scheduleAdded(this, e);
                }
            }
        }

        /// <summary>
        /// The ScheduleUpdated Event Handler.
        /// </summary>
        public event EventHandler<AddScheduleEventArgs> ScheduleUpdated
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                lock (scheduleUpdatedLocker)
                {
                    scheduleUpdated += value;
                }
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                lock (scheduleUpdatedLocker)
                {
                    scheduleUpdated -= value;
                }
            }
        }
        /// <summary>
        /// Raises the schedule updated event.
        /// </summary>
        /// <param name="e">
        /// The e.
        /// </param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnScheduleUpdated(AddScheduleEventArgs e)
        {
            lock (scheduleUpdatedLocker)
            {
                if (scheduleUpdated != null)
                {
                    scheduleUpdated(this, e);
                }
            }
        }

        #endregion

        #region Public methods
        /// <summary>
        /// Determines whether schedule with same name already exists
        /// </summary>
        /// <param name="scheduleName">Current schedule</param>
        /// <param name="allSchedules">Other possibly existing schedules</param>
        /// <returns>True if exists, false if not</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsScheduleWithSameNameExists(string scheduleName, IEnumerable<ITransferSchedule> allSchedules)
        {
            // Whole-name, case-insensitive match. Unlike the private overload, it does not skip a
            // schedule with the same guid.
            if (allSchedules.Any(schedule => scheduleName.Equals(schedule.Name, StringComparison.OrdinalIgnoreCase)))
                return true;
            return false;
        }
        #endregion
    }
}
