/*
 * Hides the network transport used by the protocol layer behind one base class, with a plain TCP
 * implementation and a WebSocket implementation. Each implementation wraps a Flekosoft server and
 * subscribes to its events in the constructor. It forwards those events through the base class's
 * On* methods, so subscribers see the same DataReceivedEvent, ConnectedEvent and DisconnectedEvent
 * whatever the transport. Start picks an encrypted or a plain listener, using the certificate
 * given at construction. Poll settings have an effect only on the WebSocket transport.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using Flekosoft.Common;
using Flekosoft.Common.Network;
using Flekosoft.Common.Network.Tcp;
using Flekosoft.Common.Network.WebSocket;

namespace Logistream.Integration.MobileCam
{
	internal abstract class MobileCamProtocolServer : PropertyChangedErrorNotifyDisposableBase
	{
		public event EventHandler<ConnectionEventArgs> DisconnectedEvent;

		protected void OnDisconnectedEvent(ConnectionEventArgs e)
		{
			DisconnectedEvent?.Invoke(this, e);
		}

		public event EventHandler<ConnectionEventArgs> ConnectedEvent;

		protected void OnConnectedEvent(ConnectionEventArgs e)
		{
			ConnectedEvent?.Invoke(this, e);
		}

		internal event EventHandler<NetworkDataEventArgs> DataReceivedEvent;

		/// <summary>
		/// Packs the raw bytes and both endpoints into the NetworkDataEventArgs that
		/// MobileCamProtocol queues for parsing.
		/// </summary>
		protected void OnDataReceivedEvent(byte[] data, IPEndPoint localEndPoint, IPEndPoint remoteEndPoint)
		{
			DataReceivedEvent?.Invoke(this, new NetworkDataEventArgs(data, localEndPoint, remoteEndPoint));
		}

		/// <summary>
		/// Read only when Start is called with encryption enabled.
		/// </summary>
		protected X509Certificate ServerCertificate { get; }

		public abstract bool IsStarted { get; }

		public abstract void Start(ICollection<TcpServerLocalEndpoint> endpoints,
			bool useEncription);

		public abstract void Stop();

		public abstract void SendData(byte[] data, IPEndPoint localEndPoint, IPEndPoint remoteEndPoint);

		public abstract bool DisconnectClient(IPEndPoint localEndPoint, IPEndPoint remoteEndPoint);

		internal abstract void SetPollIntervalMs(int value);
		internal abstract void SetPollFailLimit(int value);

		protected MobileCamProtocolServer(X509Certificate serverCertificate)
		{
			ServerCertificate = serverCertificate;
		}

		/// <summary>
		/// Sets the subscriber lists to null, so a disposed transport no longer invokes its
		/// listeners.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				DataReceivedEvent = null;
				DisconnectedEvent = null;
				ConnectedEvent = null;
			}
			base.Dispose(disposing);
		}
	}

	/// <summary>
	/// TCP transport: each event of the inner TcpServer maps one-to-one onto the matching event of
	/// the base class.
	/// </summary>
	internal class MobileCamTcpProtocolServer : MobileCamProtocolServer
	{
		private readonly TcpServer _server = new TcpServer();


		public MobileCamTcpProtocolServer(X509Certificate serverCertificate) : base(serverCertificate)
		{
			_server.DisconnectedEvent += _server_DisconnectedEvent;
			_server.ConnectedEvent += _server_ConnectedEvent;
			_server.PropertyChanged += _server_PropertyChanged;
			_server.ErrorEvent += _server_ErrorEvent;
			_server.DataReceivedEvent += _server_DataReceivedEvent;
		}

		private void _server_ConnectedEvent(object sender, ConnectionEventArgs e)
		{
			OnConnectedEvent(e);
		}

		private void _server_DataReceivedEvent(object sender, NetworkDataEventArgs e)
		{
			OnDataReceivedEvent(e.Data, e.LocalEndPoint, e.RemoteEndPoint);
		}

		private void _server_ErrorEvent(object sender, ErrorEventArgs e)
		{
			OnErrorEvent(e.GetException());
		}

		private void _server_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Forwards every property name unchanged, which lets the protocol layer pick up
			// IsStarted changes.
			OnPropertyChanged(e.PropertyName);
		}

		private void _server_DisconnectedEvent(object sender, ConnectionEventArgs e)
		{
			OnDisconnectedEvent(e);
		}

		public override bool IsStarted => _server.IsStarted;

		public override void Start(ICollection<TcpServerLocalEndpoint> endpoints,
			bool useEncryption)
		{
			// SslProtocols.None lets the operating system choose the TLS version, and
			// RequireEncryption refuses unencrypted connections.
			if (useEncryption)
				_server.Start(endpoints, ServerCertificate, false, SslProtocols.None, false, System.Net.Security.EncryptionPolicy.RequireEncryption);
			else
				_server.Start(endpoints);
		}

		public override void Stop()
		{
			_server.Stop();
		}

		public override void SendData(byte[] data, IPEndPoint localEndPoint, IPEndPoint remoteEndPoint)
		{
			_server.Write(data, localEndPoint, remoteEndPoint);
		}

		public override bool DisconnectClient(IPEndPoint localEndPoint, IPEndPoint remoteEndPoint)
		{
			return _server.DisconnectClient(localEndPoint, remoteEndPoint);
		}

		/// <summary>
		/// Plain TCP has no polling, so both poll settings are accepted and ignored.
		/// </summary>
		internal override void SetPollIntervalMs(int value)
		{
			//NOP
		}

		internal override void SetPollFailLimit(int value)
		{
			//NOP
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				_server.Dispose();
			}

			base.Dispose(disposing);
		}
	}

	internal class MobileCamWebSocketProtocolServer : MobileCamProtocolServer
	{
		private readonly WebSocketServer _server = new WebSocketServer();

		public MobileCamWebSocketProtocolServer(X509Certificate serverCertificate) : base(serverCertificate)
		{
			_server.DisconnectedEvent += _server_DisconnectedEvent;
			// ConnectedEvent is raised from the handshake event, so subscribers see a connection
			// only once the handshake is reported.
			_server.HandshakeEvent += _server_HandshakeEvent;
			_server.PropertyChanged += _server_PropertyChanged;
			_server.ErrorEvent += _server_ErrorEvent;
			_server.DataReceivedEvent += _server_DataReceivedEvent;
		}

		private void _server_DataReceivedEvent(object sender, DataReceivedEventArgs e)
		{
			OnDataReceivedEvent(e.Data, e.LocalEndPoint, e.RemoteEndPoint);
		}

		private void _server_ErrorEvent(object sender, ErrorEventArgs e)
		{
			OnErrorEvent(e.GetException());
		}

		private void _server_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			OnPropertyChanged(e.PropertyName);
		}

		private void _server_HandshakeEvent(object sender, ConnectionEventArgs e)
		{
			OnConnectedEvent(e);
		}

		private void _server_DisconnectedEvent(object sender, ConnectionEventArgs e)
		{
			OnDisconnectedEvent(e);
		}

		public override bool IsStarted => _server.IsStarted;

		/// <summary>
		/// Reads back the values applied through SetPollFailLimit and SetPollIntervalMs.
		/// </summary>
		public int PollFailLimit => _server.PollFailLimit;

		public int PollIntervalMs => _server.PollIntervalMs;

		public override void Start(ICollection<TcpServerLocalEndpoint> endpoints,
			bool useEncryption)
		{
			if (useEncryption)
				_server.Start(endpoints, ServerCertificate, false, SslProtocols.None, false, System.Net.Security.EncryptionPolicy.RequireEncryption);
			else
				_server.Start(endpoints);
		}

		public override void Stop()
		{
			_server.Stop();
		}

		public override void SendData(byte[] data, IPEndPoint localEndPoint, IPEndPoint remoteEndPoint)
		{
			// Every payload is sent with the Text opcode, which WebSocket reserves for UTF-8 data.
			_server.SendData(WebSocketOpcode.Text, data, localEndPoint, remoteEndPoint, true);
		}

		public override bool DisconnectClient(IPEndPoint localEndPoint, IPEndPoint remoteEndPoint)
		{
			return _server.DisconnectClient(localEndPoint, remoteEndPoint);
		}

		internal override void SetPollIntervalMs(int value)
		{
			_server.PollIntervalMs = value;
		}

		internal override void SetPollFailLimit(int value)
		{
			_server.PollFailLimit = value;
		}

		protected override void Dispose(bool disposing)
		{
			// The inner server is disposed before the base class clears the event lists.
			if (disposing)
				_server.Dispose();
			base.Dispose(disposing);
		}
	}
}
