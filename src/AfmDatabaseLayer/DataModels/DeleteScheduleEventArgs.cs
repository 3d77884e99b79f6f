/*
 * Event data carrying a schedule identifier, fixed at construction, and a public flag that any
 * listener can set and the raiser can read.
 */
using System;

namespace AfmDatabaseLayer
{
    public class DeleteScheduleEventArgs : EventArgs
    {
        public string ScheduleGuid { get; private set; }
        public bool IsScheduleDeletedFromDb { get; set; }

        public DeleteScheduleEventArgs(string guid)
        {
            ScheduleGuid = guid;
        }
    }
}
