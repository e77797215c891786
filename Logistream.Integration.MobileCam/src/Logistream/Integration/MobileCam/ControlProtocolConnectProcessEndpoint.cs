/*
 * Holds the record made for each new control connection: the random string sent to it with its
 * local and remote endpoints. A later auth reply is checked against this string, and shutdown
 * messages are sent to these endpoints.
 */
#region Usings

using System.Net;

#endregion

namespace Logistream.Integration.MobileCam
{
    internal class ControlProtocolConnectProcessEndpoint
    {
        #region Constructors

        internal ControlProtocolConnectProcessEndpoint(string randomString, EndPoint localEndpoint, EndPoint remoteEndpoint)
        {
            RandomString = randomString;
            LocalEndpoint = localEndpoint;
            RemoteEndpoint = remoteEndpoint;
        }

        #endregion

        #region Properties

        internal EndPoint LocalEndpoint { get; }

        internal EndPoint RemoteEndpoint { get; }

        internal string RandomString { get; }

        #endregion
    }
}
