using System;

namespace TransferProfiles
{
    /// <summary>
    /// One side of a transfer profile: a local folder, or a folder on a server.
    /// </summary>
    [Serializable]
    public class FileManagerSettings
    {
        /// <summary>
        /// The server's host name; empty for the local file system.
        /// </summary>
        public string HostName { get; set; }

        /// <summary>
        /// The folder the side shows.
        /// </summary>
        public string CurrentFolder { get; set; }
    }
}
