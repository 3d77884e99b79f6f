using System;

namespace TransferProfiles.DeleteOptions
{
    /// <summary>
    /// What a side of an automated profile deletes after a transfer.
    /// </summary>
    [Serializable]
    public class DeleteOptionSettings
    {
        public bool IsToDeleteTransferredFiles { get; set; }
    }
}
