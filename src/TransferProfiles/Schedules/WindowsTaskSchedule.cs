/*
 * Stores one schedule for the Windows Task Scheduler: its triggers, the account the task runs as,
 * and the product names recorded with it. Each new instance gets its own GUID, and ProfileGuid
 * stays unset until AutomatedTransferProfile.AddSchedule fills it.
 */
using System;
using System.Collections.Generic;
using DSUtilities.Products;
using Scheduler;

namespace TransferProfiles.Schedules
{
    /// <summary>
    /// A schedule run by the Windows Task Scheduler.
    /// </summary>
    [Serializable]
    public class WindowsTaskSchedule : ITransferSchedule
    {
        public WindowsTaskSchedule()
        {
            // System.Guid is written in full because, inside this class, the Guid property hides
            // the type name.
            Guid = System.Guid.NewGuid().ToString();
            Name = "Schedule";
            Triggers = new List<Trigger>();
            // Starts as an empty string, not null, while Password starts null.
            UserName = string.Empty;
            ProductShortName = Afm.ShortName;
            ProductLongName = Afm.LongName;
        }

        public string Guid { get; private set; }

        public string Name { get; set; }

        public string ProfileGuid { get; set; }

        public ScheduleType ScheduleType { get; set; }

        public string ScheduleTriggerType { get; set; }

        public string LastRunStatus { get; set; }

        public LastRunStatus LastRunStatusEnum { get; set; }

        public List<Trigger> Triggers { get; private set; }

        /// <summary>
        /// The Windows user the task runs as, domain\user.
        /// </summary>
        public string UserName { get; set; }

        public string Password { get; set; }

        public bool RunEvenIfNotLoggedOn { get; set; }

        public string ProductShortName { get; set; }

        public string ProductLongName { get; set; }
    }
}
