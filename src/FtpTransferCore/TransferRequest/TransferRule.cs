namespace FtpTransferCore.TransferRequest
{
    /// <summary>
    /// The rule that picks the files of an automated transfer.
    /// </summary>
    public enum TransferRule
    {
        TransferAll,

        /// <summary>
        /// Transfers only what is missing or changed at the target.
        /// </summary>
        Synchronize
    }
}
