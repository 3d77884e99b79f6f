using System;

namespace TransferProfiles
{
    /// <summary>
    /// A profile whose transfers are started by hand.
    /// </summary>
    [Serializable]
    public class QuickConnectProfile : TransferProfile
    {
    }
}
