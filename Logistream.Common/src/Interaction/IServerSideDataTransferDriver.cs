using System;

namespace Logistream.Interaction
{
    /// <summary>
    /// The host's channel from a server side plug-in entity to its client side instances:
    /// SendPluginChanges sends a state change to the clients, PluginChangedEvent raises the changes the clients send.
    /// </summary>
    public interface IServerSideDataTransferDriver
    {
        event EventHandler<StateSyncEventArgs> PluginChangedEvent;
        void SendPluginChanges(string stateString);
    }
}
