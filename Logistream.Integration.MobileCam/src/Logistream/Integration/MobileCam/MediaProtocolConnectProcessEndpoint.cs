/*
 * Holds mutable per-connection state (a device id, a byte buffer and a read count) alongside the
 * fixed local and remote endpoints and random string passed to the constructor.
 */
using System.Collections.Generic;
using System.Net;

namespace Logistream.Integration.MobileCam
{
	internal class MediaProtocolConnectProcessEndpoint
	{
		internal uint DataCountToRead { get; set; } = uint.MaxValue;

		internal string DeviceId { get; set; } = string.Empty;

		/// <summary>
		/// The getter-only list stays the same instance, so callers change its contents in place
		/// rather than replacing it.
		/// </summary>
		internal List<byte> Buffer { get; } = new List<byte>();

		internal MediaProtocolConnectProcessEndpoint(string randomString,
			IPEndPoint localEndpoint,
			IPEndPoint remoteEndpoint)
		{
			RandomString = randomString;
			LocalEndpoint = localEndpoint;
			RemoteEndpoint = remoteEndpoint;
		}

		internal IPEndPoint LocalEndpoint { get; }
		internal IPEndPoint RemoteEndpoint { get; }
		internal string RandomString { get; }
	}
}
