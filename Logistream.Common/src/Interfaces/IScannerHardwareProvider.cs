/*
 * Plugin entity that raises events for scanned data, connection and disconnection.
 */
using System;

namespace Logistream.Common.Interfaces
{
    public interface IScannerHardwareProvider : IEntityFromPlugin
    {
        event EventHandler<ScannedDataEventArgs> ScannedDataEvent;
        event EventHandler DisconnectedEvent;
        event EventHandler ConnectedEvent;
    }
}
