using System;
using System.IO;
using Logistream.Interaction;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace LogistreamHost
{
    /// <summary>The host's server-side data-transfer driver over text lines: each state change a plug-in sends
    /// is written as one JSON line; each line handed to RaisePluginChanged goes to the plug-ins as a client's change.</summary>
    public class ConsoleDataTransferDriver : IServerSideDataTransferDriver
    {
        private readonly TextWriter _output;

        public ConsoleDataTransferDriver(TextWriter output)
        {
            _output = output;
        }

        public event EventHandler<StateSyncEventArgs> PluginChangedEvent;

        public void SendPluginChanges(string stateString)
        {
            string line = JToken.Parse(stateString).ToString(Formatting.None);
            lock (_output)
            {
                _output.WriteLine(line);
                _output.Flush();
            }
        }

        public void RaisePluginChanged(string stateString)
        {
            PluginChangedEvent?.Invoke(this, new StateSyncEventArgs(stateString));
        }
    }
}
