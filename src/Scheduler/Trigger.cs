using System;

namespace Scheduler
{
    /// <summary>
    /// What starts a scheduled task.
    /// </summary>
    [Serializable]
    public abstract class Trigger
    {
        public DateTime StartBoundary { get; set; }

        /// <summary>
        /// Repeats the task every so many minutes after it starts; 0 for no repetition.
        /// </summary>
        public int RepeatEveryNMinute { get; set; }

        /// <summary>
        /// How long the repetition goes on.
        /// </summary>
        public TimeSpan RepetitionDuration { get; set; }
    }

    /// <summary>
    /// Starts a task every so many days.
    /// </summary>
    [Serializable]
    public class Daily : Trigger
    {
        public Daily()
        {
            RecurEveryNDays = 1;
        }

        public int RecurEveryNDays { get; set; }
    }
}
