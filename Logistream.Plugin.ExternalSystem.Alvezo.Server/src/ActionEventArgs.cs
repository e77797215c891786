using System;

namespace Logistream.Plugin.ExternalSystem.Alvezo.Server
{
    /// <summary>Carries one action string that was sent to the video-management servers.</summary>
    public class ActionEventArgs : EventArgs
    {
        public ActionEventArgs(string action)
        {
            Action = action;
        }

        public string Action { get; }
    }
}
