namespace FtpTransferCore.ClientSettings
{
    /// <summary>
    /// The FTP transfer modes.
    /// </summary>
    public enum TransferModes
    {
        /// <summary>
        /// Binary, but ASCII for the listed file extensions.
        /// </summary>
        Normal,
        Binary,
        Ascii
    }
}
