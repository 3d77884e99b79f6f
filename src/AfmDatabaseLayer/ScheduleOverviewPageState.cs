namespace AfmDatabaseLayer
{
    using System;
    using System.ComponentModel;

    /// <summary>
    /// The schedule overview page state.
    /// </summary>
    [Serializable]
    public class ScheduleOverviewPageState
    {
        /// <summary>
        /// Gets or sets the previous sort column name.
        /// </summary>
        public string PreviousSortColumnName { get; private set; }

        /// <summary>
        /// Gets or sets the previous sort direction.
        /// </summary>
        public ListSortDirection PreviousSortDirection { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ScheduleOverviewPageState"/> class.
        /// </summary>
        /// <param name="columnName">
        /// The column name.
        /// </param>
        /// <param name="direction">
        /// The direction.
        /// </param>
        public ScheduleOverviewPageState(string columnName, ListSortDirection direction)
        {
            // Both values are fixed after construction because the setters are private.
            PreviousSortColumnName = columnName;
            PreviousSortDirection = direction;
        }

        /// <summary>
        /// The equals.
        /// </summary>
        /// <param name="obj">
        /// The other state.
        /// </param>
        /// <returns>
        /// The System.Boolean.
        /// </returns>
        public override bool Equals(object obj)
        {
            var other = obj as ScheduleOverviewPageState;
            // string.Equals accepts null on either side, so two states with no column name and the
            // same direction are equal.
            return other != null && string.Equals(other.PreviousSortColumnName, PreviousSortColumnName) && other.PreviousSortDirection == PreviousSortDirection;
        }

        /// <summary>
        /// The get hash code.
        /// </summary>
        /// <returns>
        /// The System.Int32.
        /// </returns>
        public override int GetHashCode()
        {
            // A null column name hashes as an empty string, so states that are equal under Equals
            // always get the same hash.
            return (PreviousSortColumnName ?? string.Empty).GetHashCode() ^ PreviousSortDirection.GetHashCode();
        }
    }
}
