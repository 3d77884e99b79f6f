namespace TransferProfiles
{
    /// <summary>
    /// A transfer profile: the two sides that files are transferred between.
    /// </summary>
    public interface ITransferProfile
    {
        string ProfileGuid { get; }
        string Name { get; set; }
        FileManagerSettings LeftFileManagerSettings { get; }
        FileManagerSettings RightFileManagerSettings { get; }
    }
}
