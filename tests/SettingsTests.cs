/*
 * Tests how application settings are persisted and loaded through the database layer, and how the
 * settings types behave in memory. The base class gives each test its own folder, so each test's
 * Db.Init creates a fresh database. The tests write a full settings object and read it back field
 * by field. They overwrite the stored blob with an older, shorter form and check the defaults that
 * fill the gaps. They map old serialized type names and drive ApplicationSettingsManager through
 * both of its update paths. The rest checks defaults, Clone and Equals on ApplicationSettings,
 * RemoteTransferSettings and GeneralConnectionSettings.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows;
using DSUtilities.Controls.Themes;
using DSUtilities.Serializer;
using FtpTransferCore.ClientSettings;
using FtpTransferCore.FtpComponentContract.Enums;
using SettingsContract;
using Xunit;

namespace AfmDatabaseLayer.Tests
{
    public class SettingsTests : TestFolder
    {
        [Fact]
        public void StoredApplicationSettingsReadBackWithTheirValues()
        {
            Db.Init("Product", 1, "AfmDatabase.sql");
            // Each field is given a value that differs from its default, so a field that is not
            // stored would show up as a failed assertion. For example, the default theme is Light,
            // so Dark is used here.
            var settings = new ApplicationSettings
                               {
                                   LaunchOnWindowsStart = true, ShowPassword = true, OnLaunchMinimizeAppInSysTray = true, OnCloseMinimizeAppInSysTray = true,
                                   ResetMessages = true, ApplicationTheme = ControlsTheme.Dark, Language = ApplicationLanguage.Italiano,
                                   ParentFolderOfTempWorkingFolder = "/work", SelectedProfileGuid = "guid", BackupFolderLocation = "/backup",
                                   QuickConnectProfileSequence = new List<string> { "q" }, AutomatedProfileSequence = new List<string> { "a" },
                                   ScheduleSequence = new List<string> { "s" }, KnownEmailAddressList = new List<string> { "me@example.com" },
                                   ProxySettings = new ProxySettings { Protocol = ProxyProtocol.Socks5, Host = "proxy", Port = 1080 },
                                   GeneralConnectionSettings = new GeneralConnectionSettings { RetryCount = 9 },
                                   TransferModeSettings = new TransferModeSettings { TransferMode = TransferModes.Binary },
                                   RemoteTransferSettings = new RemoteTransferSettings { Password = "secret" },
                                   ScheduleOverviewPageState = new ScheduleOverviewPageState("Status", System.ComponentModel.ListSortDirection.Descending)
                               };
            // ApplicationState and SftpFingerprints are changed on the objects the constructor
            // already made, not replaced. Normal differs from the default of Maximized.
            settings.ApplicationState.MainWindowState = WindowState.Normal;
            settings.SftpFingerprints["host"] = "fingerprint";

            // The write and the read both go through the same singleton, so this checks that the
            // data survives the stored form.
            Db.UpdateAppSettings(settings);
            var stored = Db.GetApplicationSettings();

            Assert.True(stored.LaunchOnWindowsStart && stored.ShowPassword && stored.OnLaunchMinimizeAppInSysTray && stored.OnCloseMinimizeAppInSysTray && stored.ResetMessages);
            Assert.Equal(ControlsTheme.Dark, stored.ApplicationTheme);
            Assert.Equal(ApplicationLanguage.Italiano, stored.Language);
            Assert.Equal(new[] { "/work", "guid", "/backup" }, new[] { stored.ParentFolderOfTempWorkingFolder, stored.SelectedProfileGuid, stored.BackupFolderLocation });
            // Each of the four lists holds one item, so the concatenation checks every list and
            // its order in a single assertion.
            Assert.Equal(new[] { "q", "a", "s", "me@example.com" }, stored.QuickConnectProfileSequence.Concat(stored.AutomatedProfileSequence).Concat(stored.ScheduleSequence).Concat(stored.KnownEmailAddressList));
            Assert.Equal(settings.ProxySettings, stored.ProxySettings);
            // The cast to ISettings selects the Equals(ISettings) overload instead of
            // object.Equals.
            Assert.True(stored.GeneralConnectionSettings.Equals(settings.GeneralConnectionSettings));
            Assert.True(stored.TransferModeSettings.Equals((ISettings)settings.TransferModeSettings));
            Assert.Equal("secret", stored.RemoteTransferSettings.Password);
            Assert.Equal("fingerprint", stored.SftpFingerprints["host"]);
            Assert.Equal("Status", stored.ScheduleOverviewPageState.PreviousSortColumnName);
            Assert.Equal(WindowState.Normal, stored.ApplicationState.MainWindowState);
            Assert.True(settings.Equals((ISettings)stored));
            // Settings that compare equal must also give equal hash codes.
            Assert.Equal(settings.GetHashCode(), stored.GetHashCode());
        }

        [Fact]
        public void SettingsOfAnOlderVersionReadBackWithDefaultsForTheLaterFields()
        {
            Db.Init("Product", 1, "AfmDatabase.sql");
            // Init with version 1 placed the database file under Root, in a folder named after the
            // product and "1.0".
            var dbFile = Path.Combine(Root, "Product", "1.0", "Product.db");
            // Row 1 is replaced by a blob with only eleven fields. This is what an older version
            // of ApplicationSettings would have written.
            DatabaseLayerTests.Execute(dbFile, "UPDATE ApplicationSettings SET Settings = @blob WHERE Id = 1", DatabaseLayerTests.Serialize(new OldApplicationSettings()));

            var stored = Db.GetApplicationSettings();

            // Fields present in the old blob keep their stored values.
            Assert.True(stored.ShowPassword);
            Assert.Equal("/old", stored.ParentFolderOfTempWorkingFolder);
            // Fields absent from the blob must come back with their defaults. The lists are empty,
            // not null, and the nested state objects are present.
            Assert.False(stored.OnLaunchMinimizeAppInSysTray || stored.OnCloseMinimizeAppInSysTray);
            Assert.Equal(new ApplicationSettings().Language, stored.Language);
            Assert.Empty(stored.QuickConnectProfileSequence.Concat(stored.AutomatedProfileSequence).Concat(stored.ScheduleSequence).Concat(stored.KnownEmailAddressList));
            Assert.True(stored.ProfileExplorerControlState.IsExpanded);
            Assert.NotNull(stored.RemoteTransferSettings);
            Assert.Empty(stored.SftpFingerprints);
            Assert.Equal("Name", stored.ScheduleOverviewPageState.PreviousSortColumnName);
        }

        [Theory]
        [InlineData("DSUtilities, Version=1.0.0.0, Culture=neutral, PublicKeyToken=54a933b922e78588", "DSUtilities.Controls.ProxySettings", typeof(ProxySettings))]
        [InlineData("DSUtilities, Version=1.0.0.0, Culture=neutral, PublicKeyToken=54a933b922e78588", "DSUtilities.Controls.ProxyProtocol", typeof(ProxyProtocol))]
        [InlineData("DSUtilities.Controls.Themes, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null", "DSUtilities.Controls.Themes.ControlsTheme", typeof(ControlsTheme))]
        [InlineData("DSUtilities.Controls.Themes, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null", "DSUtilities.Controls.ProxySettings", typeof(ProxySettings))]
        [InlineData("DSUtilities.Controls.Themes, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null", "DSUtilities.Controls.ProxyProtocol", typeof(ProxyProtocol))]
        [InlineData("AfmDatabaseLayer", "AfmDatabaseLayer.ApplicationSettings", typeof(ApplicationSettings))]
        public void TheBinderMapsTheOldDsUtilitiesTypeNames(string assemblyName, string typeName, Type expected)
        {
            // The type name decides the result even under another assembly name. For example,
            // ProxySettings is found under both the DSUtilities name and the Themes name.
            Assert.Equal(expected, new ApplicationSettingsBinder().BindToType(assemblyName, typeName));
        }

        [Fact]
        public void TheManagerLoadsStoredSettingsOrDefaultsAndStoresUpdates()
        {
            Db.Init("Product", 1, "AfmDatabase.sql");
            var manager = NewManager();
            var updates = 0;
            manager.ApplicationSettingsUpdated += (sender, e) => updates++;
            // A new database holds default settings, so ShowPassword is false and the theme is
            // Light.
            Assert.False(manager.ApplicationSettings.ShowPassword);
            Assert.Equal(ControlsTheme.Light, manager.ApplicationSettings.ApplicationTheme);

            manager.UpdateApplicationSettings(new ApplicationSettings { ShowPassword = true });
            // UpdateApplicationSettings raises ApplicationSettingsUpdated once and writes to the
            // database.
            Assert.Equal(1, updates);
            Assert.True(Db.GetApplicationSettings().ShowPassword);

            var onClose = new ApplicationSettings { ResetMessages = true };
            manager.UpdateApplicationSettingsOnApplicationClosed(onClose);
            // The close path writes without raising the event and keeps the passed instance as its
            // current settings.
            Assert.Equal(1, updates);
            Assert.Same(onClose, manager.ApplicationSettings);
            // A new manager loads from the database, which proves the close path stored the
            // settings.
            Assert.True(NewManager().ApplicationSettings.ResetMessages);
        }

        [Fact]
        public void ApplicationSettingsDefaultsCloneAndTempFolder()
        {
            var culture = Thread.CurrentThread.CurrentUICulture;
            ApplicationSettings settings;
            try
            {
                // The language default is taken from the UI culture at construction. The finally
                // block restores the culture so other code on this thread is not affected.
                Thread.CurrentThread.CurrentUICulture = new CultureInfo("de-DE");
                settings = new ApplicationSettings();
            }
            finally
            {
                Thread.CurrentThread.CurrentUICulture = culture;
            }

            Assert.Equal(ApplicationLanguage.Deutsch, settings.Language);
            Assert.Equal(WindowState.Maximized, settings.ApplicationState.MainWindowState);
            Assert.Equal(ControlsTheme.Light, settings.ApplicationTheme);
            Assert.Equal(Path.GetTempPath(), settings.ParentFolderOfTempWorkingFolder);
            Assert.Equal(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), settings.ApplicationName, "Backup"), settings.BackupFolderLocation);
            // The temp working folder is the parent folder combined with ApplicationName, and the
            // parent defaults to the system temp path.
            Assert.Equal(Path.Combine(Path.GetTempPath(), settings.ApplicationName), settings.GetTempWorkingFolderPath());
            Assert.True(settings.Equals((ISettings)settings.Clone()));
            var changed = (ApplicationSettings)settings.Clone();
            // If the clone shared its ProxySettings with the original, this change would show on
            // both and they would stay equal. The inequality shows the clone got its own copy.
            changed.ProxySettings.Port = 8080;
            Assert.False(settings.Equals((ISettings)changed));
            var edits = new Action<ApplicationSettings>[]
                            {
                                s => s.QuickConnectProfileSequence.Add("q"), s => s.AutomatedProfileSequence.Add("a"), s => s.ScheduleSequence.Add("s"),
                                s => s.KnownEmailAddressList.Add("me@example.com"), s => s.SftpFingerprints["host"] = "fingerprint",
                                s => s.ApplicationState.MainWindowState = WindowState.Normal, s => s.ProfileExplorerControlState.IsExpanded = false,
                                s => s.RemoteTransferSettings.AccessiblePaths.Add("/other")
                            };
            // Each edit starts from a fresh clone, so each nested list, dictionary and state
            // object is tested alone. Each edit must be both copied apart by Clone and compared by
            // Equals.
            foreach (var edit in edits)
            {
                var edited = (ApplicationSettings)settings.Clone();
                edit(edited);
                Assert.False(settings.Equals((ISettings)edited));
            }
        }

        [Fact]
        public void RemoteTransferSettingsDefaultPasswordCloneAndSerialization()
        {
            var host = Dns.GetHostName();
            // The host name is combined into a string here, and the default password must not
            // begin with it.
            var password = (host.Length > 6 ? host.Substring(0, 6) : host) + "@" + string.Concat(host.Select(c => (int)c));
            var settings = new RemoteTransferSettings();

            // The default password is ten characters long and differs between two new instances.
            Assert.Equal(10, settings.Password.Length);
            Assert.NotEqual(password.Substring(0, Math.Min(10, password.Length)), settings.Password);
            Assert.NotEqual(new RemoteTransferSettings().Password, settings.Password);
            Assert.True(settings.IsToEnableRemoteTransfer);
            Assert.True(settings.Equals((ISettings)settings.Clone()));
            settings.Password = "changed";
            settings.IsToEnableRemoteTransfer = false;
            // The object goes through the binary serializer and back, and the changed password,
            // flag and paths must all survive.
            var copy = (RemoteTransferSettings)SerializerFactory<object>.Instance.CreateBinarySerializer().Deserialize(DatabaseLayerTests.Serialize(settings), null);
            Assert.Equal("changed", copy.Password);
            Assert.False(copy.IsToEnableRemoteTransfer);
            Assert.Equal(settings.AccessiblePaths, copy.AccessiblePaths);
            Assert.True(settings.Equals((ISettings)copy));
        }

        [Fact]
        public void GeneralConnectionSettingsDefaultsCloneAndEquality()
        {
            var settings = new GeneralConnectionSettings();

            Assert.Equal(NumberOfTransferChannels.Default, settings.NoOfTransferChannels);
            Assert.Equal(KeepAliveCommands.NOOP, settings.Command);
            Assert.True(settings.IsKeepAliveEnabled);
            // The defaults are 3 retries, a 30 retry delay, a 25 keep-alive interval and a 2
            // response timeout.
            Assert.Equal(new[] { 3, 30, 25, 2 }, new[] { settings.RetryCount, settings.RetryDelay, settings.KeepAliveInterval, settings.ServerResponseTimeout });
            var clone = (GeneralConnectionSettings)settings.Clone();
            Assert.True(settings.Equals((ISettings)clone));
            // Moving RetryDelay from 30 to 31 is enough to break equality.
            clone.RetryDelay = 31;
            Assert.False(settings.Equals((ISettings)clone));
        }

        private static ApplicationSettingsManager NewManager()
        {
            // The constructor is not public, so Activator is called with nonPublic set to true.
            // Each call makes a new manager that loads its settings afresh.
            return (ApplicationSettingsManager)Activator.CreateInstance(typeof(ApplicationSettingsManager), true);
        }

        /// <summary>
        /// Application settings as an older version wrote them, without the fields added later.
        /// </summary>
        [Serializable]
        private sealed class OldApplicationSettings : ISerializable
        {
            public void GetObjectData(SerializationInfo info, StreamingContext context)
            {
                // A default instance supplies the nested objects the old form also held.
                var current = new ApplicationSettings();
                // SetType makes the serializer record the blob as ApplicationSettings, so reading
                // it back builds that type from these fields alone.
                info.SetType(typeof(ApplicationSettings));
                info.AddValue("LaunchOnWindowsStart", false);
                info.AddValue("ShowPassword", true);
                info.AddValue("ResetMessages", false);
                info.AddValue("ApplicationTheme", ControlsTheme.Light);
                info.AddValue("ApplicationState", current.ApplicationState);
                info.AddValue("ParentFolderOfTempWorkingFolder", "/old");
                info.AddValue("SelectedProfileGuid", string.Empty);
                info.AddValue("BackupFolderLocation", "/backup");
                info.AddValue("ProxySettings", current.ProxySettings);
                info.AddValue("GeneralConnectionSettings", current.GeneralConnectionSettings);
                info.AddValue("TransferModeSettings", current.TransferModeSettings);
            }
        }
    }
}
