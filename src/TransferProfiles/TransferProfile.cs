using System;

namespace TransferProfiles
{
    /// <summary>
    /// What every transfer profile holds.
    /// </summary>
    [Serializable]
    public abstract class TransferProfile : ITransferProfile
    {
        protected TransferProfile()
        {
            ProfileGuid = Guid.NewGuid().ToString();
            LeftFileManagerSettings = new FileManagerSettings();
            RightFileManagerSettings = new FileManagerSettings();
        }

        public string ProfileGuid { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// The left side, usually a local folder.
        /// </summary>
        public FileManagerSettings LeftFileManagerSettings { get; set; }

        /// <summary>
        /// The right side, usually a folder on an FTP server.
        /// </summary>
        public FileManagerSettings RightFileManagerSettings { get; set; }
    }
}
