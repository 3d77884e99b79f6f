namespace AfmDatabaseLayer
{
    using System;

    using TransferProfiles.Schedules;

    /// <summary>
    /// The add schedule event arguments.
    /// </summary>
    public class AddScheduleEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets the schedule.
        /// </summary>
        public ITransferSchedule Schedule { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="AddScheduleEventArgs"/> class.
        /// </summary>
        /// <param name="schedule">
        /// The schedule.
        /// </param>
        public AddScheduleEventArgs(ITransferSchedule schedule)
        {
            // The schedule is set only here, and the private setter keeps it fixed for every
            // handler that receives these arguments.
            Schedule = schedule;
        }
    }
}
