/*
 * Abstract base for a server connection. It keeps the connection in step with the Started flag by
 * running a background loop. Once StartConectionThread has run the loop, it wakes about once a
 * second. While Started is false it disconnects, and while Started is true but Connected is false
 * it raises ReconnectingEvent and calls ConnectToServer. Derived classes do the actual connecting.
 * They set Connected and ConnectionResult, fill Channels and raise the events through the
 * protected On methods. Dispose stops the loop before it disposes the channels and drops the
 * subscribers.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Threading;
using Integration.Velrodex.Common.Properties;

namespace Integration.Velrodex.Common
{
    public abstract class GServer : GBase
    {
        protected GServer(GType type, string address, string userName, string password) : base(type)
        {
            CultureInfo = CultureInfo.CurrentCulture;
            Address = address;
            UserName = userName;
            Password = password;
            Connected = false;
            Started = false;
            ConnectionResult = GConnectResult.NotConnected;
            // The loop is only wired here; it does not run until StartConectionThread is called.
            _connectWorker.DoWork += ConnectWorkerDoWork;
            _connectWorker.WorkerSupportsCancellation = true;
        }

        public string Address { get; }
        public string UserName { get; }
        public string Password { get; }

        private bool _started;

        public bool Connected { get; protected set; }

        /// <summary>
        /// PropertyChanged is raised only when the value really changes; the loop reads this flag
        /// on its next pass.
        /// </summary>
        public bool Started
        {
            get { return _started; }
            set
            {
                if (_started != value)
                {
                    _started = value;
                    OnPropertyChanged(nameof(Started));
                }
            }
        }

        private GConnectResult _connectionResult;
        public GConnectResult ConnectionResult
        {
            get { return _connectionResult; }
            protected set
            {
                if (_connectionResult != value)
                {
                    _connectionResult = value;
                    OnPropertyChanged(nameof(ConnectionResult));
                }
            }
        }

        /// <summary>
        /// Вызывающая функция должна обеспечить блокировку
        /// </summary>
        protected void StartConectionThread()
        {
            // BackgroundWorker throws InvalidOperationException if RunWorkerAsync is called while
            // the worker is still busy.
            _connectWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Manual reset: once the loop has signalled that it has ended, every later wait returns at
        /// once.
        /// </summary>
        EventWaitHandle _connectThreadFinishedWh = new EventWaitHandle(false, EventResetMode.ManualReset);

        private readonly BackgroundWorker _connectWorker = new BackgroundWorker();

        private void ConnectWorkerDoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker worker = sender as BackgroundWorker;
            // The worker runs on a pool thread, so the culture is copied from the object to keep
            // formatting in line with the thread that created it.
            Thread.CurrentThread.CurrentCulture = CultureInfo;
            Thread.CurrentThread.CurrentUICulture = CultureInfo;

            while (true)
            {
                // The one-second pause is split into ten 100 ms sleeps, so cancellation is noticed
                // within about 100 ms.
                for (int i = 0; i < 10; i++)
                {
                    Thread.Sleep(100);
                    if (worker.CancellationPending)
                    {
                        e.Cancel = true;
                        // This is the only place the loop signals that it has finished; Dispose
                        // waits on this signal.
                        _connectThreadFinishedWh.Set();
                        return;
                    }
                }

                if (!Started)
                {
                    if (Connected)
                    {
                        DisconnectFromServer();
                    }
                }
                else if (!Connected)
                {
                    try
                    {
                        if (!Disposed)
                        {
                            OnReconnectingEvent();
                            // The return value is ignored; only the Connected flag set by the
                            // derived class decides whether the next pass tries again.
                            ConnectToServer(Address, UserName, Password);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Exceptions are reported and the loop keeps going, so a failed connect is
                        // retried about one second later.
                        OnErrorEvent(ex);
                    }
                }
            }
        }

        protected readonly List<GMediaChannel> Channels = new List<GMediaChannel>();

        protected abstract bool ConnectToServer(string address, string userName, string password);

        protected abstract void DisconnectFromServer();

        protected abstract void FillMediaChannelsList();

        /// <summary>
        /// Only empties the list; the removed channels are not disposed here.
        /// </summary>
        protected void ClearMediaChannelsList()
        {
            Channels.Clear();
        }

        /// <summary>
        /// Вызывающая функция должна обеспечить блокировку
        /// </summary>
        public bool ContainsChannel(long globalId)
        {
            // A linear search by GlobalNumber (not ChannelId); it returns true on the first match.
            foreach (GMediaChannel channel in Channels)
            {
                if (channel.GlobalNumber == globalId)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Same search as ContainsChannel; it returns the first channel with that GlobalNumber, or
        /// null.
        /// </summary>
        public GMediaChannel GetChannelByGlobalId(long globalId)
        {
            foreach (GMediaChannel channel in Channels)
            {
                if (channel.GlobalNumber == globalId)
                {
                    return channel;
                }
            }
            return null;
        }

        /// <summary>
        /// AsReadOnly wraps the live list rather than copying it, so callers see later changes to
        /// Channels.
        /// </summary>
        public ReadOnlyCollection<GMediaChannel> MediaChannels => Channels.AsReadOnly();

        /// <param name="action">-дурацкий текстовый язык Геутбрюка</param>
        public abstract bool SendAction(string action);

        public abstract bool SendAction_SensorVideoAlarm(GMediaChannel channel, int left, int bottom, int right, int top, int objId, int maxX, int maxY, int adCell);
        public abstract bool SendAction_VideoResult(DateTime dateTime, System.Drawing.Color color, GMediaChannel channel, string cameraPid, string personName);

        public bool SendAction_ViewerTextOutput(int id, string msg)
        {
            // id is cast to uint, so negative ids become large unsigned values (for example -1
            // becomes 4294967295); msg is inserted as is between quotes. Example: id 3, "Hi" gives
            // ViewerTextOutput (3, "Hi").
            string action = $"ViewerTextOutput ({(uint)id}, \"{msg}\")";
            return SendAction(action);
        }

        public bool SendAction_CameraRAWOutput(int id, string msg)
        {
            // Same pattern as above but without spaces: id 3, "Hi" gives CameraRawOutput(3,"Hi").
            string action = $"CameraRawOutput({(uint)id},\"{msg}\")";
            return SendAction(action);
        }

        public abstract ReadOnlyCollection<GDataBaseData> GetDataBaseData(string sqlRequest, int maxDataRecords);

        /// <summary>
        /// Возвращает 1гл.ном камеры по имени события (типа NewPalette1)
        /// </summary>
        /// <param name="action">имя события (целиком - типа NewPalette1)</param>
        public abstract int FindEventChannelGlobalNumByAction(string action);


        public event EventHandler<CustomActionReceivedEventArgs> CustomActionReceivedEvent;

        protected void OnCustomActionReceivedEvent(string stringPar, long intPar)
        {
            CustomActionReceivedEvent?.Invoke(this, new CustomActionReceivedEventArgs(stringPar, intPar));
        }

        public event EventHandler<LogBarcodeDataReceivedEventArgs> LogBarcodeDataReceivedEvent;

        protected void OnLogBarcodeDataReceivedEvent(long areaId, string areaName, string barcode, GMediaChannel channel, 
                                                     long hash, string item, string order, string scanner, string shipment, 
                                                     DateTimeOffset timeStamp)
        {
            LogBarcodeDataReceivedEvent?.Invoke(this, new LogBarcodeDataReceivedEventArgs(areaId, areaName, barcode, channel, hash,
                                                                                          item, order, scanner, shipment, timeStamp));
        }


        public event EventHandler<EventStartedEventArgs> EventStartedEvent;

        protected void OnEventStartedEvent(ReadOnlyCollection<GDataBaseData> data)
        {
            EventStartedEvent?.Invoke(this, new EventStartedEventArgs(data));
        }


        public event EventHandler SetupChanged;

        protected void OnSetupChanged()
        {
            SetupChanged?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler ConnectedEvent;

        protected void OnConnectedEvent()
        {
            ConnectedEvent?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler<ConnectionFailEventArgs> ConnectionFailEvent;

        protected void OnConnectionFailEvent(GConnectResult result)
        {
            ConnectionFailEvent?.Invoke(this, new ConnectionFailEventArgs(result));
        }

        public event EventHandler DisconnectedEvent;

        protected void OnDisconnectedEvent()
        {
            DisconnectedEvent?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler ReconnectingEvent;

        protected void OnReconnectingEvent()
        {
            ReconnectingEvent?.Invoke(this, EventArgs.Empty);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_connectWorker != null)
                {
                    // Cancel first, then block until a running loop signals its exit, so connect
                    // and disconnect calls from the loop cannot overlap the disposal below. A loop
                    // that was never started signals nothing, so there is nothing to wait for.
                    _connectWorker.CancelAsync();
                    if (_connectThreadFinishedWh != null)
                    {
                        if (!_connectWorker.IsBusy || _connectThreadFinishedWh.WaitOne(Timeout.Infinite))
                        {
                            _connectWorker.Dispose();
                        }
                    }
                }

                if (_connectThreadFinishedWh != null)
                {
                    // Setting the handle before closing it releases any other waiter; the field is
                    // then nulled, which makes a second Dispose skip this block.
                    _connectThreadFinishedWh.Set();
                    _connectThreadFinishedWh.Close();
                    _connectThreadFinishedWh = null;
                }

                // Each channel disposes its live stream as well.
                foreach (GMediaChannel channel in Channels)
                {
                    channel.Dispose();
                }

                CustomActionReceivedEvent = null;
                SetupChanged = null;

                LogBarcodeDataReceivedEvent = null;
                ConnectionFailEvent = null;
                ConnectedEvent = null;
                DisconnectedEvent = null;
                ReconnectingEvent = null;
            }
            base.Dispose(disposing);
        }
    }
}
