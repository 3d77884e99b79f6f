using System;

namespace TransferProfiles.BeforeAfterTransferActions
{
    /// <summary>
    /// An action that a profile performs at a phase of its transfer.
    /// </summary>
    [Serializable]
    public class ActionToPerform : IActionToPerform
    {
        public ActionToPerform(Action action, Phase phase)
        {
            Action = action;
            Phase = phase;
        }

        public Action Action { get; private set; }

        public Phase Phase { get; private set; }
    }

    /// <summary>
    /// The actions a profile can perform.
    /// </summary>
    public enum Action
    {
        ComputerShutDown
    }

    /// <summary>
    /// The phases of a transfer.
    /// </summary>
    public enum Phase
    {
        TransferCompleted
    }
}
