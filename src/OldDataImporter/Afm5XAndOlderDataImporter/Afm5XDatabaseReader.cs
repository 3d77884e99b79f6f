/*
 * Reads profiles and settings from an AFM 5.x SQLite database in the local application data
 * folder. The constructor fails early when the file is missing, then wraps it in a SqlDbApi whose
 * connection opens on the first query and closes on Dispose. ReadProfiles turns each Profiles row
 * into an automated profile with a local and a remote folder. Every settings reader goes through
 * ReadSetting, which loads the whole Settings table into a dictionary once and then parses each
 * named text value into the requested type.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using DSUtilities.Database;
using DSUtilities.Products;
using FtpTransferCore.ClientSettings;
using FtpTransferCore.FtpComponentContract.Enums;
using SQLiteDbApi;
using TransferProfiles;

namespace OldDataImporter.Afm5XAndOlderDataImporter
{
    /// <summary>
    /// Reads the data of AFM 5.x and older from its database, <c>&lt;LocalAppData&gt;\Automatic FTP Manager\AFM.db</c>:
    /// the table Profiles (Name, LocalFolder, RemoteHost, RemoteFolder), one automated profile a row,
    /// and the table Settings (Name, Value), one setting a row.
    /// </summary>
    public sealed class Afm5XDatabaseReader : IDisposable
    {
        private readonly IDatabaseApi databaseApi;
        /// <summary>
        /// Name-to-value cache of the Settings table; it stays null until the first ReadSetting
        /// call fills it, and it is never refreshed after that.
        /// </summary>
        private Dictionary<string, string> settings;

        /// <summary>
        /// Opens the AFM 5.x database.
        /// </summary>
        /// <exception cref="FileNotFoundException">There is no AFM 5.x database.</exception>
        public Afm5XDatabaseReader()
        {
            var databaseFilePath = GetDatabaseFilePath();
            // Checked before the connection is built, because SqlDbApi lets SQLite create a
            // missing file on its first command; without this check an empty database would appear
            // and the queries would fail.
            if (!File.Exists(databaseFilePath))
            {
                throw new FileNotFoundException("No AFM 5.x database.", databaseFilePath);
            }

            // SqlDbApi builds its connection string from the file path alone.
            databaseApi = new SqlDbApi(new ConnectionSettings(string.Empty, string.Empty, databaseFilePath));
        }

        /// <summary>
        /// Gets the path of the AFM 5.x database.
        /// </summary>
        public static string GetDatabaseFilePath()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), Afm.LongName, "AFM.db");
        }

        public IEnumerable<ITransferProfile> ReadProfiles()
        {
            // Each row becomes an AutomatedTransferProfile; a DBNull column makes the string cast
            // throw InvalidCastException. ToList builds the whole list at once.
            return Select("SELECT Name, LocalFolder, RemoteHost, RemoteFolder FROM Profiles")
                .Select(row => (ITransferProfile)new AutomatedTransferProfile
                                   {
                                       Name = (string)row["Name"],
                                       LeftFileManagerSettings = new FileManagerSettings { CurrentFolder = (string)row["LocalFolder"] },
                                       RightFileManagerSettings = new FileManagerSettings { HostName = (string)row["RemoteHost"], CurrentFolder = (string)row["RemoteFolder"] }
                                   })
                .ToList();
        }

        public Afm5XGeneralAppSettings ReadGeneralAppSettings()
        {
            // Each ReadSetting call throws KeyNotFoundException when the Settings table has no row
            // of that name.
            return new Afm5XGeneralAppSettings
                       {
                           ShowPassword = ReadSetting<bool>("ShowPassword"),
                           LaunchOnWindowsStart = ReadSetting<bool>("LaunchOnWindowsStart"),
                           OnLaunchMinimizeAppInSysTray = ReadSetting<bool>("OnLaunchMinimizeAppInSysTray"),
                           OnCloseMinimizeAppInSysTray = ReadSetting<bool>("OnCloseMinimizeAppInSysTray"),
                           ParentFolderOfTempWorkingFolder = ReadSetting<string>("ParentFolderOfTempWorkingFolder")
                       };
        }

        public WindowState ReadWindowState()
        {
            // Enum.Parse is case-sensitive here, so the stored text must be a WindowState member
            // name in its exact case, or a number.
            return ReadSetting<WindowState>("WindowState");
        }

        public Afm5XGeneralConnectionSettings ReadGeneralConnectionSettings()
        {
            // Only the first of these reads queries the database; the rest use the cached
            // dictionary.
            return new Afm5XGeneralConnectionSettings
                       {
                           NoOfTransferChannels = ReadSetting<NumberOfTransferChannels>("NoOfTransferChannels"),
                           KeepAliveCommand = ReadSetting<KeepAliveCommands>("KeepAliveCommand"),
                           IsKeepAliveEnabled = ReadSetting<bool>("IsKeepAliveEnabled"),
                           KeepAliveInterval = ReadSetting<int>("KeepAliveInterval"),
                           RetryCount = ReadSetting<short>("RetryCount"),
                           RetryDelay = ReadSetting<short>("RetryDelay"),
                           ServerResponseTimeout = ReadSetting<int>("ServerResponseTimeout")
                       };
        }

        /// <summary>
        /// The constructor's defaults are both overwritten by the stored mode name and extension
        /// list.
        /// </summary>
        public TransferModeSettings GetTransferModeSettings()
        {
            return new TransferModeSettings
                       {
                           TransferMode = ReadSetting<TransferModes>("TransferMode"),
                           FileExtensionsToTransferInAscii = ReadSetting<string>("FileExtensionsToTransferInAscii")
                       };
        }

        public void Dispose()
        {
            // Closes the connection; reading again needs a new reader.
            databaseApi.Dispose();
        }

        private IEnumerable<DataRow> Select(string query)
        {
            // The command is disposed only after FillDataSet has copied every row into the
            // DataSet, so the returned rows stay readable.
            using (var command = new SQLiteCommand(query))
            {
                // Only the first result table is used; Cast enumerates rows that are already in
                // memory.
                return databaseApi.FillDataSet(command).Tables[0].Rows.Cast<DataRow>();
            }
        }

        private T ReadSetting<T>(string name)
        {
            // The whole table is loaded on the first call; ToDictionary throws on a duplicate
            // Name, and a DBNull Value throws on the string cast.
            if (settings == null)
            {
                settings = Select("SELECT Name, Value FROM Settings").ToDictionary(row => (string)row["Name"], row => (string)row["Value"]);
            }

            // Names are matched case-sensitively; a name that is not there throws
            // KeyNotFoundException.
            var value = settings[name];
            // Enums go through Enum.Parse because Convert.ChangeType can't turn text into an enum;
            // e.g. "Binary" gives TransferModes.Binary.
            if (typeof(T).IsEnum)
            {
                return (T)Enum.Parse(typeof(T), value);
            }

            // The invariant culture makes numbers parse the same on every locale; bool accepts
            // "True" or "False" in any case, while "1" throws FormatException.
            return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// The general application settings of AFM 5.x.
    /// </summary>
    public sealed class Afm5XGeneralAppSettings
    {
        /// <summary>
        /// Filled by ReadGeneralAppSettings from the Settings rows of the same names.
        /// </summary>
        public bool ShowPassword { get; set; }
        public bool LaunchOnWindowsStart { get; set; }
        public bool OnLaunchMinimizeAppInSysTray { get; set; }
        public bool OnCloseMinimizeAppInSysTray { get; set; }
        public string ParentFolderOfTempWorkingFolder { get; set; }
    }

    /// <summary>
    /// The general connection settings of AFM 5.x.
    /// </summary>
    public sealed class Afm5XGeneralConnectionSettings
    {
        public NumberOfTransferChannels? NoOfTransferChannels { get; set; }
        public KeepAliveCommands KeepAliveCommand { get; set; }
        public bool IsKeepAliveEnabled { get; set; }
        public int KeepAliveInterval { get; set; }
        public short RetryCount { get; set; }
        public short RetryDelay { get; set; }
        public int ServerResponseTimeout { get; set; }
    }
}
