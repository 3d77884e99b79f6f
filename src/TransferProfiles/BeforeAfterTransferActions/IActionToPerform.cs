namespace TransferProfiles.BeforeAfterTransferActions
{
    /// <summary>
    /// An action that a profile performs at a phase of its transfer.
    /// </summary>
    public interface IActionToPerform
    {
        Action Action { get; }
        Phase Phase { get; }
    }
}
