/*
 * Tests of the ProfileManager singleton, used through IProfileManager as Pm. It loads profiles
 * from Db into TransferProfiles, writes changes back to Db, and registers schedules as task files
 * through ScheduleManager, raising an event for each step. Each test instance subscribes to the
 * five events in its constructor and records them as "EventName guid" strings in the events list.
 * Dispose unsubscribes those handlers because the singleton outlives the instance. Start opens the
 * "PM Tests" database and calls Pm.Initialize, while tests about loading call Open, write to Db
 * directly and then call Initialize. The expected results assume a run with no license, where only
 * the first automated profile and its first schedule are kept.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Principal;
using FtpTransferCore.TransferRequest;
using Scheduler;
using TransferProfiles;
using TransferProfiles.Schedules;
using Xunit;

namespace AfmDatabaseLayer.Tests
{
    /// <summary>
    /// xUnit creates a new instance for each test, so events starts empty in every test.
    /// </summary>
    public class ProfileManagerTests : TestFolder, IDisposable
    {
        /// <summary>
        /// The tests tell two user names apart: CurrentUser is the Windows identity name, and
        /// LocalUser is the domain and user name joined by a backslash. SetUsername fills in
        /// LocalUser, while credential updates store CurrentUser.
        /// </summary>
        private static readonly string CurrentUser = WindowsIdentity.GetCurrent().Name;
        private static readonly string LocalUser = Environment.UserDomainName + @"\" + Environment.UserName;
        private readonly List<string> events = new List<string>();

        /// <summary>
        /// The handlers are attached to the shared singleton, so they have to be detached again in
        /// Dispose.
        /// </summary>
        public ProfileManagerTests()
        {
            Pm.ProfileAdded += OnProfileAdded;
            Pm.ProfileDeleted += OnProfileDeleted;
            Pm.ScheduleAdded += OnScheduleAdded;
            Pm.ScheduleUpdated += OnScheduleUpdated;
            Pm.ScheduleDeleted += OnScheduleDeleted;
        }

        /// <summary>
        /// Detaches this instance's handlers so that later tests do not write into this list. The
        /// Dispose() call below is the inherited method, not this explicit interface method, so it
        /// does not call itself.
        /// </summary>
        void IDisposable.Dispose()
        {
            Pm.ProfileAdded -= OnProfileAdded;
            Pm.ProfileDeleted -= OnProfileDeleted;
            Pm.ScheduleAdded -= OnScheduleAdded;
            Pm.ScheduleUpdated -= OnScheduleUpdated;
            Pm.ScheduleDeleted -= OnScheduleDeleted;
            Dispose();
        }

        /// <summary>
        /// The same instance serves every test, so each test must call Initialize again to reset
        /// what the manager holds.
        /// </summary>
        internal static IProfileManager Pm
        {
            get { return ProfileManager.Instance; }
        }

        // ---- Initialize ----

        [Fact]
        public void InitializeLoadsTheStoredProfiles()
        {
            // Only Open is called, so the profiles go into Db before the manager reads them.
            Open();
            var quick = new QuickConnectProfile { Name = "Site" };
            var schedule = NewSchedule("Nightly");
            var automated = NewAutomated("Backup", schedule);
            Db.AddProfile(quick);
            Db.AddProfile(automated);

            Pm.Initialize(Db);

            // The loaded profiles keep the order in which they were stored.
            Assert.Equal(new[] { quick.ProfileGuid, automated.ProfileGuid }, Pm.TransferProfiles.Select(p => p.ProfileGuid));
            // GetSchedule looks a schedule up by its guid across the loaded automated profiles.
            Assert.Equal("Nightly", Pm.GetSchedule(schedule.Guid).Name);
        }

        [Fact]
        public void InitializeRenamesReservedAndDuplicateNamesAndStoresThem()
        {
            Open();
            // Both cases of the reserved name CON must be replaced by "<local folder> - <host>".
            // The second one also gets " (2)", as does the second "Site".
            var reserved = new[] { NewQuickConnect("CON"), NewQuickConnect("con") };
            foreach (var profile in reserved)
            {
                profile.LeftFileManagerSettings.CurrentFolder = @"C:\Data";
                profile.RightFileManagerSettings.HostName = "ftp.example.com";
            }

            foreach (var profile in reserved.Concat(new[] { NewQuickConnect("Site"), NewQuickConnect("Site") }))
            {
                Db.AddProfile(profile);
            }

            Pm.Initialize(Db);

            var expected = new[] { @"C:\Data - ftp.example.com", @"C:\Data - ftp.example.com (2)", "Site", "Site (2)" };
            Assert.Equal(expected, Pm.TransferProfiles.Select(p => p.Name));
            // The renamed profiles must also be written back to Db, not just changed in memory.
            Assert.Equal(expected, Db.GetAllProfiles().Select(p => p.Name));
        }

        [Fact]
        public void InitializeUnlicensedKeepsTheFirstAutomatedProfileWithItsFirstScheduleInTheSequences()
        {
            Open();
            var kept = NewSchedule("Nightly");
            // A null user name must be filled in with LocalUser when the schedule is loaded.
            kept.UserName = null;
            var dropped = NewSchedule("Hourly");
            var first = NewAutomated("First", kept, dropped);
            var second = NewAutomated("Second", NewSchedule("Weekly"));
            Db.AddProfile(first);
            Db.AddProfile(second);

            Pm.Initialize(Db);
            // A second Initialize must not add the same guids to the sequences again: each kept
            // guid must appear exactly once.
            Pm.Initialize(Db);

            // Only the first automated profile survives, and only its first schedule. The guids of
            // everything dropped must be absent from both sequences.
            var loaded = (IAutomatedTransferProfile)Assert.Single(Pm.TransferProfiles);
            Assert.Equal(first.ProfileGuid, loaded.ProfileGuid);
            var schedule = (WindowsTaskSchedule)Assert.Single(loaded.Schedules);
            Assert.Equal(kept.Guid, schedule.Guid);
            Assert.Equal(LocalUser, schedule.UserName);
            var settings = ApplicationSettingsManager.Instance.ApplicationSettings;
            Assert.Single(settings.AutomatedProfileSequence, g => g == first.ProfileGuid);
            Assert.Single(settings.ScheduleSequence, g => g == kept.Guid);
            Assert.DoesNotContain(second.ProfileGuid, settings.AutomatedProfileSequence);
            Assert.DoesNotContain(dropped.Guid, settings.ScheduleSequence);
            Assert.DoesNotContain(second.Schedules[0].Guid, settings.ScheduleSequence);
        }

        [Fact]
        public void InitializeRepairsTheConflictResolutionExcludeSettingsAndLegacyReports()
        {
            Open();
            var profile = NewAutomated("Mirror");
            // Synchronize combined with Overwrite must be changed to ResumeAppend when the profile
            // is loaded.
            profile.AutomatedTransferSettings.TransferRule = TransferRule.Synchronize;
            profile.FileConflictResolution = FileConflictResolution.Overwrite;
            profile.LeftFileManagerSettings.CurrentFolder = @"C:\Local";
            profile.RightFileManagerSettings.CurrentFolder = "/remote";
            // Exclude home directories that differ from the current folders must be reset to the
            // current left and right folders.
            profile.ExcludeSettings.LeftHomeDirectory = @"C:\Old";
            profile.ExcludeSettings.RightHomeDirectory = "/old";
            // The first report has only a legacy Location, the second failed to save, and the
            // third is already in the new location.
            profile.TransferReports.Add(new TransferReportInfo { Location = @"C:\Reports\saved.html" });
            profile.TransferReports.Add(new TransferReportInfo { Location = @"C:\Reports\failed.html", ReportFileFullPath = "x", IsFailedToSave = true });
            profile.TransferReports.Add(new TransferReportInfo { LocationNew = TransferReportLocation.SentinelReportDir, ReportFileFullPath = "new.html" });
            Db.AddProfile(profile);

            Pm.Initialize(Db);

            var loaded = (IAutomatedTransferProfile)Pm.GetProfile(profile.ProfileGuid);
            Assert.Equal(FileConflictResolution.ResumeAppend, loaded.FileConflictResolution);
            Assert.Equal(@"C:\Local", loaded.ExcludeSettings.LeftHomeDirectory);
            Assert.Equal("/remote", loaded.ExcludeSettings.RightHomeDirectory);
            var reports = loaded.TransferReports;
            // The legacy report must be moved to SentinelReportDir, with Location copied into
            // ReportFileFullPath and the profile's guid filled in.
            Assert.Equal(TransferReportLocation.SentinelReportDir, reports[0].LocationNew);
            Assert.Equal(@"C:\Reports\saved.html", reports[0].ReportFileFullPath);
            Assert.Equal(profile.ProfileGuid, reports[0].ProfileGuid);
            // The failed report's path must be cleared to an empty string.
            Assert.Equal(string.Empty, reports[1].ReportFileFullPath);
            // The report that is already in the new location must be left as it was, so its
            // ProfileGuid stays null.
            Assert.Equal("new.html", reports[2].ReportFileFullPath);
            Assert.Null(reports[2].ProfileGuid);
        }

        // ---- profiles ----

        [Fact]
        public void AddUpdateAndRemoveProfiles()
        {
            // Adds and removes through the manager, then checks the manager's list, the stored
            // rows, the task file and the order of the events.
            Start();
            var quick = NewQuickConnect("Site");
            var schedule = NewSchedule("Nightly");
            var automated = NewAutomated("Backup", schedule);

            Pm.AddProfile(quick);
            Pm.AddProfile(automated);
            Assert.Equal(new[] { quick.ProfileGuid, automated.ProfileGuid }, Pm.TransferProfiles.Select(p => p.ProfileGuid));
            Assert.Equal(new[] { quick.ProfileGuid, automated.ProfileGuid }, Db.GetAllProfiles().Select(p => p.ProfileGuid));
            // HasTask checks that the schedule's task file exists in the jobs folder.
            Assert.True(HasTask(schedule));

            quick.Name = "Renamed";
            // UpdateProfile must store the new name and raise none of the recorded events.
            Pm.UpdateProfile(quick);
            Assert.Equal("Renamed", Stored(quick.ProfileGuid).Name);

            Pm.RemoveProfile(automated.ProfileGuid);
            Assert.False(HasTask(schedule));
            Assert.Null(Pm.GetProfile(automated.ProfileGuid));
            Assert.Null(Stored(automated.ProfileGuid));
            // For an automated profile, ScheduleAdded comes before ProfileAdded. On removal,
            // ScheduleDeleted comes before ProfileDeleted.
            var expected = new[]
            {
                "ProfileAdded " + quick.ProfileGuid, "ScheduleAdded " + schedule.Guid, "ProfileAdded " + automated.ProfileGuid,
                "ScheduleDeleted " + schedule.Guid, "ProfileDeleted " + automated.ProfileGuid
            };
            Assert.Equal(expected, events);
        }

        [Fact]
        public void AddProfileUnlicensedKeepsAndRegistersOnlyTheFirstSchedule()
        {
            Start();
            var first = NewSchedule("Nightly");
            var second = NewSchedule("Hourly");
            var automated = NewAutomated("Backup", first, second);

            // With no license only the first of the two schedules is kept: it must be the only one
            // stored and the only one with a task file.
            Pm.AddProfile(automated);

            Assert.Equal(new[] { first.Guid }, ((IAutomatedTransferProfile)Stored(automated.ProfileGuid)).Schedules.Select(s => s.Guid));
            Assert.True(HasTask(first));
            Assert.False(HasTask(second));
        }

        /// <summary>
        /// Synchronize turns Rename and OverwriteIfNewer into ResumeAppend, while TransferAll keeps
        /// Overwrite as given.
        /// </summary>
        [Theory]
        [InlineData(TransferRule.Synchronize, FileConflictResolution.Rename, FileConflictResolution.ResumeAppend)]
        [InlineData(TransferRule.Synchronize, FileConflictResolution.OverwriteIfNewer, FileConflictResolution.ResumeAppend)]
        [InlineData(TransferRule.TransferAll, FileConflictResolution.Overwrite, FileConflictResolution.Overwrite)]
        public void AddProfileResumesConflictsOnlyForTheSynchronizeRule(TransferRule rule, FileConflictResolution given, FileConflictResolution expected)
        {
            Start();
            var automated = NewAutomated("Mirror");
            automated.AutomatedTransferSettings.TransferRule = rule;
            automated.FileConflictResolution = given;

            Pm.AddProfile(automated);

            Assert.Equal(expected, ((IAutomatedTransferProfile)Stored(automated.ProfileGuid)).FileConflictResolution);
        }

        [Fact]
        public void GetProfileTheSelectionAndTheAutomatedProfilesCount()
        {
            Start();
            var quick = NewQuickConnect("Site");
            var schedule = NewSchedule("Nightly");
            var automated = NewAutomated("Backup", schedule);
            Pm.AddProfile(quick);
            Pm.AddProfile(automated);

            // GetProfile must return the very object that was added, and null for an unknown guid.
            Assert.Same(automated, Pm.GetProfile(automated.ProfileGuid));
            Assert.Null(Pm.GetProfile("missing"));
            // Counts only automated profiles, so the quick-connect profile is not included.
            Assert.Equal(1, Pm.GetAutomatedProfilesCount());
            // SelectedProfileGuid can hold a profile guid or a schedule guid. GetSelectedSchedule
            // returns null while it holds a profile guid.
            Pm.SelectedProfileGuid = quick.ProfileGuid;
            Assert.Same(quick, Pm.GetSelectedProfile());
            Assert.Null(Pm.GetSelectedSchedule());
            Pm.SelectedProfileGuid = schedule.Guid;
            Assert.Same(schedule, Pm.GetSelectedSchedule());
        }

        // ---- profile names ----

        [Fact]
        public void ProfileNamesCompareWithoutCaseAndTakeTheNextFreeNumber()
        {
            Start();
            foreach (var name in new[] { "A", "A (2)", "B" })
            {
                Pm.AddProfile(NewQuickConnect(name));
            }

            // Name checks ignore case, so "a" matches the existing "A".
            Assert.True(Pm.ProfileWithSameNameAlreadyExists("a"));
            Assert.False(Pm.ProfileWithSameNameAlreadyExists("C"));
            // The number after a name is trimmed first, so both "A" and "A (2)" give "A (3)" when
            // "A" and "A (2)" already exist.
            Assert.Equal("A (3)", Pm.GetUniqueProfileName("A"));
            Assert.Equal("A (3)", Pm.GetUniqueProfileName("A (2)"));
            // TrimSequenceNumber removes a trailing number in brackets of any length, here "
            // (12)".
            Assert.Equal("A", Pm.TrimSequenceNumber("A (12)"));
        }

        // ---- schedules ----

        [Fact]
        public void SchedulesOfAllAutomatedProfilesAreListedCountedAndFound()
        {
            Start();
            var backup = NewSchedule("Backup");
            var mirror = NewSchedule("Mirror");
            Pm.AddProfile(NewAutomated("P1", backup));
            // The quick-connect profile has no schedules, so only the two schedules of P1 and P2
            // are listed, in the order of their profiles.
            Pm.AddProfile(NewQuickConnect("Site"));
            Pm.AddProfile(NewAutomated("P2", mirror));

            Assert.Equal(new[] { backup.Guid, mirror.Guid }, Pm.GetAllSchedules().Select(s => s.Guid));
            Assert.Equal(2, Pm.GetScheduleCount());
            Assert.Same(mirror, Pm.GetSchedule(mirror.Guid));
            Assert.Null(Pm.GetSchedule("missing"));
        }

        [Fact]
        public void ScheduleNamesCompareWithoutCaseAndTakeTheNextFreeNumber()
        {
            Start();
            var backup = NewSchedule("Backup");
            Pm.AddProfile(NewAutomated("P1", backup));
            Pm.AddProfile(NewAutomated("P2", NewSchedule("Mirror")));
            var all = Pm.GetAllSchedules().ToList();
            var clashing = NewSchedule("MIRROR");
            var free = NewSchedule("Weekly");

            Assert.True(Pm.IsScheduleWithSameNameExists("mirror", all));
            Assert.False(Pm.IsScheduleWithSameNameExists("Weekly", all));
            // The number is one above the highest existing number, not the first gap. With
            // "Backup" and "backup (4)" present the result is "Backup (5)", although (2) is free.
            Assert.Equal("Backup (2)", Pm.GetUniqueScheduleName("Backup", all));
            Assert.Equal("Backup (5)", Pm.GetUniqueScheduleName("Backup (2)", all.Concat(new[] { NewSchedule("backup (4)") })));
            // The clash for MIRROR comes from Mirror held by the manager, not from the list passed
            // in. Backup keeps its name because the only other Backup is itself.
            Pm.UpdateScheduleNameIfExists(clashing, new[] { clashing });
            Pm.UpdateScheduleNameIfExists(free, new[] { free });
            Pm.UpdateScheduleNameIfExists(backup, new[] { backup });
            Assert.Equal(new[] { "MIRROR (2)", "Weekly", "Backup" }, new[] { clashing.Name, free.Name, backup.Name });
        }

        [Fact]
        public void DeleteScheduleRemovesItFromItsProfileTheTaskSchedulerAndTheDatabase()
        {
            Start();
            var schedule = NewSchedule("Nightly");
            var automated = NewAutomated("Backup", schedule);
            Pm.AddProfile(automated);

            // Deleting must remove the schedule from the in-memory profile object, its task file
            // and the stored profile, and then raise ScheduleDeleted last.
            Pm.DeleteSchedule(schedule.Guid);

            Assert.Empty(automated.Schedules);
            Assert.False(HasTask(schedule));
            Assert.Empty(((IAutomatedTransferProfile)Stored(automated.ProfileGuid)).Schedules);
            Assert.Equal("ScheduleDeleted " + schedule.Guid, events.Last());
        }

        // ---- Task Scheduler ----

        [Fact]
        public void AddToWindowsTaskSchedulerRegistersAnIntervalTaskForAlmostADayAndReportsOnlyRegisteredTasks()
        {
            Start();
            var profile = NewAutomated("Backup");
            Pm.AddProfile(profile);
            // A repetition every 30 minutes must be registered with a repetition duration of
            // 23:59:50, which is ten seconds short of a full day.
            var interval = NewSchedule("Every 30 minutes", minutes: 30);
            var daily = NewSchedule("Nightly");
            var rejected = NewSchedule("Rejected");
            profile.AddSchedule(interval);
            profile.AddSchedule(daily);
            profile.AddSchedule(rejected);
            // A directory is placed at this schedule's task file path, so writing the file fails
            // and this schedule stays unregistered.
            Directory.CreateDirectory(TaskFile(rejected));

            Pm.AddToWindowsTaskScheduler(interval);
            Pm.AddToWindowsTaskScheduler(daily);
            Pm.AddToWindowsTaskScheduler(rejected);

            // A trigger with no minute repetition gets a zero repetition duration.
            Assert.Contains("RepetitionDuration=23:59:50", File.ReadAllText(TaskFile(interval)));
            Assert.Contains("RepetitionDuration=00:00:00", File.ReadAllText(TaskFile(daily)));
            // Skip(1) drops the ProfileAdded event. The rejected schedule must raise no
            // ScheduleAdded event, and the test expects no exception from the failed write either.
            Assert.Equal(new[] { "ScheduleAdded " + interval.Guid, "ScheduleAdded " + daily.Guid }, events.Skip(1));
        }

        [Fact]
        public void UpdateToWindowsTaskSchedulerRegistersTheTaskAgain()
        {
            Start();
            var schedule = NewSchedule("Nightly");
            Pm.AddProfile(NewAutomated("Backup", schedule));
            schedule.Name = "Renamed";

            // UpdateSchedule deletes the task file and writes it again, so the file must show the
            // new name.
            Pm.UpdateToWindowsTaskScheduler(schedule);

            Assert.Contains("Name=Renamed", File.ReadAllLines(TaskFile(schedule)));
            Assert.Equal("ScheduleUpdated " + schedule.Guid, events.Last());
        }

        [Fact]
        public void RemoveExtraSchedulesKeepsOnlyTheTaskOfTheStoredAutomatedProfilesFirstSchedule()
        {
            Start();
            var kept = NewSchedule("Nightly");
            var extra = NewSchedule("Hourly");
            Pm.AddProfile(NewAutomated("First", kept));
            Pm.AddProfile(NewAutomated("Second", extra));

            // Only the task of the first stored automated profile's first schedule may remain; the
            // second profile's task must be deleted.
            Pm.RemoveExtraSchedulesFromWinTaskScheduler();

            Assert.True(HasTask(kept));
            Assert.False(HasTask(extra));
        }

        [Fact]
        public void WithoutTheJobsFolderTheTaskSchedulerIsDisabledAndNothingIsRegistered()
        {
            Start();
            var profile = NewAutomated("Backup");
            // This profile has no schedules, so the jobs folder stays empty and the non-recursive
            // Directory.Delete below can remove it.
            Pm.AddProfile(profile);
            var schedule = NewSchedule("Nightly");
            schedule.UserName = @"OTHER\someone";
            profile.AddSchedule(schedule);
            Assert.Equal(ScheduleValidationResult.Valid, Pm.ValidateTasksDir());
            Assert.False(Pm.IsWindowsTaskSchedulerDisabled());

            // With the jobs folder gone the service counts as stopped and validation reports
            // TasksDirNotFound.
            Directory.Delete(JobsFolder);
            // Registration writes no file, keeps the user name unchanged and still raises
            // ScheduleAdded.
            Pm.AddToWindowsTaskScheduler(schedule);

            Assert.Equal(ScheduleValidationResult.TasksDirNotFound, Pm.ValidateTasksDir());
            Assert.True(Pm.IsWindowsTaskSchedulerDisabled());
            Assert.Equal(@"OTHER\someone", schedule.UserName);
            Assert.False(HasTask(schedule));
            Assert.Equal("ScheduleAdded " + schedule.Guid, events.Last());
        }

        [Fact]
        public void SetUsernameFillsOnlyAnEmptyUserName()
        {
            // This test needs no database: it checks that only an empty user name is replaced with
            // LocalUser.
            var empty = new WindowsTaskSchedule { UserName = string.Empty };
            var named = new WindowsTaskSchedule { UserName = @"OTHER\someone" };

            Pm.SetUsername(empty);
            Pm.SetUsername(named);

            Assert.Equal(LocalUser, empty.UserName);
            Assert.Equal(@"OTHER\someone", named.UserName);
        }

        [Fact]
        public void UpdateScheduleCredentialsIfNeededTakesTheCurrentUserAndDropsARefusedPassword()
        {
            Start();
            var schedule = NewSchedule("Nightly");
            var profile = NewAutomated("Backup", schedule);
            Pm.AddProfile(profile);

            // UpdateProfile stores the other user first, so the next call has a stored value to
            // replace with CurrentUser.
            schedule.UserName = @"OTHER\someone";
            Pm.UpdateProfile(profile);
            Pm.UpdateScheduleCredentialsIfNeeded(schedule);
            Assert.Equal(CurrentUser, StoredSchedule(profile).UserName);

            // The password check always refuses, so the run-when-logged-off flag must be cleared
            // and the password emptied, both in memory and in the stored profile.
            schedule.RunEvenIfNotLoggedOn = true;
            schedule.Password = "secret";
            Pm.UpdateScheduleCredentialsIfNeeded(schedule);
            var stored = StoredSchedule(profile);
            Assert.False(schedule.RunEvenIfNotLoggedOn || stored.RunEvenIfNotLoggedOn);
            Assert.Equal(new[] { string.Empty, string.Empty }, new[] { schedule.Password, stored.Password });

            // The credential update stores only the schedule's changes: the new profile name must
            // not reach Db.
            profile.Name = "Not stored";
            Pm.UpdateScheduleCredentialsIfNeeded(schedule);
            Assert.Equal("Backup", Stored(profile.ProfileGuid).Name);
        }

        // ---- hidden profiles ----

        [Fact]
        public void TryRestoreHiddenProfilesTakesInProfilesAndSchedulesStoredBehindTheManagersBack()
        {
            Start();
            var nightly = NewSchedule("Nightly");
            var known = NewAutomated("Known", nightly);
            Pm.AddProfile(known);
            // Changes made through Db alone are hidden from the manager until
            // TryRestoreHiddenProfiles reads them.
            var stored = (AutomatedTransferProfile)Stored(known.ProfileGuid);
            var added = NewSchedule("NIGHTLY");
            stored.AddSchedule(added);
            Db.UpdateProfile(stored);
            var clashing = NewSchedule("nightly");
            var hidden = NewAutomated("Hidden", clashing);
            Db.AddProfile(hidden);

            // The manager must take in the schedule added to the known profile and the whole
            // hidden profile. It renames clashing schedules without regard to case, registers
            // their tasks and stores the hidden profile's new name.
            Pm.TryRestoreHiddenProfiles();

            Assert.Equal(new[] { nightly.Guid, added.Guid }, known.Schedules.Select(s => s.Guid));
            // "NIGHTLY" clashes with "Nightly" and becomes "NIGHTLY (2)". "nightly" then clashes
            // with both and becomes "nightly (3)".
            Assert.Equal("NIGHTLY (2)", known.Schedules[1].Name);
            var restored = (IAutomatedTransferProfile)Pm.GetProfile(hidden.ProfileGuid);
            Assert.Equal("nightly (3)", restored.Schedules.Single().Name);
            Assert.True(HasTask(added));
            Assert.True(HasTask(clashing));
            Assert.Equal("nightly (3)", ((IAutomatedTransferProfile)Stored(hidden.ProfileGuid)).Schedules.Single().Name);
        }

        // ---- helpers ----

        internal static void Open()
        {
            // Every test uses product "PM Tests" at version 1.
            Db.Init("PM Tests", 1, "AfmDatabase.sql");
        }

        /// <summary>
        /// Initialize comes after Open so that the manager reads the database just opened.
        /// </summary>
        internal static void Start()
        {
            Open();
            Pm.Initialize(Db);
        }

        /// <summary>
        /// Each schedule gets one Daily trigger. With minutes at 0 there is no repetition, which
        /// gives a zero repetition duration in the task file.
        /// </summary>
        internal static WindowsTaskSchedule NewSchedule(string name, ScheduleType type = ScheduleType.Daily, int days = 1, int minutes = 0)
        {
            var schedule = new WindowsTaskSchedule { Name = name, ScheduleType = type, UserName = CurrentUser };
            schedule.Triggers.Add(new Daily { RecurEveryNDays = days, RepeatEveryNMinute = minutes });
            return schedule;
        }

        /// <summary>
        /// The schedules are added through AddSchedule, so they belong to the profile before it is
        /// stored or added.
        /// </summary>
        internal static AutomatedTransferProfile NewAutomated(string name, params WindowsTaskSchedule[] schedules)
        {
            var profile = new AutomatedTransferProfile { Name = name };
            foreach (var schedule in schedules)
            {
                profile.AddSchedule(schedule);
            }

            return profile;
        }

        private static QuickConnectProfile NewQuickConnect(string name)
        {
            return new QuickConnectProfile { Name = name };
        }

        /// <summary>
        /// Reads from Db and not from the manager, so asserts see what was stored. Returns null
        /// when no stored profile has the guid.
        /// </summary>
        private static ITransferProfile Stored(string profileGuid)
        {
            return Db.GetAllProfiles().SingleOrDefault(p => p.ProfileGuid == profileGuid);
        }

        /// <summary>
        /// Returns the first schedule of the stored copy. The casts fail if the profile is not
        /// automated or the schedule is not a WindowsTaskSchedule.
        /// </summary>
        private static WindowsTaskSchedule StoredSchedule(ITransferProfile profile)
        {
            return (WindowsTaskSchedule)((IAutomatedTransferProfile)Stored(profile.ProfileGuid)).Schedules[0];
        }

        /// <summary>
        /// The path is the jobs folder, then "&lt;ProductLongName&gt;_&lt;Guid&gt;.job", the same
        /// name ScheduleManager writes.
        /// </summary>
        private static string TaskFile(ITransferSchedule schedule)
        {
            return ScheduleManager.GetTaskFilePath(schedule.ProductLongName, schedule.Guid);
        }

        private static bool HasTask(ITransferSchedule schedule)
        {
            return File.Exists(TaskFile(schedule));
        }

        /// <summary>
        /// Each handler adds the event name and the guid to events, so tests can compare both the
        /// order and the subjects of the events.
        /// </summary>
        private void OnProfileAdded(object sender, ProfileEventArgs e)
        {
            events.Add("ProfileAdded " + e.ProfileGuid);
        }

        private void OnProfileDeleted(object sender, ProfileEventArgs e)
        {
            events.Add("ProfileDeleted " + e.ProfileGuid);
        }

        private void OnScheduleAdded(object sender, AddScheduleEventArgs e)
        {
            events.Add("ScheduleAdded " + e.Schedule.Guid);
        }

        private void OnScheduleUpdated(object sender, AddScheduleEventArgs e)
        {
            events.Add("ScheduleUpdated " + e.Schedule.Guid);
        }

        private void OnScheduleDeleted(object sender, DeleteScheduleEventArgs e)
        {
            events.Add("ScheduleDeleted " + e.ScheduleGuid);
        }
    }
}
