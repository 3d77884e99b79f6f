using System;
using System.Runtime.CompilerServices;

namespace AfmDatabaseLayer
{
    /// <summary>
    /// The saved state of the application's profile explorer control.
    /// </summary>
    [Serializable]
    public sealed class ProfileExplorerControlState
    {
        #region Public Instance Properties

        public bool IsExpanded { get; set; }
        public double Width { get; set; }
        public bool IsQuickConnectLvwVisible { get; set; }
        public bool IsAutoTransferLvwVisible { get; set; }
        public bool IsScheduleLvwVisible { get; set; }

        public bool? IsQuickConnectLvwSortingEnabled { get; set; }
        public bool? IsAutomatedLvwSortingEnabled { get; set; }
        public bool? IsScheduleLvwSortingEnabled { get; set; }

        #endregion

        #region Constructors

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ProfileExplorerControlState()
        {

        }

        #endregion
    }
}
