namespace TransferProfiles.RenameFile
{
    /// <summary>
    /// A rule that renames the files of an automated transfer.
    /// </summary>
    public interface IRenameFileSettings
    {
    }
}
