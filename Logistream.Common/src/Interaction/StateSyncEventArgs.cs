using System;

namespace Logistream.Interaction
{
    /// <summary>A state change (JSON text) passed between the server side and the client side instances of a plug-in entity.</summary>
    public class StateSyncEventArgs : EventArgs
    {
        public StateSyncEventArgs(string stateString)
        {
            StateString = stateString;
        }

        public string StateString { get; }
    }
}
