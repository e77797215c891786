using System;

namespace Logistream.Interaction
{
    /// <summary>
    /// The host's channel from a client side plug-in entity to its server side instance:
    /// SendPluginChanges sends a state change to the server, PluginChangedEvent raises the changes the server sends.
    /// </summary>
    public interface IClientSideDataTransferDriver
    {
        event EventHandler<StateSyncEventArgs> PluginChangedEvent;
        void SendPluginChanges(string stateString);
    }
}
