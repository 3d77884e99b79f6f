/*
 * Persistence contract that adds, updates, deletes and lists transfer profiles, with deletion
 * keyed by a GUID string, and that saves and loads the application settings.
 */
using System.Collections.Generic;
using TransferProfiles;

namespace AfmDatabaseLayer
{
    public interface IDatabaseLayer
    {
        void Init(string productName, int productCurrentVersion, string dbScriptFileName);
        void DeleteDatabaseFile();
        void AddProfile(ITransferProfile profile);
        void UpdateProfile(ITransferProfile transferProfile);
        void DeleteProfile(string profileGuid);
        IEnumerable<ITransferProfile> GetAllProfiles();
        void UpdateAppSettings(IApplicationSettings appSettings);
        IApplicationSettings GetApplicationSettings();
        string GetPathAfterLocalAppData();
    }
}
