namespace FtpTransferCore.FtpComponentContract.Enums
{
    /// <summary>
    /// The number of connections used for a transfer.
    /// </summary>
    public enum NumberOfTransferChannels
    {
        Default,
        One,
        Two,
        Three,
        Four,
        Five
    }
}
