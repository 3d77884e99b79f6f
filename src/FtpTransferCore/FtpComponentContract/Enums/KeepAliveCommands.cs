namespace FtpTransferCore.FtpComponentContract.Enums
{
    /// <summary>
    /// The commands sent to keep a connection alive.
    /// </summary>
    public enum KeepAliveCommands
    {
        NOOP,
        PWD
    }
}
