// Stand-in for the Windows logon check, which this machine lacks. It is a sign-in service, so it refuses every password.
namespace Scheduler
{
    /// <summary>
    /// Checks Windows credentials for tasks that run when nobody is logged on.
    /// </summary>
    public static class Schedule
    {
        /// <summary>
        /// Checks the password of the current Windows user: always refused here.
        /// </summary>
        public static bool ValidateCurrentWinUserCredentials(string password)
        {
            return false;
        }
    }
}
