using DSUtilities.Serializer;
using TransferProfiles;

namespace OldDataImporter.Fml1XAndOlderDataImporter
{
    /// <summary>
    /// Reads the profiles and settings that FTP Manager Lite 1.x and older stored in the database.
    /// </summary>
    public sealed class Fml1XImporter
    {
        private readonly IBinarySerializer<TransferProfile> profileSerializer = SerializerFactory<TransferProfile>.Instance.CreateBinarySerializer();
        private readonly IBinarySerializer<IApplicationSettings> settingsSerializer = SerializerFactory<IApplicationSettings>.Instance.CreateBinarySerializer();

        /// <summary>
        /// Makes a current profile of a stored 1.x profile.
        /// </summary>
        public ITransferProfile GetProfile(byte[] data)
        {
            var profile = profileSerializer.Deserialize(data, null);
            return new QuickConnectProfile
                       {
                           ProfileGuid = profile.ProfileGuid,
                           Name = profile.Name,
                           LeftFileManagerSettings = new FileManagerSettings { CurrentFolder = profile.LocalFolder },
                           RightFileManagerSettings = new FileManagerSettings { HostName = profile.Host, CurrentFolder = profile.RemoteFolder }
                       };
        }

        /// <summary>
        /// Reads stored 1.x application settings.
        /// </summary>
        public IApplicationSettings GetAppSettings(byte[] data)
        {
            return settingsSerializer.Deserialize(data, null);
        }
    }
}
