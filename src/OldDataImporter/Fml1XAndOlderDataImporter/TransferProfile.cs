using System;

namespace OldDataImporter.Fml1XAndOlderDataImporter
{
    /// <summary>
    /// A transfer profile of FTP Manager Lite 1.x: a local folder and a folder on a server.
    /// </summary>
    [Serializable]
    public class TransferProfile
    {
        public string ProfileGuid { get; set; }
        public string Name { get; set; }
        public string LocalFolder { get; set; }
        public string Host { get; set; }
        public string RemoteFolder { get; set; }
    }
}
