namespace FtpTransferCore.TransferRequest
{
    /// <summary>
    /// What a transfer does with a file that already exists at the target.
    /// </summary>
    public enum FileConflictResolution
    {
        Overwrite,
        OverwriteIfNewer,
        Rename,
        ResumeAppend
    }
}
