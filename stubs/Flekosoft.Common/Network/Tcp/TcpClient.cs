// Stand-in for the network part of the maker's base library Flekosoft.Common (not available from
// any registry), written from its callers in this repository: a TCP client over the BCL's sockets,
// plain or with TLS (SslStream). The TLS client accepts the server's certificate as it is
// (the servers here use self-signed certificates).
using System;
using System.Collections.Generic;
using System.IO;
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
    /// TCP client. Once started it connects to the server and, while started, connects again
    /// PollInterval ms after a connection is lost. While connected, Poll() is called every
    /// PollInterval ms; after PollFailLimit failed polls in a row the connection is dropped.
    /// Received bytes go to ProcessByteInternal in the order they arrived.
    /// </summary>
    public class TcpClient : PropertyChangedErrorNotifyDisposableBase
    {
        private readonly object _lockObject = new object();
        private readonly object _writeLockObject = new object();
        private Thread _connectionThread;
        private CancellationTokenSource _cancellationTokenSource;
        private System.Net.Sockets.TcpClient _socket;
        private Stream _stream;
        private bool _isStarted;
        private bool _isConnected;
        private IPEndPoint _remoteEndPoint;
        private string _targetHost;
        private X509Certificate _clientCertificate;
        private SslProtocols _sslProtocols;
        private bool _checkCertificateRevocation;
        private EncryptionPolicy _encryptionPolicy;
        private bool _useEncryption;

        public TcpClient() : base("TcpClient")
        {
        }

        public TcpClient(string instanceName) : base(instanceName)
        {
        }

        public event EventHandler<ConnectionEventArgs> ConnectedEvent;
        public event EventHandler<ConnectionEventArgs> DisconnectedEvent;

        public int PollInterval { get; set; } = 1000;
        public int PollFailLimit { get; set; } = 3;
        public int ReadBufferSize { get; set; } = 65536;

        public bool IsStarted
        {
            get => _isStarted;
            private set
            {
                if (_isStarted == value) return;
                _isStarted = value;
                OnPropertyChanged(nameof(IsStarted));
            }
        }

        public bool IsConnected
        {
            get => _isConnected;
            private set
            {
                if (_isConnected == value) return;
                _isConnected = value;
                OnPropertyChanged(nameof(IsConnected));
            }
        }

        public void Start(IPEndPoint remoteEndPoint)
        {
            StartInternal(remoteEndPoint, false, null, null, SslProtocols.None, false, EncryptionPolicy.RequireEncryption);
        }

        public void Start(IPEndPoint remoteEndPoint, string targetHost, X509Certificate clientCertificate, SslProtocols sslProtocols,
            bool checkCertificateRevocation, EncryptionPolicy encryptionPolicy)
        {
            StartInternal(remoteEndPoint, true, targetHost, clientCertificate, sslProtocols, checkCertificateRevocation, encryptionPolicy);
        }

        private void StartInternal(IPEndPoint remoteEndPoint, bool useEncryption, string targetHost, X509Certificate clientCertificate,
            SslProtocols sslProtocols, bool checkCertificateRevocation, EncryptionPolicy encryptionPolicy)
        {
            lock (_lockObject)
            {
                if (_isStarted) return;
                _remoteEndPoint = remoteEndPoint;
                _useEncryption = useEncryption;
                _targetHost = targetHost;
                _clientCertificate = clientCertificate;
                _sslProtocols = sslProtocols;
                _checkCertificateRevocation = checkCertificateRevocation;
                _encryptionPolicy = encryptionPolicy;
                _cancellationTokenSource = new CancellationTokenSource();
                _connectionThread = new Thread(ConnectionThreadFunc) { IsBackground = true, Name = $"{this} connection" };
                _connectionThread.Start(_cancellationTokenSource.Token);
            }
            IsStarted = true;
        }

        public virtual void Stop()
        {
            Thread thread;
            lock (_lockObject)
            {
                if (!_isStarted) return;
                _cancellationTokenSource.Cancel();
                CloseConnection();
                thread = _connectionThread;
                _connectionThread = null;
            }
            if (thread != null && thread != Thread.CurrentThread) thread.Join(5000);
            IsStarted = false;
        }

        public bool SendData(byte[] data)
        {
            if (data == null) return false;
            lock (_writeLockObject)
            {
                var stream = _stream;
                if (stream == null || !_isConnected) return false;
                try
                {
                    stream.Write(data, 0, data.Length);
                    stream.Flush();
                    return true;
                }
                catch (Exception e)
                {
                    AppendLogMessage(new LogRecord(DateTime.Now, new List<string> { $"{this}: Send failed: {e.Message}" }, LogRecordLevel.Debug));
                    CloseConnection();
                    return false;
                }
            }
        }

        /// <summary>
        /// Called every PollInterval ms while connected; false counts as a failed poll
        /// </summary>
        protected virtual bool Poll()
        {
            return true;
        }

        /// <summary>
        /// Bytes received from the server
        /// </summary>
        protected virtual void ProcessByteInternal(NetworkDataEventArgs e)
        {
        }

        private void CloseConnection()
        {
            try
            {
                _stream?.Close();
            }
            catch (Exception)
            {
                // the connection is going anyway
            }
            try
            {
                _socket?.Close();
            }
            catch (Exception)
            {
                // the connection is going anyway
            }
        }

        private void ConnectionThreadFunc(object o)
        {
            var cancellationToken = (CancellationToken)o;
            while (!cancellationToken.IsCancellationRequested)
            {
                var connected = false;
                IPEndPoint localEndPoint = null;
                var remoteEndPoint = _remoteEndPoint;
                Thread pollThread = null;
                try
                {
                    var socket = new System.Net.Sockets.TcpClient(remoteEndPoint.AddressFamily) { NoDelay = true };
                    Stream stream;
                    lock (_lockObject)
                    {
                        if (cancellationToken.IsCancellationRequested) break;
                        _socket = socket;
                    }
                    socket.Connect(remoteEndPoint);
                    stream = socket.GetStream();
                    if (_useEncryption)
                    {
                        var sslStream = new SslStream(stream, false, (sender, certificate, chain, errors) => true, null, _encryptionPolicy);
                        lock (_lockObject) _stream = sslStream;
                        var certificates = new X509CertificateCollection();
                        if (_clientCertificate != null) certificates.Add(_clientCertificate);
                        sslStream.AuthenticateAsClient(_targetHost ?? remoteEndPoint.Address.ToString(), certificates, _sslProtocols, _checkCertificateRevocation);
                        stream = sslStream;
                    }
                    lock (_lockObject)
                    {
                        if (cancellationToken.IsCancellationRequested) break;
                        _stream = stream;
                    }
                    localEndPoint = (IPEndPoint)socket.Client.LocalEndPoint;
                    IsConnected = true;
                    connected = true;
                    ConnectedEvent?.Invoke(this, new ConnectionEventArgs(localEndPoint, remoteEndPoint));

                    pollThread = new Thread(PollThreadFunc) { IsBackground = true, Name = $"{this} poll" };
                    pollThread.Start(Tuple.Create(socket, cancellationToken));

                    var buffer = new byte[ReadBufferSize > 0 ? ReadBufferSize : 65536];
                    while (true)
                    {
                        var count = stream.Read(buffer, 0, buffer.Length);
                        if (count <= 0) break;
                        var data = new byte[count];
                        Array.Copy(buffer, data, count);
                        try
                        {
                            ProcessByteInternal(new NetworkDataEventArgs(data, localEndPoint, remoteEndPoint));
                        }
                        catch (Exception e)
                        {
                            OnErrorEvent(e);
                        }
                    }
                }
                catch (Exception e)
                {
                    if (!cancellationToken.IsCancellationRequested)
                        AppendLogMessage(new LogRecord(DateTime.Now, new List<string> { $"{this}: Connection to {remoteEndPoint}: {e.Message}" }, LogRecordLevel.Debug));
                }
                finally
                {
                    lock (_lockObject) CloseConnection();
                    lock (_writeLockObject)
                    {
                        lock (_lockObject)
                        {
                            _stream = null;
                            _socket = null;
                        }
                        IsConnected = false;
                    }
                    pollThread?.Join(Math.Max(PollInterval, 100) * 2 + 2000);
                    if (connected)
                    {
                        DisconnectedEvent?.Invoke(this, new ConnectionEventArgs(localEndPoint, remoteEndPoint));
                    }
                }
                cancellationToken.WaitHandle.WaitOne(Math.Max(PollInterval, 100));
            }
        }

        private void PollThreadFunc(object o)
        {
            var args = (Tuple<System.Net.Sockets.TcpClient, CancellationToken>)o;
            var socket = args.Item1;
            var cancellationToken = args.Item2;
            var failCount = 0;
            while (!cancellationToken.WaitHandle.WaitOne(Math.Max(PollInterval, 1)))
            {
                if (!_isConnected || _socket != socket) break;
                bool ok;
                try
                {
                    ok = Poll();
                }
                catch (Exception e)
                {
                    OnErrorEvent(e);
                    ok = false;
                }
                if (ok)
                {
                    failCount = 0;
                    continue;
                }
                failCount++;
                if (failCount >= PollFailLimit)
                {
                    AppendLogMessage(new LogRecord(DateTime.Now, new List<string> { $"{this}: {failCount} polls failed, disconnecting." }, LogRecordLevel.Warning));
                    lock (_lockObject)
                    {
                        if (_socket == socket) CloseConnection();
                    }
                    break;
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Stop();
                ConnectedEvent = null;
                DisconnectedEvent = null;
            }
            base.Dispose(disposing);
        }
    }
}
