/*
 * Runs the control channel of the phone-camera link over a WebSocket server. Each new connection
 * is sent a random token, and the client's auth reply must carry a signature derived from that
 * token and the account password before it is logged in and registered as a device. Incoming JSON
 * messages are routed by their command field to handlers for binding, state, errors and session
 * end; every command except auth is dropped unless the connection already has account and endpoint
 * data. A background thread polls connected devices once a second and tells each phone the media
 * side's current video-receiver flag. The pending-token dictionary is used by the connect,
 * disconnect, auth, stop and disconnect-client paths, and each of them touches it only under its
 * lock.
 */
#region Usings

using Flekosoft.Common.Network;
using Logistream.Integration.MobileCam.Json;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;

#endregion

namespace Logistream.Integration.MobileCam
{
    internal class MobileCamControlProtocol : MobileCamProtocol
    {
        /// <summary>
        /// Background poller started in the constructor. It ends when the token source is cancelled
        /// and then signals _threadFinishedWaitHandle.
        /// </summary>
        private readonly Thread _mediaStreamCheckThread;
        /// <summary>
        /// Keyed by remote endpoint. An entry is added on connect with its token and removed on
        /// disconnect, so its presence marks a connection still open at this layer.
        /// </summary>
        private readonly Dictionary<EndPoint, ControlProtocolConnectProcessEndpoint> _connectProcessEndpoints = new Dictionary<EndPoint, ControlProtocolConnectProcessEndpoint>();
        private readonly object _connectProcessEndpointsLockObject = new object();
        private readonly CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();
        /// <summary>
        /// Manual-reset, so Dispose can wait on it once the poller has exited. It is set after the
        /// loop breaks.
        /// </summary>
        private readonly EventWaitHandle _threadFinishedWaitHandle = new EventWaitHandle(false, EventResetMode.ManualReset);

        #region Constructors

        public MobileCamControlProtocol(MobileCamIntegrationServer mobileCamIntegration, X509Certificate serverCertificate)
            : base(mobileCamIntegration, "SmartphoneConnect control server", new MobileCamWebSocketProtocolServer(serverCertificate))
        {
            // Connect issues the auth token. Disconnect clears the device's control data and drops
            // the pending token entry.
            ConnectedEvent += MobileCamControlProtocol_ConnectedEvent;
            DisconnectedEvent += MobileCamControlProtocol_DisconnectedEvent;

            // The thread starts at construction, not in a Start call, so polling runs for the
            // object's whole life until Dispose cancels it.
            _mediaStreamCheckThread = new Thread(MediaStreamCheckThreadFunc);
            _mediaStreamCheckThread.Start(_cancellationTokenSource.Token);
        }

        #endregion

        #region Functions

        /// <summary>
        /// Every second, for each connected device, compares the media side's video-receiver flag
        /// with the value last sent over control. On a difference it sends a GCore command carrying
        /// the media value and records that value, so each change is sent once. Example: the media
        /// flag turns true while control holds false, so one GCore(true) goes out and control
        /// becomes true; on the next pass the two match and nothing is sent.
        /// </summary>
        private void MediaStreamCheckThreadFunc(object o)
        {
            var cancellationToken = (CancellationToken)o;
            while (true)
            {
                try
                {
                    Thread.Sleep(1000);
                    // Checked after the sleep, so cancellation is seen within about a second. The
                    // thrown exception breaks the loop below.
                    cancellationToken.ThrowIfCancellationRequested();
                    foreach (var endpointData in Parent.ConnectedDevices)
                    {
                        if (endpointData.MediaProtocolEndpointData.HasVideoStreamReceiver != endpointData.ControlProtocolEndpointData.HasVideoStreamReceiver)
                        {
                            var commandGCoreString = JsonConvert.SerializeObject(new CommandGCore(endpointData.MediaProtocolEndpointData.HasVideoStreamReceiver));
                            var dataGCore = Encoding.UTF8.GetBytes(commandGCoreString);

                            SendData(dataGCore, endpointData.ControlProtocolEndpointData.LocalIpEndPoint, endpointData.ControlProtocolEndpointData.RemoteIpEndPoint);
                            endpointData.ControlProtocolEndpointData.HasVideoStreamReceiver = endpointData.MediaProtocolEndpointData.HasVideoStreamReceiver;
                        }
                    }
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
                    // Other errors are reported and the loop keeps running, so one failing send
                    // doesn't stop the poller.
                    OnErrorEvent(ex);
                }
            }

            // Releases Dispose, which waits on this handle without a timeout.
            _threadFinishedWaitHandle.Set();
        }

        /// <summary>
        /// Runs under the lock, so DisconnectClient, which polls the dictionary, sees the entry
        /// gone only after the device's control data has been cleared.
        /// </summary>
        private void MobileCamControlProtocol_DisconnectedEvent(object sender, ConnectionEventArgs e)
        {
            lock (_connectProcessEndpointsLockObject)
            {
                // When no device matches the remote endpoint, the clear is skipped and only the
                // token entry is removed.
                Parent.ConnectedDevices.GetConnectionByRemoteEndpoint(e.RemoteEndPoint)?.ControlProtocolEndpointData.Clear();

                if (_connectProcessEndpoints.ContainsKey(e.RemoteEndPoint))
                {
                    _connectProcessEndpoints.Remove(e.RemoteEndPoint);
                }
            }
        }

        /// <summary>
        /// Creates the token outside the lock and stores it only if the remote endpoint has no
        /// entry yet. It then sends the token to the client in a token command.
        /// </summary>
        private void MobileCamControlProtocol_ConnectedEvent(object sender, ConnectionEventArgs e)
        {
            var randomString = GenerateRandomString();
            lock (_connectProcessEndpointsLockObject)
            {
                if (!_connectProcessEndpoints.ContainsKey(e.RemoteEndPoint))
                {
                    _connectProcessEndpoints.Add(e.RemoteEndPoint, new ControlProtocolConnectProcessEndpoint(randomString, e.LocalEndPoint, e.RemoteEndPoint));
                }
            }

            var commandString = JsonConvert.SerializeObject(new CommandToken(randomString));
            byte[] data = Encoding.UTF8.GetBytes(commandString);
            // Endpoints are cast to IPEndPoint because SendData is given IP endpoints here.
            SendData(data, localEndPoint: (IPEndPoint)e.LocalEndPoint, remoteEndPoint: (IPEndPoint)e.RemoteEndPoint);
        }

        /// <summary>
        /// Before the base stop runs, each connection still holding a token entry gets
        /// GCore(false), a false receiver flag, and then a disconnect command. The disconnect
        /// payload is serialized once and reused for every connection.
        /// </summary>
        internal override void Stop()
        {
            var commandString = JsonConvert.SerializeObject(new CommandDisconnect());
            var data = Encoding.UTF8.GetBytes(commandString);
            lock (_connectProcessEndpointsLockObject)
            {
                foreach (var connectProcessEndpoint in _connectProcessEndpoints.Values)
                {
                    var commandGCoreString = JsonConvert.SerializeObject(new CommandGCore(false));
                    var dataGCore = Encoding.UTF8.GetBytes(commandGCoreString);
                    SendData(dataGCore, (IPEndPoint)connectProcessEndpoint.LocalEndpoint, (IPEndPoint)connectProcessEndpoint.RemoteEndpoint);
                    SendData(data, localEndPoint: (IPEndPoint)connectProcessEndpoint.LocalEndpoint, remoteEndPoint: (IPEndPoint)connectProcessEndpoint.RemoteEndpoint);
                }
            }
            // Runs only after every shutdown message has been handed to SendData.
            base.Stop();
        }

        /// <summary>
        /// Asks the base to drop the client, then blocks until the disconnect handler has removed
        /// the token entry for that remote endpoint. On return, the device's control data has
        /// therefore already been cleared. A null remote endpoint returns at once. There is no
        /// timeout: the wait lasts until the disconnected event has done its work.
        /// </summary>
        internal override void DisconnectClient(IPEndPoint localEndPoint, IPEndPoint remoteEndPoint)
        {
            if (remoteEndPoint == null)
            {
                return;
            }

            base.DisconnectClient(localEndPoint, remoteEndPoint);

            var wait = true;
            while (wait)
            {
                lock (_connectProcessEndpointsLockObject)
                {
                    wait = _connectProcessEndpoints.ContainsKey(remoteEndPoint);
                }

                // The short sleep between checks lets the disconnect handler's thread take the
                // lock.
                Thread.Sleep(1);
            }
        }

        /// <summary>
        /// Decodes the payload and reads only the command field first; the matching handler then
        /// deserializes the same JSON again into its specific command type. Any exception,
        /// including one from invalid JSON, goes out through the error event and does not propagate
        /// to the network layer.
        /// </summary>
        protected override void DataReceivedInternal(AccountData accountData, EndpointData endpointData, NetworkDataEventArgs e)
        {
            try
            {
                // Encoding is UTF-8
                string json = Encoding.UTF8.GetString(e.Data);
                var command = JsonConvert.DeserializeObject<Command>(json);
                // Only auth may arrive before a session exists. Any other command from a
                // connection without account or endpoint data is ignored, with no reply.
                if (command.command != "auth" && accountData == null)
                {
                    return;
                }
                if (command.command != "auth" && endpointData == null)
                {
                    return;
                }

                switch (command.command)
                {
                    case "auth":
                        ProcessCommandAuth(accountData, endpointData, e, json);
                        break;
                    case "get_bind":
                        ProcessCommandGetBind(accountData, endpointData, e);
                        break;
                    case "set_bind_ok":
                        ProcessCommandSetBindOk(accountData, endpointData, e, json);
                        break;
                    case "state":
                        ProcessCommandState(accountData, endpointData, e, json);
                        break;
                    case "error":
                        ProcessError(accountData, endpointData, e, json);
                        break;
                    case "end":
                        ProcessEnd(accountData, endpointData, e);
                        break;
                    // Recognised and ignored, so it isn't logged as unknown.
                    case "req_bind":
                        break;
                    default:
                        AppendLogMessage(new Flekosoft.Common.Logging.LogRecord("{0}: {1} Unknown command: {2}", Flekosoft.Common.Logging.LogRecordLevel.Error, InstanceName, e.RemoteEndPoint, command.command));
                        break;
                }
            }
            catch (ThreadAbortException) {  }
            catch(Exception ex)
            {
                OnErrorEvent(ex);
            }
        }
        /// <summary>
        /// Validates a login in order: a token must exist for this connection, the user must exist,
        /// the sign must match the hash of token and password, and any existing session must belong
        /// to the same device id. Each failure sends a login error and stops. On success it sends a
        /// login command carrying a reverse hash, registers or updates the device, and raises the
        /// login event.
        /// </summary>
        private void ProcessCommandAuth(AccountData accountData, EndpointData endpointData, NetworkDataEventArgs e, string json)
        {
            // Get associated random string (has to be done otherwise the other user could send another auth command
            // to other users with their login credentials to cause an user to logout)
            var randomString = string.Empty;
            lock (_connectProcessEndpointsLockObject)
            {
                if (_connectProcessEndpoints.ContainsKey(e.RemoteEndPoint))
                {
                    randomString = _connectProcessEndpoints[e.RemoteEndPoint].RandomString;
                }
            }
            // A connection with no stored token gets a login error. The error event is raised only
            // when account data was already present.
            if (string.IsNullOrEmpty(randomString))
            {
                // Error
                if (accountData != null)
                {
                    OnErrorEvent(new ArgumentException($"connectProcessEndpoints does not contain {e.RemoteEndPoint}"));
                }

                var commandString = JsonConvert.SerializeObject(new CommandLoginError("internal connection error"));
                var data = Encoding.UTF8.GetBytes(commandString);
                SendData(data, e.LocalEndPoint, e.RemoteEndPoint);
                return;
            }

            var commandAuth = JsonConvert.DeserializeObject<CommandAuth>(json);

            var account = Parent.Accounts.GetAccount(commandAuth.username);
            if (account == null)
            {
                var commandString = JsonConvert.SerializeObject(new CommandLoginError("User doesn't exist"));
                var data = Encoding.UTF8.GetBytes(commandString);
                SendData(data, e.LocalEndPoint, e.RemoteEndPoint);
                return;
            }
            // string.Equals compares ordinally and case-sensitively.
            if (!string.Equals(GetStraightHashString(randomString, account.Password), commandAuth.sign))
            {
                var commandString = JsonConvert.SerializeObject(new CommandLoginError("Incorrect password"));
                var data = Encoding.UTF8.GetBytes(commandString);
                SendData(data, e.LocalEndPoint, e.RemoteEndPoint);
                return;
            }
            if(account.IsLoggedOn)
            {
                // Same device logging in again: the old control connection is disconnected, and
                // DisconnectClient waits until its cleanup is done before login continues. A
                // different device is refused.
                if(account.EndpointData.DeviceId == commandAuth.device_id)
                {
                    DisconnectClient(account.EndpointData.ControlProtocolEndpointData.LocalIpEndPoint, account.EndpointData.ControlProtocolEndpointData.RemoteIpEndPoint);
                }
                else
                {
                    var commandString = JsonConvert.SerializeObject(new CommandLoginError("Already logged on on other device"));
                    var data = Encoding.UTF8.GetBytes(commandString);
                    SendData(data, e.LocalEndPoint, e.RemoteEndPoint);
                    return;
                }
            }

            // Sent back as rsign. A base helper computes it from the same token and password used
            // for the expected sign.
            var reverseHashString = GetReverseHashString(randomString, account.Password);

            var commandLogin = new CommandLogin(false, account.IsAdmin);
            commandLogin.events = account.Menu != null ? account.Menu : new Menu();
            commandLogin.rsign = reverseHashString;

            // With this flag the media address is sent as the literal text entered followed by the
            // port, for example entered:5000, in place of a configured host.
            if (Parent.UseControlAddressAsMediaAddress)
            {
                commandLogin.media_server = $"entered:{Parent.MediaProtocolPort}";
            }
            else
            {
                commandLogin.media_server = $"{Parent.MediaProtocolAddress}:{Parent.MediaProtocolPort}";
            }

            // Cleared so that only the seven entries below, taken from the account's button state,
            // are sent.
            commandLogin.buttons.Clear();
            commandLogin.buttons.Add("binding", account.ButtonsState.binding);
            commandLogin.buttons.Add("cameras", account.ButtonsState.cameras);
            commandLogin.buttons.Add("events", account.ButtonsState.events);
            commandLogin.buttons.Add("exit", account.ButtonsState.exit);
            commandLogin.buttons.Add("flash", account.ButtonsState.flash);
            commandLogin.buttons.Add("scanner", account.ButtonsState.scanner);
            commandLogin.buttons.Add("disconnect", account.ButtonsState.disconnect);

            var commandLoginString = JsonConvert.SerializeObject(commandLogin);
            var dataLogin = Encoding.UTF8.GetBytes(commandLoginString);
            SendData(dataLogin, e.LocalEndPoint, e.RemoteEndPoint);

            // Registers or reuses the device record for this user and device id with the control
            // endpoints. The time-zone offset from the auth message is then stored on it.
            var connection = Parent.GetOrAddDevice(commandAuth.username, commandAuth.device_id, e.LocalEndPoint, e.RemoteEndPoint, null, null);

            connection.GmtOffsetMs = commandAuth.time_zone_offset;

            OnLogInEvent(commandAuth.username, commandAuth.device_id, e.LocalEndPoint, e.RemoteEndPoint);

            AppendDebugLogMessage($"{InstanceName}: {e.RemoteEndPoint} Auth: {commandAuth.username}");
            // A disabled account still logs in; only a warning is written.
            if (!account.IsEnabled)
            {
                AppendLogMessage(new Flekosoft.Common.Logging.LogRecord(DateTime.Now, new List<string>() { $"Operator with login \"{account.Login}\": Disabled. Enable Operator to process video and events" }, Flekosoft.Common.Logging.LogRecordLevel.Warning));
            }
        }
        /// <summary>
        /// Sends the account's barcode string with the current Request number, then increments the
        /// counter, so the number in the matching set_bind_ok should equal Request - 1. Example:
        /// Request 1 is sent, the counter becomes 2, and a reply with request 1 passes the check.
        /// </summary>
        private void ProcessCommandGetBind(AccountData accountData, EndpointData endpointData, NetworkDataEventArgs e)
        {
            var commandSetBindString = JsonConvert.SerializeObject(new CommandSetBind(accountData.BarcodeString, endpointData.ControlProtocolEndpointData.Request, false, string.Empty));
            var data = Encoding.UTF8.GetBytes(commandSetBindString);
            SendData(data, e.LocalEndPoint, e.RemoteEndPoint);

            endpointData.ControlProtocolEndpointData.Request++;

            AppendDebugLogMessage($"{InstanceName}: {e.RemoteEndPoint} GetBind");
        }
        private void ProcessCommandSetBindOk(AccountData accountData, EndpointData endpointData, NetworkDataEventArgs e, string json)
        {
            var commandSetBindOk = JsonConvert.DeserializeObject<CommandSetBindOk>(json);
            // A mismatch is only reported as an error; nothing is resent or reset.
            if (commandSetBindOk.request != endpointData.ControlProtocolEndpointData.Request - 1)
            {
                OnErrorEvent(new Exception("Bind sequence failed"));
            }

            AppendDebugLogMessage($"{InstanceName}: {e.RemoteEndPoint} SetBindOk");
        }
        /// <summary>
        /// Stores the reported state, of which only the actual audio and video bitrates are copied.
        /// Every state message is answered with a GCore command carrying the current media-side
        /// video-receiver flag.
        /// </summary>
        private void ProcessCommandState(AccountData accountData, EndpointData endpointData, NetworkDataEventArgs e, string json)
        {
            var commandState = JsonConvert.DeserializeObject<CommandState>(json);
            endpointData.ControlProtocolEndpointData.State.Update(commandState);

            AppendDebugLogMessage($"{InstanceName}: {e.RemoteEndPoint} State: Battery {commandState.battery.level}, Charging: {commandState.battery.charging}");

            var commandGCoreString = JsonConvert.SerializeObject(new CommandGCore(endpointData.MediaProtocolEndpointData.HasVideoStreamReceiver));
            var dataGCore = Encoding.UTF8.GetBytes(commandGCoreString);
            SendData(dataGCore, e.LocalEndPoint, e.RemoteEndPoint);
        }
        private void ProcessError(AccountData accountData, EndpointData endpointData, NetworkDataEventArgs e, string json)
        {
            var commandError = JsonConvert.DeserializeObject<CommandError>(json);
            OnErrorEvent(new Exception($"SmartphoneConnect App Error: {commandError.logs}"));

            AppendDebugLogMessage($"{InstanceName}: {e.RemoteEndPoint} Error:{commandError.logs}");
        }
        /// <summary>
        /// Ends the session on the client's request. Raises the logout event if the endpoint has a
        /// username, disposes the endpoint data, removes the device by id and detaches it from the
        /// account.
        /// </summary>
        private void ProcessEnd(AccountData accountData, EndpointData endpointData, NetworkDataEventArgs e)
        {
            AppendDebugLogMessage($"{InstanceName}: {e.RemoteEndPoint} End");

            if (!string.IsNullOrEmpty(endpointData.Username))
            {
                OnLogOutEvent(endpointData.Username, endpointData.DeviceId, endpointData.ControlProtocolEndpointData.LocalIpEndPoint, endpointData.ControlProtocolEndpointData.RemoteIpEndPoint);
            }

            endpointData.Dispose();
            Parent.ConnectedDevices.Remove(endpointData.DeviceId);
            accountData.EndpointData = null;
        }

        #endregion

        #region Events

        /// <summary>
        /// Raised after a successful auth with the user, device id and control endpoints. An info
        /// line is logged after the handlers run.
        /// </summary>
        public event EventHandler<UserLogInEventArgs> LogInEvent;
        protected void OnLogInEvent(string userName, string deviceId, EndPoint localEndPoint, EndPoint remoteEndPoint)
        {
            LogInEvent?.Invoke(this, new UserLogInEventArgs(userName, deviceId, localEndPoint, remoteEndPoint));

            AppendLogMessage(new Flekosoft.Common.Logging.LogRecord(DateTime.Now, new List<string>() { $"{this}: Logged in: {userName}" }, Flekosoft.Common.Logging.LogRecordLevel.Info));
        }

        /// <summary>
        /// Raised on an end command. It reuses the login event-args type.
        /// </summary>
        public event EventHandler<UserLogInEventArgs> LogOutEvent;
        protected void OnLogOutEvent(string userName, string deviceId, EndPoint localEndPoint, EndPoint remoteEndPoint)
        {
            LogOutEvent?.Invoke(this, new UserLogInEventArgs(userName, deviceId, localEndPoint, remoteEndPoint));

            AppendLogMessage(new Flekosoft.Common.Logging.LogRecord(DateTime.Now, new List<string>() { $"{this}: Logged out: {userName}" }, Flekosoft.Common.Logging.LogRecordLevel.Info));
        }

        #endregion

        #region IDisposable

        /// <summary>
        /// Stops the poller first: cancels the token and waits without a timeout for the thread to
        /// signal. The token source and handle are therefore disposed only after the thread is done
        /// with them. If the thread has already ended, the wait is skipped.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_mediaStreamCheckThread != null && _mediaStreamCheckThread.IsAlive)
                {
                    _cancellationTokenSource.Cancel();
                    _threadFinishedWaitHandle.WaitOne(Timeout.Infinite);
                }

                _cancellationTokenSource.Dispose();
                _threadFinishedWaitHandle?.Dispose();

                // Nulling the events drops all subscriber references.
                LogInEvent = null;
                LogOutEvent = null;
            }

            // Call base method
            base.Dispose(disposing);
        }

        #endregion
    }
}
