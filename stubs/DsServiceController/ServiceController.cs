// Stand-in for the Windows service control manager, which this machine lacks. The Task Scheduler service counts as
// stopped while the jobs folder of the Task Scheduler stand-in (Scheduler.ScheduleManager.JobsFolder) is missing.
using System.IO;
using Scheduler;

namespace DsServiceController
{
    /// <summary>
    /// The Windows services the program asks about.
    /// </summary>
    public enum ServiceType
    {
        SchedulerService
    }

    /// <summary>
    /// Tells the state of Windows services.
    /// </summary>
    public class ServiceController
    {
        public bool IsStopped(ServiceType serviceType)
        {
            return !Directory.Exists(ScheduleManager.JobsFolder);
        }
    }
}
