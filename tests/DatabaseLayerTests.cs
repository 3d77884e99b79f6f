/*
 * Tests of the database layer Db: it creates and reopens the database file of a product version,
 * adds, updates and deletes profiles, and stores application settings. Each test calls Db.Init
 * with a product name, a version and the script AfmDatabase.sql before any other Db call. Some
 * tests first write data in an older format, either as raw SQLite tables through Execute or as
 * binary blobs from Serialize. Init or loading must then turn that data into current profiles and
 * ApplicationSettings. DbFile gives the path where a product version's database file is expected.
 */
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Windows;
using DSUtilities.Controls.Themes;
using DSUtilities.Database;
using DSUtilities.Products;
using DSUtilities.Serializer;
using FtpTransferCore.ClientSettings;
using FtpTransferCore.FtpComponentContract.Enums;
using SQLiteDbApi;
using TransferProfiles;
using TransferProfiles.BeforeAfterTransferActions;
using TransferProfiles.Schedules;
using TransferProfiles.StringResources;
using Xunit;
using Fml1X = OldDataImporter.Fml1XAndOlderDataImporter;

namespace AfmDatabaseLayer.Tests
{
    public class DatabaseLayerTests : TestFolder
    {
        /// <summary>
        /// A fresh database has no stored settings, and a second Init of the same product and
        /// version must open the existing file instead of replacing it.
        /// </summary>
        [Fact]
        public void InitCreatesTheDatabaseFromTheScriptAndOpensItAgain()
        {
            // No file exists yet for "Test Product" version 7, so this call has to build the
            // database from the script.
            Db.Init("Test Product", 7, "AfmDatabase.sql");
            var profile = new QuickConnectProfile { Name = "Site" };
            Db.AddProfile(profile);

            // DbFile("Test Product", 7) gives Root/Test Product/7.0/Test Product.db, the folder
            // named after the version with ".0" added.
            var dbFile = DbFile("Test Product", 7);
            Assert.True(File.Exists(dbFile));
            // The path after local app data is the product folder, then the version folder, joined
            // by a backslash.
            Assert.Equal(@"Test Product\7.0", Db.GetPathAfterLocalAppData());
            Assert.Null(Db.GetApplicationSettings());

            // The profile added above can only be found if this second Init reopened the same
            // file.
            Db.Init("Test Product", 7, "AfmDatabase.sql");
            var stored = Assert.Single(Db.GetAllProfiles());
            Assert.Equal(profile.ProfileGuid, stored.ProfileGuid);
            Assert.Equal("Site", stored.Name);

            // After DeleteDatabaseFile the file at the DbFile path must be gone.
            Db.DeleteDatabaseFile();
            Assert.False(File.Exists(dbFile));
        }

        [Fact]
        public void InitOfANewVersionCarriesThePreviousVersionsDataOver()
        {
            // Version 3 gets data here so that the Init of version 4 below has something to carry
            // over.
            Db.Init("Product", 3, "AfmDatabase.sql");
            var settings = new ApplicationSettings { ShowPassword = true, SelectedProfileGuid = "selected" };
            Db.UpdateAppSettings(settings);
            var first = new QuickConnectProfile { Name = "First" };
            var second = new AutomatedTransferProfile { Name = "Second" };
            Db.AddProfile(first);
            Db.AddProfile(second);

            // No file exists yet for version 4, so Init must create it and fill it from the
            // version 3 database.
            Db.Init("Product", 4, "AfmDatabase.sql");

            Assert.True(File.Exists(DbFile("Product", 4)));
            // The names are sorted first because the test does not fix the order the profiles come
            // back in.
            Assert.Equal(new[] { "First", "Second" }, Db.GetAllProfiles().Select(p => p.Name).OrderBy(n => n));
            // Checks that an automated profile keeps both its guid and its type through the copy,
            // and does not come back as a plain profile.
            Assert.Contains(Db.GetAllProfiles(), p => p.ProfileGuid == second.ProfileGuid && p is AutomatedTransferProfile);
            var stored = Db.GetApplicationSettings();
            Assert.True(stored.ShowPassword);
            Assert.Equal("selected", stored.SelectedProfileGuid);
        }

        /// <summary>
        /// For Normal the stored extension list "abc" is kept. For Binary the expected list is
        /// "txt;htm;html", even though the old table also holds "abc".
        /// </summary>
        [Theory]
        [InlineData(TransferModes.Normal, "abc")]
        [InlineData(TransferModes.Binary, "txt;htm;html")]
        public void InitOfAfmCarriesTheAfm5XDataOver(TransferModes mode, string asciiExtensions)
        {
            // The older AFM file sits directly in the Afm.LongName folder as AFM.db, with no
            // version folder as DbFile uses.
            var afm5XFile = Path.Combine(Root, Afm.LongName, "AFM.db");
            Directory.CreateDirectory(Path.GetDirectoryName(afm5XFile));
            // Every old setting is stored as text, so Init has to parse booleans, enum names and
            // numbers. TransferMode is written from mode.ToString().
            var values = new Dictionary<string, string>
                             {
                                 { "ShowPassword", "True" }, { "LaunchOnWindowsStart", "True" }, { "OnLaunchMinimizeAppInSysTray", "True" },
                                 { "OnCloseMinimizeAppInSysTray", "False" }, { "ParentFolderOfTempWorkingFolder", "/tmp/afm" }, { "WindowState", "Normal" },
                                 { "NoOfTransferChannels", "Three" }, { "KeepAliveCommand", "PWD" }, { "IsKeepAliveEnabled", "False" },
                                 { "KeepAliveInterval", "60" }, { "RetryCount", "5" }, { "RetryDelay", "10" }, { "ServerResponseTimeout", "20" },
                                 { "TransferMode", mode.ToString() }, { "FileExtensionsToTransferInAscii", "abc" }
                             };
            // Builds the old Profiles and Settings tables in one command, with one INSERT per
            // setting from string.Format. No blob is passed, so @blob is bound as null and not
            // used.
            Execute(afm5XFile, "CREATE TABLE Profiles (Name TEXT, LocalFolder TEXT, RemoteHost TEXT, RemoteFolder TEXT);"
                               + "INSERT INTO Profiles VALUES ('Backup', '/home/me', 'ftp.example.com', '/pub');"
                               + "CREATE TABLE Settings (Name TEXT PRIMARY KEY, Value TEXT);"
                               + string.Concat(values.Select(v => string.Format("INSERT INTO Settings VALUES ('{0}', '{1}');", v.Key, v.Value))));

            // Init of version 6 for this product finds AFM.db and imports it into the new
            // database.
            Db.Init(Afm.LongName, 6, "AfmDatabase.sql");

            // The one old profile row must come back as an automated profile. LocalFolder becomes
            // the left CurrentFolder and RemoteHost the right HostName.
            var profile = (IAutomatedTransferProfile)Assert.Single(Db.GetAllProfiles());
            Assert.Equal("Backup", profile.Name);
            Assert.Equal("/home/me", profile.LeftFileManagerSettings.CurrentFolder);
            Assert.Equal("ftp.example.com", profile.RightFileManagerSettings.HostName);
            var settings = Db.GetApplicationSettings();
            Assert.True(settings.ShowPassword && settings.LaunchOnWindowsStart && settings.OnLaunchMinimizeAppInSysTray);
            Assert.False(settings.OnCloseMinimizeAppInSysTray);
            Assert.Equal("/tmp/afm", settings.ParentFolderOfTempWorkingFolder);
            // The text "Normal" must become WindowState.Normal in the application state.
            Assert.Equal(WindowState.Normal, settings.ApplicationState.MainWindowState);
            var connection = settings.GeneralConnectionSettings;
            Assert.Equal(NumberOfTransferChannels.Three, connection.NoOfTransferChannels);
            Assert.Equal(KeepAliveCommands.PWD, connection.Command);
            Assert.False(connection.IsKeepAliveEnabled);
            // The texts 60, 5, 10 and 20 must come back as numbers in this order: keep-alive
            // interval, retry count, retry delay and response timeout.
            Assert.Equal(new[] { 60, 5, 10, 20 }, new[] { connection.KeepAliveInterval, connection.RetryCount, connection.RetryDelay, connection.ServerResponseTimeout });
            Assert.Equal(mode, settings.TransferModeSettings.TransferMode);
            Assert.Equal(asciiExtensions, settings.TransferModeSettings.FileExtensionsToTransferInAscii);
        }

        [Fact]
        public void InitOfAfmWithoutAfm5XDataCreatesAnEmptyDatabase()
        {
            // Root holds no AFM.db here, so Init has nothing to import.
            Db.Init(Afm.LongName, 6, "AfmDatabase.sql");

            Assert.True(File.Exists(DbFile(Afm.LongName, 6)));
            Assert.Empty(Db.GetAllProfiles());
            Assert.Null(Db.GetApplicationSettings());
        }

        [Fact]
        public void ProfilesAreAddedUpdatedAndDeleted()
        {
            Db.Init("Product", 1, "AfmDatabase.sql");
            var quick = new QuickConnectProfile { Name = "Quick" };
            // Rename is chosen for conflict resolution so that the read-back shows the stored
            // value and not a default.
            var automated = new AutomatedTransferProfile { Name = "Automated", FileConflictResolution = FtpTransferCore.TransferRequest.FileConflictResolution.Rename };
            // The schedule is added to the profile before AddProfile, so it is stored inside the
            // profile's record.
            automated.AddSchedule(new WindowsTaskSchedule { Name = "Nightly", ScheduleType = ScheduleType.Weekly });
            Db.AddProfile(quick);
            Db.AddProfile(automated);

            automated.Name = "Renamed";
            Db.UpdateProfile(automated);
            // Deletion works by guid alone, so only the automated profile should remain.
            Db.DeleteProfile(quick.ProfileGuid);

            // IsType needs the exact type, so the stored profile must come back as
            // AutomatedTransferProfile.
            var stored = Assert.IsType<AutomatedTransferProfile>(Assert.Single(Db.GetAllProfiles()));
            Assert.Equal(automated.ProfileGuid, stored.ProfileGuid);
            Assert.Equal("Renamed", stored.Name);
            Assert.Equal(FtpTransferCore.TransferRequest.FileConflictResolution.Rename, stored.FileConflictResolution);
            var schedule = Assert.Single(stored.Schedules);
            Assert.Equal("Nightly", schedule.Name);
            Assert.Equal(ScheduleType.Weekly, schedule.ScheduleType);
            // A profile that has never run is expected to read back as NeverRun.
            Assert.Equal(AutomatedTransferLastRunStatus.NeverRun, stored.LastRunStatus);
        }

        /// <summary>
        /// LastRunStatus is derived from the text RunStatus: null gives NeverRun, the complete
        /// constant gives Successful, the failed constant gives Failed, and other text such as
        /// "Running" gives Undefined.
        /// </summary>
        [Theory]
        [InlineData(null, AutomatedTransferLastRunStatus.NeverRun)]
        [InlineData(Constants.ScheduleCompleteStatus, AutomatedTransferLastRunStatus.Successful)]
        [InlineData(Constants.ScheduleFailedStatus, AutomatedTransferLastRunStatus.Failed)]
        [InlineData("Running", AutomatedTransferLastRunStatus.Undefined)]
        public void AnAutomatedProfileOfAnOlderVersionIsRepairedOnLoading(string runStatus, AutomatedTransferLastRunStatus lastRunStatus)
        {
            Db.Init("Product", 1, "AfmDatabase.sql");
            // Recreates an older profile: the settings collections are null, the shutdown flag is
            // set, and LastRunStatus is Default so that loading has to derive it from RunStatus.
            var profile = new AutomatedTransferProfile
                              {
                                  Name = "Old", LeftDeleteOptionSettings = null, RightDeleteOptionSettings = null, RenameFileSettings = null,
                                  ActionsToPerform = null, TransferReports = null, IsToTurnOffComputerAfterComplete = true,
                                  LastRunStatus = AutomatedTransferLastRunStatus.Default, RunStatus = runStatus
                              };
            // A name filter that is enabled but matches only a blank must come back disabled.
            profile.FilterCollection.FileNameFilterSettings.IsEnabled = true;
            profile.FilterCollection.FileNameFilterSettings.MatchText = " ";
            // The schedule holds its trigger type and last status as text. Loading must turn these
            // into ScheduleType.Weekly and LastRunStatus.Failed.
            profile.AddSchedule(new WindowsTaskSchedule { ScheduleTriggerType = AfmStrings.Weekly, LastRunStatus = Constants.ScheduleFailedStatus });
            Db.AddProfile(profile);

            var stored = (IAutomatedTransferProfile)Assert.Single(Db.GetAllProfiles());

            Assert.NotNull(stored.LeftDeleteOptionSettings);
            Assert.NotNull(stored.RightDeleteOptionSettings);
            // The null collections must be replaced: both delete-option settings are expected
            // non-null, and the rename settings and reports are expected empty.
            Assert.Empty(stored.RenameFileSettings);
            Assert.Empty(stored.TransferReports);
            // IsToTurnOffComputerAfterComplete set to true must turn into exactly one shut-down
            // action in the TransferCompleted phase.
            var action = Assert.Single(stored.ActionsToPerform);
            Assert.Equal(Action.ComputerShutDown, action.Action);
            Assert.Equal(Phase.TransferCompleted, action.Phase);
            Assert.Equal(ScheduleType.Weekly, stored.Schedules[0].ScheduleType);
            Assert.Equal(LastRunStatus.Failed, stored.Schedules[0].LastRunStatusEnum);
            Assert.Equal(lastRunStatus, stored.LastRunStatus);
            Assert.False(stored.FilterCollection.FileNameFilterSettings.IsEnabled);
        }

        [Fact]
        public void AnOlderProfileWithoutShutDownGetsNoActionAndKeepsItsFilter()
        {
            Db.Init("Product", 1, "AfmDatabase.sql");
            // The shutdown flag keeps its default here, so the null action list must become empty
            // and not gain a shut-down action.
            var profile = new AutomatedTransferProfile { ActionsToPerform = null };
            profile.FilterCollection.FileNameFilterSettings.IsEnabled = true;
            // Unlike the blank match text above, "*.txt" is a real filter, so it must stay
            // enabled.
            profile.FilterCollection.FileNameFilterSettings.MatchText = "*.txt";
            Db.AddProfile(profile);

            var stored = (IAutomatedTransferProfile)Assert.Single(Db.GetAllProfiles());

            Assert.Empty(stored.ActionsToPerform);
            Assert.True(stored.FilterCollection.FileNameFilterSettings.IsEnabled);
        }

        [Fact]
        public void FtpManagerLite1XProfilesAndSettingsAreReadAsCurrentOnes()
        {
            // Init creates an empty database here, and the rows below are then written into it in
            // the old serialized form.
            Db.Init("FTP Manager Lite", 2, "AfmDatabase.sql");
            var oldProfile = new Fml1X.TransferProfile { ProfileGuid = "guid-1", Name = "Lite", LocalFolder = "/home/me", Host = "ftp.example.com", RemoteFolder = "/pub" };
            var oldSettings = new Fml1X.ApplicationSettings
                                  {
                                      ApplicationTheme = ControlsTheme.Dark, BackupFolderLocation = "/backup", Language = Fml1X.ApplicationLanguage.Francais,
                                      LaunchOnWindowsStart = true, TemproryWorkingFolderPath = "/work", ShowPassword = true, ResetMessages = true,
                                      SelectedProfileGuid = "guid-1",
                                      ApplicationState = new Fml1X.ApplicationState
                                                             {
                                                                 MainWindowState = WindowState.Minimized, MainWindowSize = new System.Drawing.Size(800, 600),
                                                                 MainWindowLocation = new System.Drawing.Point(10, 20)
                                                             }
                                  };
            // Both statements write binary blobs through the @blob parameter. The UPDATE only
            // takes effect if Init left a settings row with Id 1, since it inserts nothing.
            var dbFile = DbFile("FTP Manager Lite", 2);
            Execute(dbFile, "INSERT INTO TransferProfiles VALUES ('guid-1', @blob)", Serialize(oldProfile));
            Execute(dbFile, "UPDATE ApplicationSettings SET Settings = @blob WHERE Id = 1", Serialize(oldSettings));

            // An old Fml1X.TransferProfile must load as a QuickConnectProfile. Host, LocalFolder
            // and RemoteFolder map onto the right host name and the left and right current
            // folders.
            var profile = Assert.IsType<QuickConnectProfile>(Assert.Single(Db.GetAllProfiles()));
            Assert.Equal("guid-1", profile.ProfileGuid);
            Assert.Equal("Lite", profile.Name);
            Assert.Equal("/home/me", profile.LeftFileManagerSettings.CurrentFolder);
            Assert.Equal("ftp.example.com", profile.RightFileManagerSettings.HostName);
            Assert.Equal("/pub", profile.RightFileManagerSettings.CurrentFolder);
            var settings = Db.GetApplicationSettings();
            Assert.Equal(ControlsTheme.Dark, settings.ApplicationTheme);
            Assert.Equal("/backup", settings.BackupFolderLocation);
            Assert.Equal(ApplicationLanguage.Francais, settings.Language);
            Assert.True(settings.LaunchOnWindowsStart && settings.ShowPassword && settings.ResetMessages);
            // The old TemproryWorkingFolderPath field becomes ParentFolderOfTempWorkingFolder.
            Assert.Equal("/work", settings.ParentFolderOfTempWorkingFolder);
            Assert.Equal("guid-1", settings.SelectedProfileGuid);
            Assert.Equal(WindowState.Minimized, settings.ApplicationState.MainWindowState);
            Assert.Equal(new System.Drawing.Size(800, 600), settings.ApplicationState.MainWindowSize);
            Assert.Equal(new System.Drawing.Point(10, 20), settings.ApplicationState.MainWindowLocation);
        }

        /// <summary>
        /// Example: ("Product", 4) gives Root/Product/4.0/Product.db.
        /// </summary>
        private string DbFile(string product, int version)
        {
            return Path.Combine(Root, product, version + ".0", product + ".db");
        }

        /// <summary>
        /// Uses the binary serializer from SerializerFactory, so the bytes stored as a blob are in
        /// the form the database layer reads serialized objects back in.
        /// </summary>
        internal static byte[] Serialize(object value)
        {
            return SerializerFactory<object>.Instance.CreateBinarySerializer().Serialize(value);
        }

        internal static void Execute(string dbFile, string sql, byte[] blob = null)
        {
            using (var databaseApi = new SqlDbApi(new ConnectionSettings(string.Empty, string.Empty, dbFile)))
            using (var command = new SQLiteCommand(sql))
            {
                command.Parameters.Add(new SQLiteParameter("@blob", blob));
                databaseApi.ExecuteNonQuery(command);
            }
        }
    }
}
