/*
 * Declares the contract for the application's user settings, which IDatabaseLayer saves through
 * UpdateAppSettings and returns from GetApplicationSettings. Implementers must also support
 * cloning, equality against any ISettings and runtime serialization. Besides flags and folder
 * paths, it holds window and page state, connection, proxy, transfer and remote settings, and
 * several ordered lists of strings.
 */
using DSUtilities.Controls.Themes;
using FtpTransferCore.ClientSettings;
using SettingsContract;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace AfmDatabaseLayer
{
    public interface IApplicationSettings : ISettings, ICloneable, IEquatable<ISettings>, ISerializable
    {
        bool LaunchOnWindowsStart { get; set; }
        bool ShowPassword { get; set; }
        bool OnLaunchMinimizeAppInSysTray { get; set; }
        bool OnCloseMinimizeAppInSysTray { get; set; }
        bool ResetMessages { get; set; }
        ControlsTheme ApplicationTheme { get; set; }
        ApplicationLanguage Language { get; set; }
        string ParentFolderOfTempWorkingFolder { get; set; }
        /// <summary>
        /// There is no setter, so window state is changed on the returned object rather than by
        /// assigning a new one.
        /// </summary>
        IApplicationState ApplicationState { get; }
        string SelectedProfileGuid { get; set; }
        string BackupFolderLocation { get; set; }
        List<string> QuickConnectProfileSequence { get; set; }
        List<string> AutomatedProfileSequence { get; set; }
        List<string> ScheduleSequence { get; set; }
        ProfileExplorerControlState ProfileExplorerControlState { get; }
        IProxySettings ProxySettings { get; set; }
        GeneralConnectionSettings GeneralConnectionSettings { get; set; }
        string ApplicationName { get; }
        string GetTempWorkingFolderPath();
        TransferModeSettings TransferModeSettings { get; set; }
        IRemoteTransferSettings RemoteTransferSettings { get; set; }
        /// <summary>
        /// There is no setter, so this dictionary cannot be replaced through the interface, only
        /// read or changed in place.
        /// </summary>
        Dictionary<string, string> SftpFingerprints { get; }
        ScheduleOverviewPageState ScheduleOverviewPageState { get; set; }
        List<string> KnownEmailAddressList { get; set; }
    }
}
