/*
 * Base for a mobile-camera protocol handler that sits on top of a MobileCamProtocolServer
 * transport. The transport's data callback only queues each item. A dedicated thread, started in
 * the constructor, dequeues items, looks up the endpoint and its account through Parent, and
 * passes them to the subclass's DataReceivedInternal, so all parsing runs on one thread in arrival
 * order. Connection, error and IsStarted notifications from the transport are re-raised and
 * logged, and Start and Stop run the transport. Helpers produce random challenge strings and two
 * salted SHA-256 digests, and protected On* methods let subclasses raise scanned-data, event and
 * location notifications.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using Flekosoft.Common;
using Flekosoft.Common.Logging;
using Flekosoft.Common.Network;
using Flekosoft.Common.Network.Tcp;
using Newtonsoft.Json;

namespace Logistream.Integration.MobileCam
{
	internal abstract class MobileCamProtocol : PropertyChangedErrorNotifyDisposableBase
	{
		/// <summary>
		/// Prepended to the password before the inner hash, and placed between the parts of the
		/// outer hash, in both digest helpers below.
		/// </summary>
		protected const string Salt = "SALT_PLACEHOLDER";
		private readonly MobileCamProtocolServer _server;
		private string _address = "127.0.0.1";
		private int _pollFailLimit;
		private int _pollWaitTimeoutMs;
		private string _port = "8080";
		private readonly Thread _parseReceivedDataThread;
		private readonly ConcurrentQueue<NetworkDataEventArgs> _receivedDataQueue = new ConcurrentQueue<NetworkDataEventArgs>();
		/// <summary>
		/// Cancelled by Dispose to end the parsing thread. The thread then sets
		/// _threadFinishedWaitHandle so that Dispose can wait for it to exit.
		/// </summary>
		private readonly CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();
		private readonly EventWaitHandle _threadFinishedWaitHandle = new EventWaitHandle(false, EventResetMode.ManualReset);

		protected MobileCamProtocol(MobileCamIntegrationServer mobileCamIntegration, string instanceName, MobileCamProtocolServer server) : base(instanceName)
		{
			Parent = mobileCamIntegration;

			//Starting service through thread to avoid blocking the connection thread
			_parseReceivedDataThread = new Thread(ParseReceivedDataThreadFunc);
			// The thread starts before _server is assigned. It only reads the queue and Parent,
			// and both are already set at this point.
			_parseReceivedDataThread.Start(_cancellationTokenSource.Token);

			_server = server;
			_server.ErrorEvent += _server_ErrorEvent;
			_server.PropertyChanged += _server_PropertyChanged;
			_server.DataReceivedEvent +=  _server_DataReceivedEvent;
			_server.ConnectedEvent += _server_ConnectedEvent;
			_server.DisconnectedEvent += _server_DisconnectedEvent;

			// These setters forward to _server, so they must run after it is assigned. The fields
			// start at 0, so both values differ and are always pushed to the transport.
			PollFailLimit = 3;
			PollWaitTimeoutMs = 1000;
		}

		private void _server_DisconnectedEvent(object sender, ConnectionEventArgs e)
		{
			OnDisconnectedEvent(e);
			AppendLogMessage(new LogRecord(DateTime.Now, new List<string> { string.Format("{0}: Disconnected: {1}", this, e.RemoteEndPoint) }, LogRecordLevel.Information));
		}

		private void _server_ConnectedEvent(object sender, ConnectionEventArgs e)
		{
			OnConnectedEvent(e);
			AppendLogMessage(new LogRecord(DateTime.Now, new List<string> { string.Format("{0}: Connected: {1}", this, e.RemoteEndPoint) }, LogRecordLevel.Information));
		}

		private void _server_ErrorEvent(object sender, ErrorEventArgs e)
		{
			OnErrorEvent(e.GetException());
			AppendExceptionLogMessage(e.GetException());
		}

		private void _server_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == nameof(IsStarted))
				OnPropertyChanged(nameof(IsStarted));
		}

		private void _server_DataReceivedEvent(object sender, NetworkDataEventArgs e)
		{
			// Only enqueues. Endpoint lookup and parsing happen later on the parsing thread, in
			// the order items arrive here.
			_receivedDataQueue.Enqueue(e);
		}

		private void ParseReceivedDataThreadFunc(object o)
		{
			var ct = (CancellationToken)o;

			// When the queue is empty the loop sleeps 1 ms and then checks for cancellation, so
			// shutdown is noticed within about one iteration.
			while (true)
			{
				try
				{
					if (_receivedDataQueue.TryDequeue(out var networkDataEventArgs))
					{
						// When no endpoint data is found, the account lookup is skipped and
						// DataReceivedInternal receives null for both.
						var endpointData = Parent.ConnectedDevices.GetConnectionByRemoteEndpoint(networkDataEventArgs.RemoteEndPoint);
						AccountData accountData = null;
						if (endpointData != null)
							accountData = Parent.Accounts.GetAccount(endpointData.Username);

						try
						{
							DataReceivedInternal(accountData, endpointData, networkDataEventArgs);
						}
						catch (ThreadAbortException)
						{
						}
						catch (Exception ex)
						{
							// Exceptions from the subclass are logged, and the loop moves on to
							// the next queued item.
							AppendExceptionLogMessage(ex);
						}
					}
					else
						Thread.Sleep(1);
					ct.ThrowIfCancellationRequested();
				}
				catch (OperationCanceledException)
				{
					break;
				}
				catch (ThreadAbortException)
				{
					break;
				}
				catch (Exception ex)
				{
					// Any other failure, such as one in the endpoint or account lookup, is
					// reported through ErrorEvent and the loop keeps running.
					OnErrorEvent(ex);
				}
			}
			// Reached only after cancellation or a thread abort. Dispose blocks on this handle.
			_threadFinishedWaitHandle.Set();
		}

		protected abstract void DataReceivedInternal(AccountData accountData, EndpointData endpointData, NetworkDataEventArgs e);

		/// <summary>
		/// Wrapper function for finding event by id
		/// </summary>
		/// <param name="list">The list of menus to search in</param>
		/// <param name="id">The id of the event</param>
		/// <returns>The found event or null</returns>
		protected Json.Event FindEvent(List<object> list, int id)
		{
			// Depth-first: each Menu's list is searched as soon as that menu is reached, and the
			// first match wins. For [Menu{list:[Event 5]}, Event 5], the nested event is returned.
			foreach (var o in list)
			{
				if (o is Json.Menu menu)
				{
					var found = FindEvent(menu.list, id);
					if (found != null)
						return found;
				}

				if (o is Json.Event e && e.id == id)
					return e;
			}

			return null;
		}

		internal void Start(bool useEncription)
		{
			// Calling Start on a running transport does nothing, so new Address, Port or
			// encryption settings take effect only after Stop.
			if (_server.IsStarted)
				return;

			if (!IPAddress.TryParse(Address, out var ip))
			{
				Logger.Instance.AppendLog(new LogRecord(DateTime.Now, new List<string> { InstanceName + ": Can't parse Address." }, LogRecordLevel.Error));
				return;
			}

			// Port must fit a ushort. "8080" parses, while "70000" or "abc" logs an error and
			// returns without starting.
			if (!ushort.TryParse(Port, out var port))
			{
				Logger.Instance.AppendLog(new LogRecord(DateTime.Now, new List<string> { InstanceName + ": Can't parse Port." }, LogRecordLevel.Error));
				return;
			}

			var localEndpoints = new List<TcpServerLocalEndpoint>();
			localEndpoints.Add(new TcpServerLocalEndpoint(new IPEndPoint(ip, port), 255));
			_server.Start(localEndpoints, useEncription);

			if (useEncription)
				Logger.Instance.AppendLog(new LogRecord(DateTime.Now, new List<string> { InstanceName + ": Started with encryption." }, LogRecordLevel.Notice));
			else
				Logger.Instance.AppendLog(new LogRecord(DateTime.Now, new List<string> { InstanceName + ": Started." }, LogRecordLevel.Notice));
		}

		internal virtual void Stop()
		{
			_server.Stop();
			Logger.Instance.AppendLog(new LogRecord(DateTime.Now, new List<string> { InstanceName + ": Stopped." }, LogRecordLevel.Notice));
		}

		internal virtual void DisconnectClient(IPEndPoint localEndPoint, IPEndPoint remoteEndPoint)
		{
			if (remoteEndPoint == null)
				return;
			_server.DisconnectClient(localEndPoint, remoteEndPoint);
		}

		protected void SendData(byte[] data, IPEndPoint localEndPoint, IPEndPoint remoteEndPoint)
		{
			_server.SendData(data, localEndPoint, remoteEndPoint);
		}

		protected string GenerateRandomString()
		{
			// 32 random bytes encode to a 44-character Base64 string ending in one '=' padding
			// character.
			var randomData = new byte[32];
			using (var random = RandomNumberGenerator.Create())
				random.GetBytes(randomData);
			return Convert.ToBase64String(randomData);
		}

		/// <summary>
		/// Hashes UTF-8 Salt + password into a 64-character lowercase hex digest. It then returns
		/// the lowercase hex SHA-256 of randomString + Salt + that digest.
		/// </summary>
		protected string GetStraightHashString(string randomString, string password)
		{
			var encoding = System.Text.Encoding.UTF8;
			var data = encoding.GetBytes(Salt + password);
			var sha = new SHA256Managed();
			var hash = BitConverter.ToString(sha.ComputeHash(data)).Replace("-", string.Empty).ToLower();
			var toGenerate = randomString + Salt + hash;
			data = encoding.GetBytes(toGenerate);
			return BitConverter.ToString(sha.ComputeHash(data)).Replace("-", string.Empty).ToLower();
		}

		/// <summary>
		/// Builds the same inner digest as GetStraightHashString but reverses the order: the result
		/// is the hex SHA-256 of digest + Salt + randomString. The two helpers differ only in that
		/// input order.
		/// </summary>
		protected string GetReverseHashString(string randomString, string password)
		{
			var encoding = System.Text.Encoding.UTF8;
			var data = encoding.GetBytes(Salt + password);
			var sha = new SHA256Managed();
			var toGenerate = BitConverter.ToString(sha.ComputeHash(data)).Replace("-", string.Empty).ToLower() + Salt + randomString;
			data = encoding.GetBytes(toGenerate);
			return BitConverter.ToString(sha.ComputeHash(data)).Replace("-", string.Empty).ToLower();
		}

		protected MobileCamIntegrationServer Parent { get; }

		public int PollFailLimit
		{
			get => _pollFailLimit;
			set
			{
				if (_pollFailLimit == value)
					return;

				_pollFailLimit = value;
				// Forwarded straight to the transport. The TCP transport ignores it and the
				// WebSocket transport applies it.
				_server.SetPollFailLimit(value);
				OnPropertyChanged();
			}
		}

		public int PollWaitTimeoutMs
		{
			get => _pollWaitTimeoutMs;
			set
			{
				if (_pollWaitTimeoutMs == value)
					return;

				_pollWaitTimeoutMs = value;
				// Forwarded like PollFailLimit: it sets the WebSocket poll interval and has no
				// effect on TCP.
				_server.SetPollIntervalMs(value);
				OnPropertyChanged();
			}
		}

		/// <summary>
		/// Mirrors the transport. Changes to it are re-raised by _server_PropertyChanged.
		/// </summary>
		public bool IsStarted => _server.IsStarted;

		public string Address
		{
			get => _address;
			set
			{
				if (_address == value)
					return;

				_address = value;
				OnPropertyChanged();
			}
		}

		public string Port
		{
			get => _port;
			set
			{
				if (_port == value)
					return;

				_port = value;
				OnPropertyChanged();
			}
		}

		public event EventHandler<ScannedDataEventArgs> ScannedDataEvent;

		/// <summary>
		/// Does nothing when no handler is attached. Handlers run synchronously on whatever thread
		/// the subclass calls this from.
		/// </summary>
		protected void OnScannedDataEvent(DateTime dateTime, string stamp, string login, IPEndPoint remoteEndPoint, uint id,
			string deviceId, ScannedDataType type, string data, DateTime locationDateTime, float longitude, float latitude, float altitude, float vertical,
			float bearing, float speed)
		{
			ScannedDataEvent?.Invoke(this, new ScannedDataEventArgs(dateTime,  stamp, login, remoteEndPoint, id, deviceId, type, data, locationDateTime,
				longitude, latitude, altitude, vertical, bearing, speed));
		}

		public event EventHandler<EventEventArgs> EventEvent;

		protected void OnEventEvent(DateTime dateTime, string stamp, string login, IPEndPoint remoteEndPoint, uint id, string deviceId, string name,
			string type, string value, DateTime locationDateTime, float longitude, float latitude, float altitude, float vertical, float bearing, float speed)
		{
			EventEvent?.Invoke(this, new EventEventArgs(dateTime, stamp, login, remoteEndPoint, id, deviceId, name, type, value, locationDateTime,
				longitude, latitude, altitude, vertical, bearing, speed));
		}

		public event EventHandler<LocationEventArgs> LocationEvent;

		protected void OnLocationEvent(DateTime dateTime, string stamp, string login, IPEndPoint remoteEndPoint, uint id, string deviceId,
			DateTime locationDateTime, float longitude, float latitude, float altitude, float vertical, float bearing, float speed)
		{
			LocationEvent?.Invoke(this, new LocationEventArgs(dateTime, stamp, login, remoteEndPoint, id, deviceId, locationDateTime, longitude,
				latitude, altitude, vertical, bearing, speed));
		}

		internal event EventHandler<ConnectionEventArgs> DisconnectedEvent;

		protected void OnDisconnectedEvent(ConnectionEventArgs e)
		{
			DisconnectedEvent?.Invoke(this, e);
		}

		internal event EventHandler<ConnectionEventArgs> ConnectedEvent;

		protected void OnConnectedEvent(ConnectionEventArgs e)
		{
			// An exception from a handler is written to the console and rethrown, so it propagates
			// back into the transport's connected callback.
			try
			{
				ConnectedEvent?.Invoke(this, e);
			}
			catch (Exception error)
			{
				Console.WriteLine(error);
				throw;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Waits with no timeout for the parsing thread to finish its current item and
				// exit.
				if (_parseReceivedDataThread != null && _parseReceivedDataThread.IsAlive)
				{
					_cancellationTokenSource.Cancel();
					_threadFinishedWaitHandle.WaitOne(Timeout.Infinite);
				}
				_cancellationTokenSource.Dispose();
				_threadFinishedWaitHandle?.Dispose();
				// The protocol disposes the transport it was given in its constructor.
				_server?.Dispose();

				DisconnectedEvent = null;
				ConnectedEvent = null;
				EventEvent = null;
				ScannedDataEvent = null;
			}
			base.Dispose(disposing);
		}
	}
}
