using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows;
using DSUtilities.Controls.Themes;
using FtpTransferCore.ClientSettings;
using SettingsContract;

namespace AfmDatabaseLayer
{
    /// <summary>
    /// Class ApplicationSettings.
    /// </summary>
    [Serializable]
    public sealed class ApplicationSettings
        : IApplicationSettings, ISettings, ICloneable, IEquatable<ISettings>, ISerializable
    {
        /// <summary>
        /// Every field is written by SetDefaults, the deserializing constructor, Clone,
        /// GetObjectData, Equals and GetHashCode. A new field has to be added to all six, or it is
        /// lost on save, copy or comparison.
        /// </summary>
        private bool m_LaunchOnWindowsStart;
        private bool m_ShowPassword;
        private bool m_OnLaunchMinimizeAppInSysTray;
        private bool m_OnCloseMinimizeAppInSysTray;
        private bool m_ResetMessages;
        private ControlsTheme m_ApplicationTheme;
        private IApplicationState m_ApplicationState;
        private ApplicationLanguage m_Language;
        private string m_ParentFolderOfTempWorkingFolder;
        private string m_BackupFolderLocation;
        private string m_SelectedProfileGuid;
        private List<string> m_QuickConnectProfileSequence;
        private List<string> m_AutomatedProfileSequence;
        private ProfileExplorerControlState m_ProfileExplorerControlState;
        private List<string> m_ScheduleSequence;
        private IProxySettings m_ProxySettings;
        private GeneralConnectionSettings m_GeneralConnectionSettings;
        private TransferModeSettings m_TransferModeSettings;
        private IRemoteTransferSettings m_RemoteTransferSettings;
        private Dictionary<string, string> m_SftpFingerprints;
        private ScheduleOverviewPageState m_ScheduleOverviewPageState;
        private List<string> m_KnownEmailAddressList;


        /// <summary>
        /// Initializes a new instance of the <see cref="ApplicationSettings"/> class.
        /// </summary>
        public ApplicationSettings()
        {
            SetDefaults();
        }


        /// <summary>
        /// Gets the name of the application.
        /// </summary>
        /// <value>The name of the application.</value>
        public string ApplicationName
        {
            get
            {
                var friendlyName = AppDomain.CurrentDomain.FriendlyName;
                // The name runs up to the first dot, so "Foo.exe" gives "Foo" and "Foo.Bar.exe"
                // also gives "Foo". The friendly name must contain a dot: IndexOf returns -1
                // otherwise and Substring throws.
                return friendlyName.Substring(0, friendlyName.IndexOf(".", StringComparison.Ordinal));
            }
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="ApplicationSettings"/> class.
        /// </summary>
        /// <param name="serializationInfo">The serialization info.</param>
        /// <param name="context">The context.</param>
        private ApplicationSettings(SerializationInfo serializationInfo, StreamingContext context)
        {
            // Defaults are applied first on purpose. Several reads below fall back to the current
            // property value (the "?? QuickConnectProfileSequence" pattern), and any key that is
            // never read keeps its default. Moving this call after the reads would leave those
            // fallbacks null.
            SetDefaults();

            if (serializationInfo == null)
            {
                throw new ArgumentNullException("serializationInfo");
            }

            // Keys read with GetValue or GetString are required, and SerializationInfo throws if
            // one is missing. Only keys read through TryGetValue are optional. A new field should
            // be read through TryGetValue so data stored without it still loads.
            LaunchOnWindowsStart = (bool)serializationInfo.GetValue("LaunchOnWindowsStart", typeof(bool));
            ShowPassword = (bool)serializationInfo.GetValue("ShowPassword", typeof(bool));
            OnLaunchMinimizeAppInSysTray = GetOnLaunchMinimizeAppInSysTray(serializationInfo);
            OnCloseMinimizeAppInSysTray = GetOnCloseMinimizeAppInSysTray(serializationInfo);
            ResetMessages = (bool)serializationInfo.GetValue("ResetMessages", typeof(bool));
            ApplicationTheme = (ControlsTheme)serializationInfo.GetValue("ApplicationTheme", typeof(ControlsTheme));
            // The value is read as the concrete ApplicationState type and exposed through the
            // interface. A stored object of another IApplicationState type would not satisfy this
            // read.
            ApplicationState = (IApplicationState)serializationInfo.GetValue("ApplicationState", typeof(ApplicationState));

            Language = GetApplicationLanguage(serializationInfo);

            ParentFolderOfTempWorkingFolder = serializationInfo.GetString("ParentFolderOfTempWorkingFolder");
            SelectedProfileGuid = (string)serializationInfo.GetValue("SelectedProfileGuid", typeof(string));
            BackupFolderLocation = (string)serializationInfo.GetValue("BackupFolderLocation", typeof(string));
            // A missing list keeps the empty list from SetDefaults. Both profile sequences are
            // therefore never null after loading.
            QuickConnectProfileSequence = GetQuickConnectProfileSequence(serializationInfo) ?? QuickConnectProfileSequence;
            AutomatedProfileSequence = GetAutomatedProfileSequence(serializationInfo) ?? AutomatedProfileSequence;
            // The helper returns an empty list when the key is missing, so no fallback is needed
            // here.
            ScheduleSequence = GetScheduleSequence(serializationInfo);

            // The stored key is "ProfileExplorerCtrlState", not the property name. It must stay
            // the same as the key written in GetObjectData.
            var state = GetProfileExplorerCtrlState(serializationInfo);
            if (state != null)
            {
                ProfileExplorerControlState = state;
                // This runs after the assignment above. The helper writes through
                // ProfileExplorerControlState, which at this point is the same object as state, so
                // the null flags are filled in on the deserialized instance itself.
                TrySetLvwSortingState(state);
            }

            // These three are required and are read as their concrete types.
            // RemoteTransferSettings below is optional and falls back to a new instance.
            ProxySettings          = (ProxySettings)serializationInfo.GetValue("ProxySettings", typeof(ProxySettings));
            GeneralConnectionSettings  = (GeneralConnectionSettings)serializationInfo.GetValue("GeneralConnectionSettings", typeof(GeneralConnectionSettings));
            TransferModeSettings       = (TransferModeSettings)serializationInfo.GetValue("TransferModeSettings", typeof(TransferModeSettings));
            RemoteTransferSettings = GetRemoteTransferSettings(serializationInfo);

            // A missing or unreadable fingerprint table becomes empty, never null, so callers can
            // look keys up without a null check.
            SftpFingerprints = GetFingerprints(serializationInfo) ?? new Dictionary<string, string>();
            // A missing page state keeps the default sort: "Name", ascending.
            ScheduleOverviewPageState = GetScheduleOverviewPageState(serializationInfo) ?? ScheduleOverviewPageState;
            // The helper substitutes an empty list, so this property is never null after loading.
            KnownEmailAddressList = GetKnownEmailAddressList(serializationInfo);
        }


        private static bool GetOnLaunchMinimizeAppInSysTray(SerializationInfo serializationInfo)
        {
            object value = TryGetValue(serializationInfo, "OnLaunchMinimizeAppInSysTray", typeof(bool));
            // A missing or unreadable flag reads as false, the same as its default.
            return value == null ? false : (bool)value;
        }


        private static bool GetOnCloseMinimizeAppInSysTray(SerializationInfo serializationInfo)
        {
            object value = TryGetValue(serializationInfo, "OnCloseMinimizeAppInSysTray", typeof(bool));
            return value == null ? false : (bool)value;
        }


        private static ApplicationLanguage GetApplicationLanguage(SerializationInfo serializationInfo)
        {
            var language = TryGetValue(serializationInfo, "Language", typeof(ApplicationLanguage));
            // When no language was stored, the OS display language is used, as in SetDefaults.
            return language == null ? GetOsDisplayLanguage() : (ApplicationLanguage)language;
        }


        private static List<string> GetScheduleSequence(SerializationInfo serializationInfo)
        {
            return (List<string>)TryGetValue(serializationInfo, "ScheduleSequence", typeof(List<string>)) ?? new List<string>();
        }


        private static List<string> GetQuickConnectProfileSequence(SerializationInfo serializationInfo)
        {
            // The helper returns null when the key is missing. The caller supplies the fallback.
            return (List<string>)TryGetValue(serializationInfo, "QuickConnectProfileSequence", typeof(List<string>));
        }


        private static List<string> GetAutomatedProfileSequence(SerializationInfo serializationInfo)
        {
            return (List<string>)TryGetValue(serializationInfo, "AutomatedProfileSequence", typeof(List<string>));
        }


        private static ProfileExplorerControlState GetProfileExplorerCtrlState(SerializationInfo serializationInfo)
        {
            return (ProfileExplorerControlState)TryGetValue(serializationInfo, "ProfileExplorerCtrlState", typeof(ProfileExplorerControlState));
        }


        private void TrySetLvwSortingState(ProfileExplorerControlState state)
        {
            // A null sorting flag is treated as enabled. Each of the three flags is checked on its
            // own, so flags that were stored keep their values.
            if (state.IsQuickConnectLvwSortingEnabled == null)
            {
                ProfileExplorerControlState.IsQuickConnectLvwSortingEnabled = true;
            }

            if (state.IsAutomatedLvwSortingEnabled == null)
            {
                ProfileExplorerControlState.IsAutomatedLvwSortingEnabled = true;
            }

            if (state.IsScheduleLvwSortingEnabled == null)
            {
                ProfileExplorerControlState.IsScheduleLvwSortingEnabled = true;
            }
        }


        private static IRemoteTransferSettings GetRemoteTransferSettings(SerializationInfo serializationInfo)
        {
            // A missing value becomes a new RemoteTransferSettings, the same as its default.
            return (IRemoteTransferSettings)TryGetValue(serializationInfo, "RemoteTransferSettings", typeof(IRemoteTransferSettings)) ?? new RemoteTransferSettings();
        }


        private static Dictionary<string, string> GetFingerprints(SerializationInfo serializationInfo)
        {
            // The helper may return null. The constructor replaces null with an empty dictionary.
            return (Dictionary<string, string>)TryGetValue(serializationInfo, "SftpFingerprints", typeof(Dictionary<string, string>));
        }


        private static ScheduleOverviewPageState GetScheduleOverviewPageState(SerializationInfo serializationInfo)
        {
            return (ScheduleOverviewPageState)TryGetValue(serializationInfo, "ScheduleOverviewPageState", typeof(ScheduleOverviewPageState));
        }


        private static List<string> GetKnownEmailAddressList(SerializationInfo serializationInfo)
        {
            return (List<string>)TryGetValue(serializationInfo, "KnownEmailAddressList", typeof(List<string>)) ?? new List<string>();
        }


        /// <summary>
        /// Sets the defaults.
        /// </summary>
        public void SetDefaults()
        {
            // This replaces every reference-typed property with a new instance. Objects obtained
            // from this instance before the call are no longer the ones it holds.
            LaunchOnWindowsStart = false;
            ShowPassword = false;
            OnLaunchMinimizeAppInSysTray = false;
            OnCloseMinimizeAppInSysTray = false;
            ApplicationTheme = ControlsTheme.Light;
            ApplicationState = new ApplicationState
            {
                MainWindowState = WindowState.Maximized,
                MainWindowLocation = new System.Drawing.Point(0, 0),
                MainWindowSize = new System.Drawing.Size(500, 500)
            };

            Language = GetOsDisplayLanguage();
            // The result of Path.GetTempPath ends with a directory separator.
            // GetTempWorkingFolderPath appends the application name to it.
            ParentFolderOfTempWorkingFolder = Path.GetTempPath();
            ResetMessages = false;
            SelectedProfileGuid = string.Empty;
            // The path depends on ApplicationName. It resolves to the user's Personal folder, then
            // a folder named after the application, then "Backup".
            BackupFolderLocation = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), ApplicationName, "Backup");
            QuickConnectProfileSequence = new List<string>();
            AutomatedProfileSequence = new List<string>();
            ProfileExplorerControlState = new ProfileExplorerControlState
            {
                IsExpanded = true,
                IsAutoTransferLvwVisible = true,
                IsQuickConnectLvwVisible = true,
                IsScheduleLvwVisible = true,
                IsQuickConnectLvwSortingEnabled = true,
                IsAutomatedLvwSortingEnabled = true,
                IsScheduleLvwSortingEnabled = true
            };
            ScheduleSequence = new List<string>();
            ProxySettings = new ProxySettings();
            GeneralConnectionSettings = new GeneralConnectionSettings();
            TransferModeSettings = new TransferModeSettings();
            RemoteTransferSettings = new RemoteTransferSettings();
            SftpFingerprints = new Dictionary<string, string>();
            ScheduleOverviewPageState = new ScheduleOverviewPageState("Name", System.ComponentModel.ListSortDirection.Ascending);
            KnownEmailAddressList = new List<string>();
        }


        private static ApplicationLanguage GetOsDisplayLanguage()
        {
            // Only these exact culture names are matched. "en-GB", "pt-BR" or "es-MX" fall through
            // to English, as does any other culture.
            switch (CultureInfo.CurrentUICulture.Name)
            {
                case "en-US": return ApplicationLanguage.English;
                case "es-ES": return ApplicationLanguage.Espanol;
                case "pt-PT": return ApplicationLanguage.Portugues;
                case "de-DE": return ApplicationLanguage.Deutsch;
                case "fr-FR": return ApplicationLanguage.Francais;
                case "it-IT": return ApplicationLanguage.Italiano;
                default: return ApplicationLanguage.English;
            }
        }


        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>A new object that is a copy of this instance.</returns>
        public object Clone()
        {
            // The new instance already holds defaults from its constructor. Every property is then
            // overwritten, so the defaults only matter if a line here is removed.
            var cloned = new ApplicationSettings();

            cloned.LaunchOnWindowsStart = LaunchOnWindowsStart;
            cloned.ShowPassword = ShowPassword;
            cloned.OnLaunchMinimizeAppInSysTray = OnLaunchMinimizeAppInSysTray;
            cloned.OnCloseMinimizeAppInSysTray = OnCloseMinimizeAppInSysTray;
            cloned.ResetMessages = ResetMessages;
            cloned.ApplicationTheme = ApplicationTheme;
            // A new ApplicationState is built from the three window values rather than sharing the
            // source object. Moving or resizing the clone's window state leaves the original
            // unchanged.
            cloned.ApplicationState = new ApplicationState
            {
                MainWindowState = ApplicationState.MainWindowState,
                MainWindowLocation = ApplicationState.MainWindowLocation,
                MainWindowSize = ApplicationState.MainWindowSize
            };
            cloned.Language = Language;
            cloned.ParentFolderOfTempWorkingFolder = ParentFolderOfTempWorkingFolder;
            cloned.SelectedProfileGuid = SelectedProfileGuid;
            cloned.BackupFolderLocation = BackupFolderLocation;
            // The lists are copied into new instances, so adding to or reordering a clone's
            // sequence does not change the original. The strings themselves are immutable and can
            // be shared.
            cloned.QuickConnectProfileSequence = new List<string>(QuickConnectProfileSequence);
            cloned.AutomatedProfileSequence = new List<string>(AutomatedProfileSequence);
            cloned.ScheduleSequence = new List<string>(ScheduleSequence);
            cloned.ProfileExplorerControlState = ProfileExplorerControlState.Clone();
            cloned.ProxySettings = ProxySettings.Clone();
            cloned.GeneralConnectionSettings = (GeneralConnectionSettings)GeneralConnectionSettings.Clone();
            cloned.TransferModeSettings = (TransferModeSettings)TransferModeSettings.Clone();
            cloned.RemoteTransferSettings = (IRemoteTransferSettings)RemoteTransferSettings.Clone();
            // This is a new dictionary with the same key/value pairs. Adding or removing a
            // fingerprint on the clone does not affect the original.
            cloned.SftpFingerprints = new Dictionary<string, string>(SftpFingerprints);
            // This reference is assigned, not cloned, so the clone and the original share one
            // ScheduleOverviewPageState object.
            cloned.ScheduleOverviewPageState = ScheduleOverviewPageState;
            cloned.KnownEmailAddressList = new List<string>(KnownEmailAddressList);

            return cloned;
        }


        /// <summary>
        /// Tries the get value.
        /// </summary>
        /// <param name="serializationInfo">The serialization info.</param>
        /// <param name="key">The key.</param>
        /// <param name="type">The type.</param>
        /// <returns>System.Object.</returns>
        private static object TryGetValue(SerializationInfo serializationInfo, string key, Type type)
        {
            // Any exception from the lookup becomes null: a missing key, and also a stored value
            // that cannot be converted to the requested type. Callers treat null as "not stored"
            // and substitute a default, so a value of the wrong shape is dropped silently.
            try
            {
                return serializationInfo.GetValue(key, type);
            }
            catch (Exception)
            {
                return null;
            }
        }


        /// <summary>
        /// Gets or sets a value indicating whether [launch on windows start].
        /// </summary>
        /// <value><c>true</c> if [launch on windows start]; otherwise, <c>false</c>.</value>
        public bool LaunchOnWindowsStart
        {
            get
            {
                return m_LaunchOnWindowsStart;
            }
            set
            {
                m_LaunchOnWindowsStart = value;
            }
        }


        /// <summary>
        /// True to show password.
        /// </summary>
        /// <value><c>true</c> if [show password]; otherwise, <c>false</c>.</value>
        public bool ShowPassword
        {
            get
            {
                return m_ShowPassword;
            }
            set
            {
                m_ShowPassword = value;
            }
        }


        /// <summary>
        /// Gets or sets a value indicating whether [on launch minimize application to system tray].
        /// </summary>
        /// <value><c>true</c> if [on launch minimize application to system tray]; otherwise, <c>false</c>.</value>
        public bool OnLaunchMinimizeAppInSysTray
        {
            get
            {
                return m_OnLaunchMinimizeAppInSysTray;
            }
            set
            {
                m_OnLaunchMinimizeAppInSysTray = value;
            }
        }


        /// <summary>
        /// Gets or sets a value indicating whether [on close minimize application to system tray].
        /// </summary>
        /// <value><c>true</c> if [on close minimize application to system tray]; otherwise, <c>false</c>.</value>
        public bool OnCloseMinimizeAppInSysTray
        {
            get
            {
                return m_OnCloseMinimizeAppInSysTray;
            }
            set
            {
                m_OnCloseMinimizeAppInSysTray = value;
            }
        }


        /// <summary>
        /// Gets or sets a value indicating whether [reset messages].
        /// </summary>
        /// <value><c>true</c> if [reset messages]; otherwise, <c>false</c>.</value>
        public bool ResetMessages
        {
            get
            {
                return m_ResetMessages;
            }
            set
            {
                m_ResetMessages = value;
            }
        }


        /// <summary>
        /// Gets or sets the application theme.
        /// </summary>
        /// <value>The application theme.</value>
        public ControlsTheme ApplicationTheme
        {
            get
            {
                return m_ApplicationTheme;
            }
            set
            {
                m_ApplicationTheme = value;
            }
        }


        /// <summary>
        /// Gets or sets the application ApplicationState.
        /// </summary>
        /// <value>The application ApplicationState.</value>
        public IApplicationState ApplicationState
        {
            get { return m_ApplicationState; }
            set { m_ApplicationState = value; }
        }


        /// <summary>
        /// Gets or sets the language.
        /// </summary>
        /// <value>The language.</value>
        public ApplicationLanguage Language
        {
            get
            {
                return m_Language;
            }
            set
            {
                m_Language = value;
            }
        }


        /// <summary>
        /// Gets or sets the parent folder of temporary working folder.
        /// </summary>
        /// <value>The parent folder of temporary working folder.</value>
        public string ParentFolderOfTempWorkingFolder
        {
            get { return m_ParentFolderOfTempWorkingFolder; }
            set { m_ParentFolderOfTempWorkingFolder = value; }
        }


        /// <summary>
        /// Gets or sets the backup folder location.
        /// </summary>
        /// <value>The backup folder location.</value>
        public string BackupFolderLocation
        {
            get { return m_BackupFolderLocation; }
            set { m_BackupFolderLocation = value; }
        }


        /// <summary>
        /// Gets or sets the selected profile GUID.
        /// </summary>
        /// <value>The selected profile GUID.</value>
        public string SelectedProfileGuid
        {
            get { return m_SelectedProfileGuid; }
            set { m_SelectedProfileGuid = value; }
        }


        /// <summary>
        /// Gets or sets the ordering of the transfer profiles scheduled to transfer on-demand (i.e. GUI).
        /// </summary>
        /// <value>The ordering of the transfer profiles scheduled to transfer on-demand (i.e. GUI).</value>
        public List<string> QuickConnectProfileSequence
        {
            get { return m_QuickConnectProfileSequence; }
            set { m_QuickConnectProfileSequence = value; }
        }


        /// <summary>
        /// Gets or sets the ordering of the transfer profiles scheduled to transfer automatically to/from local folder(s).
        /// </summary>
        /// <value>The ordering of the transfer profiles scheduled to transfer automatically to/from local folder(s).</value>
        public List<string> AutomatedProfileSequence
        {
            get { return m_AutomatedProfileSequence; }
            set { m_AutomatedProfileSequence = value; }
        }


        /// <summary>
        /// Gets or sets the profile explorer ctrl state.
        /// </summary>
        /// <value>The profile explorer ctrl state.</value>
        public ProfileExplorerControlState ProfileExplorerControlState
        {
            get { return m_ProfileExplorerControlState; }
            // The setter is private, so the instance can only be replaced inside this class.
            // Callers change the state through the object they get.
            private set { m_ProfileExplorerControlState = value; }
        }


        /// <summary>
        /// Gets or sets the schedule sequence.
        /// </summary>
        /// <value>The schedule sequence.</value>
        public List<string> ScheduleSequence
        {
            get { return m_ScheduleSequence; }
            set { m_ScheduleSequence = value; }
        }


        /// <summary>
        /// Gets or sets the proxy settings.
        /// </summary>
        /// <value>The proxy settings.</value>
        public IProxySettings ProxySettings
        {
            get { return m_ProxySettings; }
            set { m_ProxySettings = value; }
        }


        /// <summary>
        /// Gets or sets the general connection settings.
        /// </summary>
        /// <value>The general connection settings.</value>
        public GeneralConnectionSettings GeneralConnectionSettings
        {
            get { return m_GeneralConnectionSettings; }
            set { m_GeneralConnectionSettings = value; }
        }


        /// <summary>
        /// Gets or sets the transfer mode settings.
        /// </summary>
        /// <value>The transfer mode settings.</value>
        public TransferModeSettings TransferModeSettings
        {
            get { return m_TransferModeSettings; }
            set { m_TransferModeSettings = value; }
        }


        /// <summary>
        /// Gets or sets the remote transfer settings.
        /// </summary>
        /// <value>The remote transfer settings.</value>
        public IRemoteTransferSettings RemoteTransferSettings
        {
            get { return m_RemoteTransferSettings; }
            set { m_RemoteTransferSettings = value; }
        }


        /// <summary>
        /// Gets the SFTP fingerprints.
        /// </summary>
        /// <value>The SFTP fingerprints.</value>
        public Dictionary<string, string> SftpFingerprints
        {
            get { return m_SftpFingerprints; }
            // The setter is private, so callers add and remove entries in the existing dictionary
            // rather than replacing it.
            private set { m_SftpFingerprints = value; }
        }


        /// <summary>
        /// Gets or sets the state of the schedule overview page.
        /// </summary>
        /// <value>The state of the schedule overview page.</value>
        public ScheduleOverviewPageState ScheduleOverviewPageState
        {
            get { return m_ScheduleOverviewPageState; }
            set { m_ScheduleOverviewPageState = value; }
        }


        /// <summary>
        /// Gets or sets the known email address list.
        /// </summary>
        /// <value>The known email address list.</value>
        public List<string> KnownEmailAddressList
        {
            get { return m_KnownEmailAddressList; }
            set { m_KnownEmailAddressList = value; }
        }


        /// <summary>
        /// Populates a <see cref="T:System.Runtime.Serialization.SerializationInfo"></see> with the data needed to serialize the target object.
        /// </summary>
        /// <param name="info">The <see cref="T:System.Runtime.Serialization.SerializationInfo"></see> to populate with data.</param>
        /// <param name="context">The destination (see <see cref="T:System.Runtime.Serialization.StreamingContext"></see>) for this serialization.</param>
        /// <exception cref="System.ArgumentNullException"></exception>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            // Each key must match, character for character, the key the deserializing constructor
            // reads. If a key is renamed here only, stored data becomes unreadable for required
            // keys and falls back to defaults for optional ones.
            info.AddValue("LaunchOnWindowsStart", LaunchOnWindowsStart);
            info.AddValue("ShowPassword", ShowPassword);
            info.AddValue("OnLaunchMinimizeAppInSysTray", OnLaunchMinimizeAppInSysTray);
            info.AddValue("OnCloseMinimizeAppInSysTray", OnCloseMinimizeAppInSysTray);
            info.AddValue("ResetMessages", ResetMessages);
            info.AddValue("ApplicationTheme", ApplicationTheme);
            info.AddValue("ApplicationState", ApplicationState);
            info.AddValue("Language", Language);
            info.AddValue("ParentFolderOfTempWorkingFolder", ParentFolderOfTempWorkingFolder);
            info.AddValue("SelectedProfileGuid", SelectedProfileGuid);
            info.AddValue("BackupFolderLocation", BackupFolderLocation);
            info.AddValue("ScheduleSequence", ScheduleSequence);
            info.AddValue("QuickConnectProfileSequence", QuickConnectProfileSequence);
            info.AddValue("AutomatedProfileSequence", AutomatedProfileSequence);
            info.AddValue("ProfileExplorerCtrlState", ProfileExplorerControlState);
            info.AddValue("ProxySettings", ProxySettings);
            info.AddValue("GeneralConnectionSettings", GeneralConnectionSettings);
            info.AddValue("TransferModeSettings", TransferModeSettings);
            info.AddValue("RemoteTransferSettings", RemoteTransferSettings);
            info.AddValue("SftpFingerprints", SftpFingerprints);
            info.AddValue("ScheduleOverviewPageState", ScheduleOverviewPageState);
            info.AddValue("KnownEmailAddressList", KnownEmailAddressList);
        }


        /// <summary>
        /// Indicates whether the current object is equal to another object of the same type.
        /// </summary>
        /// <param name="other">An object to compare with this object.</param>
        /// <returns>true if the current object is equal to the <paramref name="other">other</paramref> parameter; otherwise, false.</returns>
        public bool Equals(ISettings other)
        {
            // The argument is compared only if it is an IApplicationSettings. Any other ISettings,
            // or null, yields false.
            return Equals(other as IApplicationSettings);
        }


        private bool Equals(IApplicationSettings other)
        {
            if (ReferenceEquals(null, other))
            {
                return false;
            }
            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // The other side may be any IApplicationSettings, not only this class. The three
            // sequences and the known address list are compared element by element in order, so
            // the same items in a different order are not equal. The fingerprint dictionaries are
            // compared by the order they enumerate their pairs.
            return other.LaunchOnWindowsStart == LaunchOnWindowsStart &&
                   other.ShowPassword == ShowPassword &&
                   other.OnLaunchMinimizeAppInSysTray == OnLaunchMinimizeAppInSysTray &&
                   other.OnCloseMinimizeAppInSysTray == OnCloseMinimizeAppInSysTray &&
                   other.ResetMessages == ResetMessages &&
                   other.ApplicationTheme == ApplicationTheme &&
                   other.ApplicationState.Equals(ApplicationState) &&
                   other.Language == Language &&
                   string.Equals(other.ParentFolderOfTempWorkingFolder, ParentFolderOfTempWorkingFolder) &&
                   string.Equals(other.SelectedProfileGuid, SelectedProfileGuid) &&
                   string.Equals(other.BackupFolderLocation, BackupFolderLocation) &&
                   other.QuickConnectProfileSequence.SequenceEqual(QuickConnectProfileSequence) &&
                   other.AutomatedProfileSequence.SequenceEqual(AutomatedProfileSequence) &&
                   other.ScheduleSequence.SequenceEqual(ScheduleSequence) &&
                   Equals(other.ProfileExplorerControlState, ProfileExplorerControlState) &&
                   other.ProxySettings.Equals(ProxySettings) &&
                   other.GeneralConnectionSettings.Equals(GeneralConnectionSettings) &&
                   other.TransferModeSettings.Equals(TransferModeSettings) &&
                   other.RemoteTransferSettings.Equals(RemoteTransferSettings) &&
                   other.SftpFingerprints.SequenceEqual(SftpFingerprints) &&
                   Equals(other.ScheduleOverviewPageState, ScheduleOverviewPageState) &&
                   other.KnownEmailAddressList.SequenceEqual(KnownEmailAddressList);
        }


        /// <summary>
        /// Determines if the specified object, is equal to this instance.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <returns><c>true</c> if the specified object is equal to this instance; otherwise, <c>false</c>.</returns>
        public override bool Equals(object obj)
        {
            return Equals(obj as IApplicationSettings);
        }


        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table.</returns>
        public override int GetHashCode()
        {
            // Unchecked lets the repeated multiplications wrap around instead of throwing on
            // overflow. For example, with LaunchOnWindowsStart true and ShowPassword false, the
            // first two steps give 1, then (1 * 397) ^ 0 = 397.
            unchecked
            {
                int hashCode = LaunchOnWindowsStart.GetHashCode();
                hashCode = (hashCode * 397) ^ ShowPassword.GetHashCode();
                hashCode = (hashCode * 397) ^ OnLaunchMinimizeAppInSysTray.GetHashCode();
                hashCode = (hashCode * 397) ^ OnCloseMinimizeAppInSysTray.GetHashCode();
                hashCode = (hashCode * 397) ^ ResetMessages.GetHashCode();
                hashCode = (hashCode * 397) ^ (int)ApplicationTheme;
                hashCode = (hashCode * 397) ^ (ApplicationState != null ? ApplicationState.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (int)Language;
                hashCode = (hashCode * 397) ^ (ParentFolderOfTempWorkingFolder != null ? ParentFolderOfTempWorkingFolder.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (BackupFolderLocation != null ? BackupFolderLocation.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (SelectedProfileGuid != null ? SelectedProfileGuid.GetHashCode() : 0);
                // Collections add only their Count, so equal objects still hash equally: equal
                // sequences always have equal lengths. Two settings whose lists differ only in
                // content share a hash value.
                hashCode = (hashCode * 397) ^ (QuickConnectProfileSequence != null ? QuickConnectProfileSequence.Count : 0);
                hashCode = (hashCode * 397) ^ (AutomatedProfileSequence != null ? AutomatedProfileSequence.Count : 0);
                hashCode = (hashCode * 397) ^ (ScheduleSequence != null ? ScheduleSequence.Count : 0);
                hashCode = (hashCode * 397) ^ (ProfileExplorerControlState != null ? ProfileExplorerControlState.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (ProxySettings != null ? ProxySettings.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (GeneralConnectionSettings != null ? GeneralConnectionSettings.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (TransferModeSettings != null ? TransferModeSettings.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (RemoteTransferSettings != null ? RemoteTransferSettings.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (SftpFingerprints != null ? SftpFingerprints.Count : 0);
                hashCode = (hashCode * 397) ^ (ScheduleOverviewPageState != null ? ScheduleOverviewPageState.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (KnownEmailAddressList != null ? KnownEmailAddressList.Count : 0);
                return hashCode;
            }
        }


        /// <summary>
        /// Implements the operator ==.
        /// </summary>
        /// <param name="lvalue">The left ApplicationSettings object lvalue.</param>
        /// <param name="rvalue">The right ApplicationSettings object rvalue.</param>
        /// <returns>The result of the operator.</returns>
        public static bool operator ==(ApplicationSettings lvalue, ApplicationSettings rvalue)
        {
            // The static object.Equals returns true when both are null and false when only one is.
            // Otherwise it calls the overridden Equals, so these operators never throw on null
            // operands.
            return Equals(lvalue, rvalue);
        }


        /// <summary>
        /// Implements the operator !=.
        /// </summary>
        /// <param name="lvalue">The left ApplicationSettings object lvalue.</param>
        /// <param name="rvalue">The right ApplicationSettings object rvalue.</param>
        /// <returns>The result of the operator.</returns>
        public static bool operator !=(ApplicationSettings lvalue, ApplicationSettings rvalue)
        {
            return !Equals(lvalue, rvalue);
        }


        /// <summary>
        /// Gets the temporary working folder path.
        /// </summary>
        /// <returns>The temporary working folder path.</returns>
        public string GetTempWorkingFolderPath()
        {
            // By default this is the system temp path joined with ApplicationName. The folder is
            // not created here.
            return Path.Combine(ParentFolderOfTempWorkingFolder, ApplicationName);
        }
    }
}
