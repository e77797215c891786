// Stand-in for the network part of the maker's base library Flekosoft.Common (not available from
// any registry), written from its callers in this repository.
using System;

namespace Flekosoft.Common.Network.Tcp
{
    /// <summary>
    /// TCP server that raises what it receives as DataReceivedEvent
    /// </summary>
    public class TcpServer : TcpServerBase
    {
        public TcpServer()
        {
        }

        public TcpServer(string instanceName) : base(instanceName)
        {
        }

        public event EventHandler<NetworkDataEventArgs> DataReceivedEvent;

        protected override void ProcessDataInternal(NetworkDataEventArgs e)
        {
            DataReceivedEvent?.Invoke(this, e);
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
            {
                DataReceivedEvent = null;
            }
        }
    }
}
