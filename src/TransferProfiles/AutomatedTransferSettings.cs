using System;
using FtpTransferCore.TransferRequest;

namespace TransferProfiles
{
    /// <summary>
    /// How an automated profile transfers.
    /// </summary>
    [Serializable]
    public class AutomatedTransferSettings
    {
        public TransferRule TransferRule { get; set; }
    }
}
