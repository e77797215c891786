// Stand-in for the network part of the maker's base library Flekosoft.Common (not available from
// any registry), written from its callers in this repository: a TCP server over the BCL's sockets,
// plain or with TLS (SslStream). A client certificate is only asked for when the caller requires one.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using Flekosoft.Common.Logging;

namespace Flekosoft.Common.Network.Tcp
{
    /// <summary>
    /// TCP server listening at one or more local end points. Each client is read on its own thread;
    /// what arrives is handed to ProcessDataInternal in the order it was received.
    /// </summary>
    public abstract class TcpServerBase : PropertyChangedErrorNotifyDisposableBase
    {
        private class ClientConnection
        {
            public System.Net.Sockets.TcpClient Socket;
            public Stream Stream;
            public IPEndPoint LocalEndPoint;
            public IPEndPoint RemoteEndPoint;
            public TcpServerLocalEndpoint ServerEndpoint;
            public readonly object WriteLock = new object();
            public Thread Thread;
        }

        private readonly object _lockObject = new object();
        private readonly List<TcpListener> _listeners = new List<TcpListener>();
        private readonly List<Thread> _acceptThreads = new List<Thread>();
        private readonly Dictionary<IPEndPoint, ClientConnection> _clients = new Dictionary<IPEndPoint, ClientConnection>();
        private readonly List<ClientConnection> _pendingClients = new List<ClientConnection>();
        private bool _isStarted;
        private X509Certificate _serverCertificate;
        private bool _clientCertificateRequired;
        private SslProtocols _sslProtocols;
        private bool _checkCertificateRevocation;
        private EncryptionPolicy _encryptionPolicy;

        protected TcpServerBase() : this("TcpServer")
        {
        }

        protected TcpServerBase(string instanceName) : base(instanceName)
        {
        }

        public event EventHandler<ConnectionEventArgs> ConnectedEvent;
        public event EventHandler<ConnectionEventArgs> DisconnectedEvent;
        public event EventHandler<EndPointArgs> StartListeningEvent;

        public int ReadBufferSize { get; set; } = 65536;

        public bool IsStarted => _isStarted;

        public void Start(ICollection<TcpServerLocalEndpoint> endpoints)
        {
            StartInternal(endpoints, null, false, SslProtocols.None, false, EncryptionPolicy.RequireEncryption);
        }

        public void Start(ICollection<TcpServerLocalEndpoint> endpoints, X509Certificate serverCertificate, bool clientCertificateRequired,
            SslProtocols sslProtocols, bool checkCertificateRevocation, EncryptionPolicy encryptionPolicy)
        {
            if (serverCertificate == null)
            {
                OnErrorEvent(new ArgumentNullException(nameof(serverCertificate), $"{this}: a server certificate is needed for encryption"));
                return;
            }
            StartInternal(endpoints, serverCertificate, clientCertificateRequired, sslProtocols, checkCertificateRevocation, encryptionPolicy);
        }

        private void StartInternal(ICollection<TcpServerLocalEndpoint> endpoints, X509Certificate serverCertificate, bool clientCertificateRequired,
            SslProtocols sslProtocols, bool checkCertificateRevocation, EncryptionPolicy encryptionPolicy)
        {
            var started = new List<EndPoint>();
            lock (_lockObject)
            {
                if (_isStarted) return;
                _serverCertificate = serverCertificate;
                _clientCertificateRequired = clientCertificateRequired;
                _sslProtocols = sslProtocols;
                _checkCertificateRevocation = checkCertificateRevocation;
                _encryptionPolicy = encryptionPolicy;
                try
                {
                    foreach (var endpoint in endpoints)
                    {
                        var listener = new TcpListener(endpoint.EndPoint);
                        listener.Start();
                        _listeners.Add(listener);
                        started.Add(listener.LocalEndpoint);
                        var thread = new Thread(() => AcceptThreadFunc(listener, endpoint)) { IsBackground = true, Name = $"{this} accept" };
                        _acceptThreads.Add(thread);
                    }
                }
                catch (Exception e)
                {
                    foreach (var listener in _listeners) listener.Stop();
                    _listeners.Clear();
                    _acceptThreads.Clear();
                    OnErrorEvent(e);
                    return;
                }
                foreach (var thread in _acceptThreads) thread.Start();
                _isStarted = true;
            }
            OnPropertyChanged(nameof(IsStarted));
            foreach (var endPoint in started)
            {
                StartListeningEvent?.Invoke(this, new EndPointArgs(endPoint));
            }
        }

        public void Stop()
        {
            List<Thread> threads;
            lock (_lockObject)
            {
                if (!_isStarted) return;
                foreach (var listener in _listeners) listener.Stop();
                _listeners.Clear();
                threads = new List<Thread>(_acceptThreads);
                _acceptThreads.Clear();
                foreach (var client in _clients.Values.Concat(_pendingClients))
                {
                    threads.Add(client.Thread);
                    CloseConnection(client);
                }
                _isStarted = false;
            }
            OnPropertyChanged(nameof(IsStarted));
            foreach (var thread in threads)
            {
                if (thread != null && thread != Thread.CurrentThread) thread.Join(5000);
            }
            AppendLogMessage(new LogRecord(DateTime.Now, new List<string> { $"{this}: Stopped." }, LogRecordLevel.Debug));
        }

        public bool Write(byte[] data, IPEndPoint localEndPoint, IPEndPoint remoteEndPoint)
        {
            var client = FindClient(localEndPoint, remoteEndPoint);
            if (client == null || data == null) return false;
            try
            {
                lock (client.WriteLock)
                {
                    client.Stream.Write(data, 0, data.Length);
                    client.Stream.Flush();
                }
                return true;
            }
            catch (Exception e)
            {
                AppendLogMessage(new LogRecord(DateTime.Now, new List<string> { $"{this}: Write to {remoteEndPoint} failed: {e.Message}" }, LogRecordLevel.Debug));
                CloseConnection(client);
                return false;
            }
        }

        public virtual bool DisconnectClient(IPEndPoint localEndPoint, IPEndPoint remoteEndPoint)
        {
            var client = FindClient(localEndPoint, remoteEndPoint);
            if (client == null) return false;
            CloseConnection(client);
            return true;
        }

        private ClientConnection FindClient(IPEndPoint localEndPoint, IPEndPoint remoteEndPoint)
        {
            if (remoteEndPoint == null) return null;
            lock (_lockObject)
            {
                if (!_clients.TryGetValue(remoteEndPoint, out var client)) return null;
                if (localEndPoint != null && !localEndPoint.Equals(client.LocalEndPoint)) return null;
                return client;
            }
        }

        private static void CloseConnection(ClientConnection client)
        {
            try
            {
                client.Stream?.Close();
            }
            catch (Exception)
            {
                // the connection is going anyway
            }
            try
            {
                client.Socket.Close();
            }
            catch (Exception)
            {
                // the connection is going anyway
            }
        }

        private void AcceptThreadFunc(TcpListener listener, TcpServerLocalEndpoint endpoint)
        {
            while (true)
            {
                System.Net.Sockets.TcpClient socket;
                try
                {
                    socket = listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    break; // listener stopped
                }
                lock (_lockObject)
                {
                    var count = _clients.Values.Concat(_pendingClients).Count(c => c.ServerEndpoint == endpoint);
                    if (!_isStarted || (endpoint.MaxClients > 0 && count >= endpoint.MaxClients))
                    {
                        socket.Close();
                        continue;
                    }
                    var client = new ClientConnection { Socket = socket, ServerEndpoint = endpoint };
                    client.Thread = new Thread(() => ClientThreadFunc(client)) { IsBackground = true, Name = $"{this} client" };
                    _pendingClients.Add(client);
                    client.Thread.Start();
                }
            }
        }

        private void ClientThreadFunc(ClientConnection client)
        {
            var registered = false;
            try
            {
                client.Socket.NoDelay = true;
                client.LocalEndPoint = (IPEndPoint)client.Socket.Client.LocalEndPoint;
                client.RemoteEndPoint = (IPEndPoint)client.Socket.Client.RemoteEndPoint;
                Stream stream = client.Socket.GetStream();
                client.Stream = stream;
                if (_serverCertificate != null)
                {
                    var sslStream = new SslStream(stream, false, (sender, certificate, chain, errors) => !_clientCertificateRequired || certificate != null, null, _encryptionPolicy);
                    client.Stream = sslStream;
                    sslStream.AuthenticateAsServer(_serverCertificate, _clientCertificateRequired, _sslProtocols, _checkCertificateRevocation);
                }
                lock (_lockObject)
                {
                    _pendingClients.Remove(client);
                    if (!_isStarted) return;
                    _clients[client.RemoteEndPoint] = client;
                    registered = true;
                }
                OnClientConnected(client.LocalEndPoint, client.RemoteEndPoint);

                var buffer = new byte[ReadBufferSize > 0 ? ReadBufferSize : 65536];
                while (true)
                {
                    var count = client.Stream.Read(buffer, 0, buffer.Length);
                    if (count <= 0) break;
                    var data = new byte[count];
                    Array.Copy(buffer, data, count);
                    try
                    {
                        ProcessDataInternal(new NetworkDataEventArgs(data, client.LocalEndPoint, client.RemoteEndPoint));
                    }
                    catch (Exception e)
                    {
                        OnErrorEvent(e);
                    }
                }
            }
            catch (Exception e)
            {
                if (!registered && _isStarted)
                {
                    AppendLogMessage(new LogRecord(DateTime.Now, new List<string> { $"{this}: Connection from {client.RemoteEndPoint} failed: {e.Message}" }, LogRecordLevel.Warning));
                }
                // otherwise the connection was closed
            }
            finally
            {
                lock (_lockObject)
                {
                    _pendingClients.Remove(client);
                    if (registered && _clients.TryGetValue(client.RemoteEndPoint, out var current) && current == client)
                        _clients.Remove(client.RemoteEndPoint);
                }
                CloseConnection(client);
                if (registered)
                {
                    OnClientDisconnected(client.LocalEndPoint, client.RemoteEndPoint);
                }
            }
        }

        /// <summary>
        /// A client connected (after the TLS handshake when encrypted); raises ConnectedEvent
        /// </summary>
        protected virtual void OnClientConnected(IPEndPoint localEndPoint, IPEndPoint remoteEndPoint)
        {
            ConnectedEvent?.Invoke(this, new ConnectionEventArgs(localEndPoint, remoteEndPoint));
        }

        /// <summary>
        /// A client's connection closed; raises DisconnectedEvent
        /// </summary>
        protected virtual void OnClientDisconnected(IPEndPoint localEndPoint, IPEndPoint remoteEndPoint)
        {
            DisconnectedEvent?.Invoke(this, new ConnectionEventArgs(localEndPoint, remoteEndPoint));
        }

        /// <summary>
        /// Bytes received from a client, in the order they arrived
        /// </summary>
        protected abstract void ProcessDataInternal(NetworkDataEventArgs e);

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Stop();
                ConnectedEvent = null;
                DisconnectedEvent = null;
                StartListeningEvent = null;
            }
            base.Dispose(disposing);
        }
    }
}
