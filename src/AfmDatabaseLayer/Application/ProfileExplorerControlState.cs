/*
 * Serializable snapshot of the profile explorer's layout: expansion, width, visibility of three
 * list views and their optional sorting flags. Equals compares all eight properties by value.
 * Clone produces an independent copy.
 */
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

        /// <summary>
        /// A null value here is distinct from false. Lifted == treats null as equal only to null.
        /// </summary>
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

        #region Public Instance Methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool Equals(object obj)
        {
            var other = obj as ProfileExplorerControlState;
            // Width uses exact double equality, so 200.0 and 200.0000001 make two states unequal.
            return other != null && other.IsExpanded == IsExpanded && other.Width == Width &&
                   other.IsQuickConnectLvwVisible == IsQuickConnectLvwVisible && other.IsAutoTransferLvwVisible == IsAutoTransferLvwVisible &&
                   other.IsScheduleLvwVisible == IsScheduleLvwVisible && other.IsQuickConnectLvwSortingEnabled == IsQuickConnectLvwSortingEnabled &&
                   other.IsAutomatedLvwSortingEnabled == IsAutomatedLvwSortingEnabled && other.IsScheduleLvwSortingEnabled == IsScheduleLvwSortingEnabled;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override int GetHashCode()
        {
            // Only two of the eight properties are hashed. This stays consistent with Equals,
            // since equal objects share these values, at the cost of more collisions.
            return IsExpanded.GetHashCode() ^ Width.GetHashCode();
        }

        #endregion

        #region Internal Instance Methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal ProfileExplorerControlState Clone()
        {
            // A shallow copy is fully independent here because every property is a value type:
            // bool, double or bool?.
            return (ProfileExplorerControlState)MemberwiseClone();
        }

        #endregion
    }
}
