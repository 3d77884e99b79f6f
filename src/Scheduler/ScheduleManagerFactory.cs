/*
 * Gives one lazily created factory instance; each GetScheduleManager call returns a new
 * ScheduleManager rather than a shared one.
 */
using System;

namespace Scheduler
{
    /// <summary>
    /// Hands out the schedule manager.
    /// </summary>
    public sealed class ScheduleManagerFactory
    {
        /// <summary>
        /// Lazy&lt;T&gt; creates thread-safely by default, so concurrent first reads of Instance
        /// get the same factory.
        /// </summary>
        private static readonly Lazy<ScheduleManagerFactory> LazyObj = new Lazy<ScheduleManagerFactory>(() => new ScheduleManagerFactory());

        private ScheduleManagerFactory()
        {
        }

        public static ScheduleManagerFactory Instance
        {
            get { return LazyObj.Value; }
        }

        public IScheduleManager GetScheduleManager()
        {
            return new ScheduleManager();
        }
    }
}
