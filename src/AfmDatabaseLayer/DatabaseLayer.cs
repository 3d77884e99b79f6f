/*
 * Keeps one SQLite store of transfer profiles and application settings, reached through the lazily
 * created Instance. Init must run first. It records the product name and major version, which fix
 * the database path under local application data. When that file is missing, it tries to read
 * settings and profiles from the newest older version's database, and falls back to the Afm 5.x
 * reader for the Afm product. It then opens the current database, runs DbInitializer and writes
 * any migrated data through UpdateAppSettings and AddProfile. Reads deserialize stored blobs, fall
 * back to the Fml 1.x importer when that fails, and fill in defaults on automated profiles.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Reflection;
using DSUtilities;
using DSUtilities.Database;
using DSUtilities.IO;
using DSUtilities.Products;
using DSUtilities.Serializer;
using OldDataImporter.Afm5XAndOlderDataImporter;
using OldDataImporter.Afm6XDataImporter;
using OldDataImporter.Fml1XAndOlderDataImporter;
using SQLiteDbApi;
using TransferProfiles;
using TransferProfiles.BeforeAfterTransferActions;
using TransferProfiles.DeleteOptions;
using TransferProfiles.RenameFile;
using TransferProfiles.Schedules;
using Fml1XApplicationSettings = OldDataImporter.Fml1XAndOlderDataImporter.IApplicationSettings;
using Fml1XApplicationState = OldDataImporter.Fml1XAndOlderDataImporter.IApplicationState;
using Fml1XApplicationLanguage = OldDataImporter.Fml1XAndOlderDataImporter.ApplicationLanguage;

namespace AfmDatabaseLayer
{
    /// <summary>
    /// Represents database layer for all operations related to database:
    /// 1. Initialize database 
    /// 2. Fetching records of database 
    /// 3. Inserting/Updating records of database 
    /// </summary>
    /// 
    public sealed partial class DatabaseLayer : IDatabaseLayer
    {
        /// <summary>
        /// Converts profiles to and from the bytes stored in the profile column. It is created once
        /// in the constructor and shared by every profile read and write.
        /// </summary>
        private readonly IBinarySerializer<ITransferProfile> ProfileSerializer;
        /// <summary>
        /// Plays the same role as ProfileSerializer, but for the single application settings blob.
        /// </summary>
        private readonly IBinarySerializer<IApplicationSettings> AppSettingsSerializer;
        /// <summary>
        /// Every query runs through this connection. It is null until Init runs. During migration
        /// it briefly points at an older database, then is disposed and replaced with the current
        /// one.
        /// </summary>
        private IDatabaseApi DatabaseApi;

        /// <summary>
        /// Set by Init. Together with _productCurrentVersion it decides both the database file name
        /// and its folder, so any method that builds a path depends on Init having run.
        /// </summary>
        private string _productName;
        private int _productCurrentVersion;
        /// <summary>
        /// Passed to DbInitializer unchanged.
        /// </summary>
        private string _dbScriptFileName;
        /// <summary>
        /// Lazy&lt;T&gt; in its default mode builds the instance once, even when several threads
        /// ask for it at the same time.
        /// </summary>
        private static readonly Lazy<DatabaseLayer> LazyObj = new Lazy<DatabaseLayer>(() => new DatabaseLayer());
        /// <summary>
        /// This field is static but is assigned by the instance constructor, so the static Fml 1.x
        /// fallback readers only work after Instance has been created.
        /// </summary>
        private static Fml1XImporter _fml1XAndOlderDataMigrationLayer;
        /// <summary>
        /// Holds migrated profiles and settings between the migration step of Init and
        /// UpdateDatabase. Both stay null when nothing was migrated.
        /// </summary>
        private IEnumerable<ITransferProfile> _transferProfiles;
        private IApplicationSettings _applicationSettings;

        /// <summary>
        /// Gets the singleton instance of database layer.
        /// </summary>
        public static IDatabaseLayer Instance
        {
            // The first access runs the private constructor, so the serializers exist before any
            // call. Init must still be called before any database method is used.
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1065:DoNotRaiseExceptionsInUnexpectedLocations")]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return LazyObj.Value; }
        }

        #region Initialization

        /// <summary>
        /// Private constructor for singleton class.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline")]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private DatabaseLayer()
        {
            // The serializers and the Fml 1.x importer are built once here and shared by every
            // read and write of the single instance.
            ProfileSerializer = GetTransferProfileSerializer();
            AppSettingsSerializer = GetApplicationSettingsSerializer();
            _fml1XAndOlderDataMigrationLayer = new Fml1XImporter();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static IBinarySerializer<ITransferProfile> GetTransferProfileSerializer()
        {
            return SerializerFactory<ITransferProfile>.Instance.CreateBinarySerializer();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static IBinarySerializer<IApplicationSettings> GetApplicationSettingsSerializer()
        {
            return SerializerFactory<IApplicationSettings>.Instance.CreateBinarySerializer();
        }

        /// <summary>
        /// Initializes database layer.
        /// </summary>
        /// <param name="productName">Product name used to find database file</param>
        /// <param name="productCurrentVersion">This indicates the current version of the product for which database is required to initialize.</param>
        /// <param name="dbScriptFileName">Database script file</param>
        [Obfuscation(Exclude = false, Feature = "-renaming")]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Init(string productName, int productCurrentVersion, string dbScriptFileName)
        {
            // These values are stored first because the path helpers called next read them.
            _productName = productName;
            _productCurrentVersion = productCurrentVersion;
            _dbScriptFileName = dbScriptFileName;

            // The order of the checks matters. If the current database exists, nothing is
            // migrated. Otherwise an older-version database is tried, and the Afm 5.x reader is
            // used only when that yields nothing and the product is the Afm one.
            if (!File.Exists(GetDatabaseFilePath()) && !MigrateDataOfPreviousVersionToNewVersion() && IsAfmProduct())
            {
                MigrateAfm5XAndOlderDataToLatestVersion();
            }

            // The connection is opened only now because the migration step disposes and nulls
            // DatabaseApi after using it on the older file.
            DatabaseApi = GetSqlDatabaseApiInstance();

            // The initializer gets the same folder, file name and open connection as the rest of
            // the layer, plus the script file passed to Init.
            var initializer = new DbInitializer(GetDbInitializerParams());
            initializer.Initialize();

            // Runs after initialization so migrated data goes into the prepared database. It does
            // nothing when either migrated value is null.
            UpdateDatabase();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool IsAfmProduct()
        {
            // string.Equals compares ordinally and is case-sensitive, so a name that differs only
            // in case is not treated as the Afm product.
            return _productName.Equals(Afm.LongName);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private string GetDatabaseFilePath()
        {
            // For product name P and version 7, the result is the local application data folder,
            // then P\7.0, then the name from GetDbName.
            return Path.Combine(GetApplicationFolderPath(), GetDbName());
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Globalization", "CA1303:DoNotPassLiteralsAsLocalizedParameters", MessageId = "System.String.Format(System.String,System.Object,System.Object)")]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private string GetApplicationFolderPath()
        {
            var pathAfterLocalAppData = GetPathAfterLocalAppData();
            var localAppData = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            return Path.Combine(localAppData, pathAfterLocalAppData);
        }

        /// <summary>
        /// Gets the application folder path after local app data.
        /// </summary>
        /// <returns></returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Globalization", "CA1303:DoNotPassLiteralsAsLocalizedParameters", MessageId = "System.String.Format(System.String,System.Object,System.Object)")]
        [Obfuscation(Exclude = false, Feature = "-renaming")]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string GetPathAfterLocalAppData()
        {
            // The version is an integer, so ".0" is appended. For product name P and version 7,
            // this returns "P\7.0".
            var majorVersion = _productCurrentVersion + ".0";
            return string.Format(@"{0}\{1}", _productName, majorVersion);
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Globalization", "CA1303:DoNotPassLiteralsAsLocalizedParameters", MessageId = "System.String.Format(System.String,System.Object)")]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private string GetDbName()
        {
            // Every occurrence of DbNamePostfix is removed before ".db" is appended. A name
            // without the postfix is used whole.
            var dbName = _productName.Replace(DbNamePostfix, string.Empty);
            return string.Format("{0}.db", dbName);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool MigrateDataOfPreviousVersionToNewVersion()
        {
            // Assigns the field, not a local, because GetApplicationSettings and GetAllProfiles
            // read through DatabaseApi.
            DatabaseApi = GetDatabaseApiOfPreviousVersionOfDatabase();

            // Null means no older database file was found for any version.
            if (DatabaseApi == null)
            {
                return false;
            }

            // Returns true even when the settings table has no rows. In that case
            // _applicationSettings is null and UpdateDatabase writes nothing.
            try
            {
                _applicationSettings = GetApplicationSettings();
                // If this throws, _applicationSettings may already be set while _transferProfiles
                // stays null. The exception is swallowed and Init may go on to the Afm 5.x path.
                _transferProfiles = GetAllProfiles();
                return true;
            }
            catch (Exception)
            {
            }
            finally
            {
                // Runs after success and failure alike. It closes the older file and clears the
                // field so Init can open the current database afterwards.
                DatabaseApi.Dispose();
                DatabaseApi = null;
            }
            // Reached only when one of the reads threw.
            return false;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private SqlDbApi GetDatabaseApiOfPreviousVersionOfDatabase()
        {
            var databaseFilePath = GetPreviousDatabaseFilePath();
            // An empty path means no version from the current one down to 1 had a database file.
            if (string.IsNullOrEmpty(databaseFilePath))
            {
                return null;
            }

            // Built the same way as the current-version connection, from the file path alone.
            var connectionSettings = new ConnectionSettings(string.Empty, string.Empty, databaseFilePath);
            return new SqlDbApi(connectionSettings);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private string GetPreviousDatabaseFilePath()
        {
            // Searches from the current version down to 1 and returns the first file that exists,
            // so the newest database wins. For version 7 it checks 7.0, then 6.0, and so on. The
            // current version's own file is included in the check, but Init only reaches this
            // method when that file is absent. A version of 0 or less skips the loop.
            for (var i = _productCurrentVersion; i > 0; i--)
            {
                var previousDatabaseFilePath = GetPreviousDatabaseFilePath(i);
                if (File.Exists(previousDatabaseFilePath))
                {
                    return previousDatabaseFilePath;
                }
            }

            return string.Empty;
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1"), System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Globalization", "CA1303:DoNotPassLiteralsAsLocalizedParameters", MessageId = "System.String.Format(System.String,System.Object,System.Object)")]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private string GetPreviousDatabaseFilePath(int majorVersion)
        {
            // Builds the same path as GetDatabaseFilePath, but for the given version, joining the
            // parts with backslashes instead of Path.Combine.
            var localAppData = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            var productName = _productName.Replace(DbNamePostfix, string.Empty);
            var dbName = string.Format("{0}.db", productName);
            return localAppData + @"\" + GetPreviousApplicationFolderPath(majorVersion) + @"\" + dbName;
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Globalization", "CA1308:NormalizeStringsToUppercase"), System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Globalization", "CA1303:DoNotPassLiteralsAsLocalizedParameters", MessageId = "System.String.Format(System.String,System.Object,System.Object)")]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private string GetPreviousApplicationFolderPath(int majorVersion)
        {
            // For product name P, version 6 becomes "P\6.0", the same format
            // GetPathAfterLocalAppData uses.
            var majorVersionStr = majorVersion + ".0";
            return string.Format("{0}\\{1}", _productName, majorVersionStr);
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Globalization", "CA1305:SpecifyIFormatProvider", MessageId = "2"), System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private SqlDbApi GetSqlDatabaseApiInstance()
        {
            // The file may not exist yet at this point, because Init runs DbInitializer only after
            // this call.
            var databaseFilePath = GetDatabaseFilePath();
            var connectionSettings = new ConnectionSettings(string.Empty, string.Empty, databaseFilePath);
            return new SqlDbApi(connectionSettings);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private DbInitializerParams GetDbInitializerParams()
        {
            // A new FileSystemServices object is created on each call, while DatabaseApi must
            // already point at the current database.
            return new DbInitializerParams
                                          {
                                              PathAfterLocalAppData = GetPathAfterLocalAppData(),
                                              DbFileName = GetDbName(),
                                              DbScriptFileName = _dbScriptFileName,
                                              DatabaseApi = DatabaseApi,
                                              FileSystemServices = new FileSystemServices()
                                          };
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void MigrateAfm5XAndOlderDataToLatestVersion()
        {
            // Declared outside the try block so the finally block can dispose it even when a read
            // fails.
            Afm5XDatabaseReader reader = null;
            try
            {
                // Any failure in the constructor or in the reads is swallowed. Values assigned
                // before the failure stay in the fields, and UpdateDatabase writes only when both
                // are non-null.
                reader = new Afm5XDatabaseReader();
                _transferProfiles = reader.ReadProfiles();
                // Settings are read after profiles. If the settings read fails, _transferProfiles
                // is set and _applicationSettings keeps its earlier value.
                _applicationSettings = GetApplicationSettings(reader);
            }
            catch (Exception)
            {
            }
            finally
            {
                // The reader is null here when its constructor threw.
                if (reader != null)
                {
                    reader.Dispose();
                }
            }
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static ApplicationSettings GetApplicationSettings(Afm5XDatabaseReader afm5XDatabaseReader)
        {
            // Copies the general options and the window state one by one. Members not listed keep
            // the defaults of a new ApplicationSettings.
            var generalAppSettings = afm5XDatabaseReader.ReadGeneralAppSettings();
            var appSettings = new ApplicationSettings
                                        {
                                            ShowPassword = generalAppSettings.ShowPassword,
                                            LaunchOnWindowsStart = generalAppSettings.LaunchOnWindowsStart,
                                            OnLaunchMinimizeAppInSysTray = generalAppSettings.OnLaunchMinimizeAppInSysTray,
                                            OnCloseMinimizeAppInSysTray = generalAppSettings.OnCloseMinimizeAppInSysTray,
                                            ParentFolderOfTempWorkingFolder = generalAppSettings.ParentFolderOfTempWorkingFolder,
                                            ApplicationState = new ApplicationState { MainWindowState = afm5XDatabaseReader.ReadWindowState() }
                                        };
            // Connection and transfer-mode settings come from separate reads on the same open
            // reader.
            appSettings.GeneralConnectionSettings = GetGeneralConnectionSettings(afm5XDatabaseReader);
            appSettings.TransferModeSettings = GetTransferModeSettings(afm5XDatabaseReader);
            return appSettings;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static GeneralConnectionSettings GetGeneralConnectionSettings(Afm5XDatabaseReader afm5XDatabaseReader)
        {
            // Maps each field directly. The old KeepAliveCommand becomes Command.
            var afm5XGeneralConnectionSettings = afm5XDatabaseReader.ReadGeneralConnectionSettings();
            return new GeneralConnectionSettings
                                 {
                                     NoOfTransferChannels = afm5XGeneralConnectionSettings.NoOfTransferChannels,
                                     Command = afm5XGeneralConnectionSettings.KeepAliveCommand,
                                     IsKeepAliveEnabled = afm5XGeneralConnectionSettings.IsKeepAliveEnabled,
                                     KeepAliveInterval = afm5XGeneralConnectionSettings.KeepAliveInterval,
                                     RetryCount = afm5XGeneralConnectionSettings.RetryCount,
                                     RetryDelay = afm5XGeneralConnectionSettings.RetryDelay,
                                     ServerResponseTimeout = afm5XGeneralConnectionSettings.ServerResponseTimeout
                                 };
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static FtpTransferCore.ClientSettings.TransferModeSettings GetTransferModeSettings(Afm5XDatabaseReader afm5XDatabaseReader)
        {
            var oldTransferModeSettings = afm5XDatabaseReader.GetTransferModeSettings();
            var transferModeSettings = new FtpTransferCore.ClientSettings.TransferModeSettings
                                                     {
                                                         TransferMode = oldTransferModeSettings.TransferMode
                                                     };
            // The ASCII extension list is copied only in Normal mode. Any other mode leaves the
            // list at the new object's default.
            if (transferModeSettings.TransferMode == FtpTransferCore.ClientSettings.TransferModes.Normal)
            {
                transferModeSettings.FileExtensionsToTransferInAscii = oldTransferModeSettings.FileExtensionsToTransferInAscii;
            }

            return transferModeSettings;
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        [Obfuscation(Exclude = false, Feature = "-renaming")]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void UpdateDatabase()
        {
            // Both migrated values are required. If either is missing, nothing is written, not
            // even the settings alone.
            if (_applicationSettings == null || _transferProfiles == null)
            {
                return;
            }

            // Settings are written first, then each profile is inserted. An exception from any
            // insert stops the remaining inserts and propagates out of Init.
            UpdateAppSettings(_applicationSettings);
            foreach (var transferProfile in _transferProfiles)
            {
                AddProfile(transferProfile);
            }
        }

        /// <summary>
        /// Deletes the database file.
        /// </summary>
        [Obfuscation(Exclude = false, Feature = "-renaming")]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void DeleteDatabaseFile()
        {
            // Uses the current product name and version, so Init must have run. A missing file is
            // simply skipped.
            var dbFilePath = GetDatabaseFilePath();
            if (File.Exists(dbFilePath))
            {
                File.Delete(dbFilePath);
            }
        }

        #endregion

        #region Profile Methods

        /// <summary>
        /// Adds Profile to the database.
        /// </summary>
        /// <param name="profile">Profile to be Added</param>
        [Obfuscation(Exclude = false, Feature = "-renaming")]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void AddProfile(ITransferProfile profile)
        {
            // A new command is built on each call, and it inserts a row keyed by the profile's
            // GUID.
            DatabaseApi.ExecuteNonQuery(GetInsertProfileCommand(profile));
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private DbCommand GetInsertProfileCommand(ITransferProfile profile)
        {
            // The table name is concatenated first, then {0} and {1} become the GUID and profile
            // columns. The result is INSERT INTO table(guidColumn, profileColumn) VALUES
            // (@guidColumn, @profileColumn).
            var query = string.Format("INSERT INTO " + TransferProfileTable.TableName + "({0}, {1}) VALUES (@{0}, @{1})",
                                              TransferProfileTable.ProfileGuidColumn,
                                              TransferProfileTable.ProfileColumn);
            var command = GetDbCommand();
            command.CommandText = query;
            // The GUID goes in as a text parameter. The next line serializes the whole profile
            // into a binary parameter.
            command.Parameters.Add(CreateParameter(profile.ProfileGuid));
            command.Parameters.Add(CreateParameter(profile));
            return command;
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static DbParameter CreateParameter(string profileGuid)
        {
            // The overload is picked by argument type: a string produces the GUID parameter, typed
            // as String.
            return CreateParameter(TransferProfileTable.ProfileGuidColumn, DbType.String, profileGuid);
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        [Obfuscation(Exclude = false, Feature = "-renaming")]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private DbParameter CreateParameter(ITransferProfile transferProfile)
        {
            // Serializes the profile with ProfileSerializer. The resulting bytes are what
            // GetProfileInternal later deserializes.
            return CreateParameter(TransferProfileTable.ProfileColumn, DbType.Binary, ProfileSerializer.Serialize(transferProfile));
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "2")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1")]
        [Obfuscation(Exclude = false, Feature = "-renaming")]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static DbParameter CreateParameter(string name, DbType dbType, object value)
        {
            // Creates a SQLite parameter named after the column and sets its value after
            // construction.
            return new SQLiteParameter(name, dbType) { Value = value };
        }

        [Obfuscation(Exclude = false, Feature = "-renaming")]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static DbCommand GetDbCommand()
        {
            // The command is created without a connection and is handed to DatabaseApi to run.
            return new SQLiteCommand();
        }

        /// <summary>
        /// Updates the profile to the database.
        /// </summary>
        /// <param name="transferProfile">Profile to be updated</param>
        [Obfuscation(Exclude = false, Feature = "-renaming")]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void UpdateProfile(ITransferProfile transferProfile)
        {
            // The command is disposed once it has run.
            using (var command = GetUpdateProfileCommand(transferProfile))
            {
                DatabaseApi.ExecuteNonQuery(command);
            }
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Globalization", "CA1303:DoNotPassLiteralsAsLocalizedParameters", MessageId = "System.String.Format(System.String,System.Object[])")]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private DbCommand GetUpdateProfileCommand(ITransferProfile transferProfile)
        {
            // Produces UPDATE table SET profileColumn=@profileColumn WHERE guidColumn=@guidColumn.
            // If no row has that GUID, no row changes and nothing is inserted.
            var query = string.Format(@"UPDATE " + TransferProfileTable.TableName + @" SET {0}=@{0} WHERE {1}=@{1}",
                                              TransferProfileTable.ProfileColumn,
                                              TransferProfileTable.ProfileGuidColumn);
            var command = GetDbCommand();
            command.CommandText = query;
            command.Parameters.Add(CreateParameter(transferProfile.ProfileGuid));
            command.Parameters.Add(CreateParameter(transferProfile));
            return command;
        }

        /// <summary>
        /// Deletes the profile from the Database
        /// </summary>
        /// <param name="profileGuid">Guid of the profile to be deleted</param>
        [Obfuscation(Exclude = false, Feature = "-renaming")]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void DeleteProfile(string profileGuid)
        {
            // Deleting a GUID that is not stored affects no rows.
            DatabaseApi.ExecuteNonQuery(GetDeleteProfileCommand(profileGuid));
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Globalization", "CA1303:DoNotPassLiteralsAsLocalizedParameters", MessageId = "System.String.Format(System.String,System.Object)")]
        [Obfuscation(Exclude = false, Feature = "-renaming")]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static DbCommand GetDeleteProfileCommand(string profileGuid)
        {
            // Only the GUID column appears in the query, so both the placeholder and the single
            // parameter refer to it.
            var query = string.Format("DELETE FROM " + TransferProfileTable.TableName + " WHERE {0}=@{0}",
                                              TransferProfileTable.ProfileGuidColumn);
            var command = GetDbCommand();
            command.CommandText = query;
            command.Parameters.Add(CreateParameter(profileGuid));
            return command;
        }

        /// <summary>
        /// Gets all the profiles from the database.
        /// </summary>
        /// <returns>List of profiles</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1065:DoNotRaiseExceptionsInUnexpectedLocations")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        [Obfuscation(Exclude = false, Feature = "-renaming")]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public IEnumerable<ITransferProfile> GetAllProfiles()
        {
            // Runs the shared select-all query. A null data set becomes an empty list instead of
            // null.
            var dataSet = DatabaseApi.FillDataSet(GetSelectAllTransferProfileQuery());
            if (dataSet != null)
            {
                return GetAllProfiles(dataSet);
            }

            return new List<ITransferProfile>();
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static DbCommand GetSelectAllTransferProfileQuery()
        {
            var command = GetDbCommand();
            // The query text comes from TransferProfileQueries rather than being built here.
            command.CommandText = TransferProfileQueries.GetAllTransferProfilesQuery;
            return command;
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private IEnumerable<ITransferProfile> GetAllProfiles(DataSet dataSet)
        {
            var profiles = new List<ITransferProfile>();
            // Only the first table of the result is read, with one profile per row, in the order
            // the query returns them.
            foreach (var dataRow in dataSet.Tables[0].Rows.Cast<DataRow>())
            {
                // Each row's profile column holds serialized bytes. A row whose bytes fail both
                // deserializers throws, and the whole list is lost.
                profiles.Add(GetProfile(dataRow[TransferProfileTable.ProfileColumn]));
            }
            return profiles;
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic"), System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1065:DoNotRaiseExceptionsInUnexpectedLocations")]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private ITransferProfile GetProfile(object data)
        {
            // Delegates to GetProfileInternal, which holds the format fallback and the
            // normalization.
            return GetProfileInternal(data);
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        [Obfuscation(Exclude = false, Feature = "-renaming")]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private ITransferProfile GetProfileInternal(object data)
        {
            ITransferProfile profile;
            try
            {
                // The column value is cast to a byte array and deserialized in the current format,
                // with the same binder type used for application settings.
                profile = ProfileSerializer.Deserialize((byte[])data, new ApplicationSettingsBinder());
            }
            catch (Exception)
            {
                // Any exception from the current format sends the same bytes to the Fml 1.x
                // importer. If that also fails, the exception leaves this method.
                profile = _fml1XAndOlderDataMigrationLayer.GetProfile((byte[])data);
            }

            // Only automated profiles are normalized. Other profile kinds are returned exactly as
            // deserialized.
            var automatedProfile = profile as IAutomatedTransferProfile;
            if (automatedProfile != null)
            {
                LoadTransferReportSettings(automatedProfile);
                CleanUpFileNameFilterSettings(automatedProfile);
            }

            return profile;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void LoadTransferReportSettings(IAutomatedTransferProfile automatedProfile)
        {
            // The report settings importer runs first. Then members that may be null in older data
            // are filled with empty defaults, so callers can use them without null checks.
            TransferReportSettingsImporter.LoadSettings(automatedProfile);

            if (automatedProfile.LeftDeleteOptionSettings == null)
            {
                automatedProfile.LeftDeleteOptionSettings = new DeleteOptionSettings();
            }

            if (automatedProfile.RightDeleteOptionSettings == null)
            {
                automatedProfile.RightDeleteOptionSettings = new DeleteOptionSettings();
            }

            if (automatedProfile.RenameFileSettings == null)
            {
                automatedProfile.RenameFileSettings = new List<IRenameFileSettings>();
            }

            // A null action list is rebuilt from the older shutdown flag, not left null.
            if (automatedProfile.ActionsToPerform == null)
            {
                SetActionsToPerformForOlderProducts(automatedProfile);
            }

            // Schedule fields are converted only when the profile reports that it has schedules.
            if (automatedProfile.HasSchedules)
            {
                ConvertStringToEnumOfLastRunStatus(automatedProfile.Schedules);
                ConvertStringToEnumOfScheduleType(automatedProfile.Schedules);
            }

            SetLastRunStatusForOlderVersions(automatedProfile);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void SetActionsToPerformForOlderProducts(IAutomatedTransferProfile profile)
        {
            // Starts with an empty list so the profile has one even when no action is added.
            profile.ActionsToPerform = new List<IActionToPerform>();

            // The shutdown flag becomes a single ComputerShutDown action in the TransferCompleted
            // phase.
            if (profile.IsToTurnOffComputerAfterComplete)
            {
                var actionToPerform = new ActionToPerform(TransferProfiles.BeforeAfterTransferActions.Action.ComputerShutDown, Phase.TransferCompleted);
                profile.AddActionToPerform(actionToPerform);
            }
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void ConvertStringToEnumOfLastRunStatus(IEnumerable<ITransferSchedule> transferSchedules)
        {
            foreach (var schedule in transferSchedules)
            {
                // Default marks a schedule whose enum was never set, so the stored string is
                // converted. An enum that is already set is left alone.
                if (schedule.LastRunStatusEnum == LastRunStatus.Default)
                {
                    schedule.LastRunStatusEnum = LastRunStatusConverter.ConvertStringToEnum(schedule.LastRunStatus);
                }
            }
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void ConvertStringToEnumOfScheduleType(IEnumerable<ITransferSchedule> transferSchedules)
        {
            foreach (var schedule in transferSchedules)
            {
                // Follows the same rule as the run status: only a Default type is filled in, here
                // from ScheduleTriggerType.
                if (schedule.ScheduleType == ScheduleType.Default)
                {
                    schedule.ScheduleType = ScheduleTypeConverter.ConvertStringToEnum(schedule.ScheduleTriggerType);
                }
            }
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void SetLastRunStatusForOlderVersions(IAutomatedTransferProfile profile)
        {
            // The status is derived from the RunStatus string only when it is still Default.
            if (profile.LastRunStatus == AutomatedTransferLastRunStatus.Default)
            {
                profile.LastRunStatus = GetTransferProfileStatus(profile.RunStatus);
            }
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static AutomatedTransferLastRunStatus GetTransferProfileStatus(string transferProfileStatus)
        {
            // A null string yields NeverRun. The complete and failed constants map to Successful
            // and Failed. Any other string, including an empty one, gives Undefined.
            switch (transferProfileStatus)
            {
                case null:
                    return AutomatedTransferLastRunStatus.NeverRun;
                case Constants.ScheduleCompleteStatus:
                    return AutomatedTransferLastRunStatus.Successful;
                case Constants.ScheduleFailedStatus:
                    return AutomatedTransferLastRunStatus.Failed;
                default:
                    return AutomatedTransferLastRunStatus.Undefined;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void CleanUpFileNameFilterSettings(IAutomatedTransferProfile automatedProfile)
        {
            // Match text that is null or only whitespace, such as two spaces, disables the file
            // name filter. Non-blank text leaves the enabled flag as it was.
            var matchText = automatedProfile.FilterCollection.FileNameFilterSettings.MatchText;
            if (string.IsNullOrWhiteSpace(matchText))
            {
                automatedProfile.FilterCollection.FileNameFilterSettings.IsEnabled = false;
            }
        }
        #endregion

        #region Application Settings

        /// <summary>
        /// Updates the application settings in the Database.
        /// </summary>
        /// <param name="appSettings">Application Settings to be updated</param>
        [Obfuscation(Exclude = false, Feature = "-renaming")]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void UpdateAppSettings(IApplicationSettings appSettings)
        {
            // The whole settings object is written as one serialized blob.
            DatabaseApi.ExecuteNonQuery(GetUpdateApplicationSettingsCommand(appSettings));
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Globalization", "CA1303:DoNotPassLiteralsAsLocalizedParameters", MessageId = "System.String.Format(System.String,System.Object,System.Object)")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        [Obfuscation(Exclude = false, Feature = "-renaming")]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private DbCommand GetUpdateApplicationSettingsCommand(IApplicationSettings appSettings)
        {
            // {0} receives the literal 1 and {1} the settings column, giving UPDATE table SET
            // settingsColumn=@settingsColumn WHERE idColumn=1. Only the row with id 1 is touched,
            // and if that row is missing, nothing is written.
            var query = string.Format("UPDATE " + ApplicationSettingsTable.TableName + " SET {1}=@{1} WHERE " + ApplicationSettingsTable.AppSettingsIdColumn + "={0}"
                , 1
                , ApplicationSettingsTable.SettingsColumn);

            var command = GetDbCommand();
            command.CommandText = query;
            command.Parameters.Add(CreateSettingsParameter(appSettings));
            return command;
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1")]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private DbParameter CreateSettingsParameter(IApplicationSettings appSettings)
        {
            // Serialized with AppSettingsSerializer, the counterpart of the deserialization in
            // GetApplicationSettingsInternal.
            return CreateParameter(ApplicationSettingsTable.SettingsColumn, DbType.Binary, AppSettingsSerializer.Serialize(appSettings));
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes"), System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1065:DoNotRaiseExceptionsInUnexpectedLocations")]
        [Obfuscation(Exclude = false, Feature = "-renaming")]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public IApplicationSettings GetApplicationSettings()
        {
            // Called by users of the layer and also during migration, when DatabaseApi points at
            // the older database.
            var dataSet = DatabaseApi.FillDataSet(GetSelectAppSettingsQuery());

            return GetApplicationSettings(dataSet);
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static DbCommand GetSelectAppSettingsQuery()
        {
            var command = GetDbCommand();
            command.CommandText = ApplicationSettingsQueries.GetApplicationSettings;
            return command;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private IApplicationSettings GetApplicationSettings(DataSet dataSet)
        {
            // With no rows, the result is null rather than default settings, and migration then
            // skips writing.
            if (!DataSetContainsRecords(dataSet))
            {
                return null;
            }

            // Only the first row's settings column is read, even if more rows exist.
            var settings = dataSet.Tables[0].Rows[0][ApplicationSettingsTable.SettingsColumn];
            return GetApplicationSettingsInternal(settings);
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Globalization", "CA1304:SpecifyCultureInfo", MessageId = "System.String.Split(System.Char[])"), System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static bool DataSetContainsRecords(System.Data.DataSet dataSet)
        {
            // Only the first table's row count is checked.
            return dataSet.Tables[0].Rows.Count > 0;
        }

        [Obfuscation(Exclude = false, Feature = "-renaming")]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private IApplicationSettings GetApplicationSettingsInternal(object data)
        {
            try
            {
                // Tries the current serialized format first, using the same binder as for
                // profiles.
                return AppSettingsSerializer.Deserialize((byte[])data, new ApplicationSettingsBinder());
            }
            catch (Exception)
            {
                // Any failure falls back to the Fml 1.x format, and errors from that fallback are
                // not caught here.
                return ReadFml1XAppSettings(data);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static IApplicationSettings ReadFml1XAppSettings(object data)
        {
            // Depends on the static importer that the constructor assigns.
            Fml1XApplicationSettings fml1XAppSettings = _fml1XAndOlderDataMigrationLayer.GetAppSettings((byte[])data);

            // Only these members are carried over, and the others keep the defaults of a new
            // ApplicationSettings. TemproryWorkingFolderPath becomes
            // ParentFolderOfTempWorkingFolder.
            return new ApplicationSettings
                                    {
                                        ApplicationState = ReadFml1XApplicationState(fml1XAppSettings.ApplicationState),
                                        ApplicationTheme = fml1XAppSettings.ApplicationTheme,
                                        BackupFolderLocation = fml1XAppSettings.BackupFolderLocation,
                                        Language = ReadFml1XLanguage(fml1XAppSettings.Language),
                                        LaunchOnWindowsStart = fml1XAppSettings.LaunchOnWindowsStart,
                                        ParentFolderOfTempWorkingFolder = fml1XAppSettings.TemproryWorkingFolderPath,
                                        ShowPassword = fml1XAppSettings.ShowPassword,
                                        ResetMessages = fml1XAppSettings.ResetMessages,
                                        SelectedProfileGuid = fml1XAppSettings.SelectedProfileGuid
                                    };
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static ApplicationState ReadFml1XApplicationState(Fml1XApplicationState fml1XAppState)
        {
            // Copies the main window's location, size and state.
            return new ApplicationState
                                        {
                                            MainWindowLocation = fml1XAppState.MainWindowLocation,
                                            MainWindowSize = fml1XAppState.MainWindowSize,
                                            MainWindowState = fml1XAppState.MainWindowState
                                        };
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static ApplicationLanguage ReadFml1XLanguage(Fml1XApplicationLanguage fml1XApplicationLanguage)
        {
            // Five languages map by name. Every other value, English included, becomes English.
            switch (fml1XApplicationLanguage)
            {
                case Fml1XApplicationLanguage.Deutsch:
                    return ApplicationLanguage.Deutsch;
                case Fml1XApplicationLanguage.Francais:
                    return ApplicationLanguage.Francais;
                case Fml1XApplicationLanguage.Espanol:
                    return ApplicationLanguage.Espanol;
                case Fml1XApplicationLanguage.Portugues:
                    return ApplicationLanguage.Portugues;
                case Fml1XApplicationLanguage.Italiano:
                    return ApplicationLanguage.Italiano;
                default:
                    return ApplicationLanguage.English;
            }
        }
        #endregion
    }
}
