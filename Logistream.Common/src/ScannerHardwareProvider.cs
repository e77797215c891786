/*
 * Base for scanner hardware entities that turn raw reads into ScannedDataEvent notifications and
 * report connection changes. The three SendNewScannedDataInternal overloads funnel into the last
 * one. That overload drops data while the entity is disabled, otherwise logs it and raises the
 * event with or without a location. Connection events are raised before their log lines are
 * written.
 */
using System;
using System.Collections.Generic;
using Flekosoft.Common.Logging;
using Logistream.Common.Interfaces;
using Logistream.Common.Plugins;

namespace Logistream.Common
{
    public abstract class ScannerHardwareProvider : Entity, IScannerHardwareProvider
    {
        protected ScannerHardwareProvider(Guid guid, bool isClientSide, string instanceName, IPlugin parentPlugin) : base(guid, isClientSide, instanceName)
        {
            ParentPlugin = parentPlugin;
            Name = instanceName;
        }

        public event EventHandler<ScannedDataEventArgs> ScannedDataEvent;

        protected void SendNewScannedDataInternal(string newData)
        {
            // Defaults: message id 0 and an empty device id.
            SendNewScannedDataInternal(newData,0,string.Empty);
        }

        protected void SendNewScannedDataInternal(string newData, uint messageId, string deviceId)
        {
            // A null location yields event args whose Location is null.
            SendNewScannedDataInternal(newData, messageId, deviceId, null);
        }

        protected void SendNewScannedDataInternal(string newData, uint messageId, string deviceId, Location location)
        {
            // A disabled provider discards scans without logging them or raising the event.
            if (!IsEnabled)
            {
                return;
            }
            AppendLogMessage(new LogRecord(DateTime.Now, new List<string>{$"{this}: New scanned data: {newData}"}, LogRecordLevel.Normal));

            if (location == null)
            {
                ScannedDataEvent?.Invoke(this, new ScannedDataEventArgs(newData, messageId, deviceId));
            }
            else
            {
                ScannedDataEvent?.Invoke(this, new ScannedDataEventArgs(newData, messageId, deviceId, location.DateTime, location.Longitude, location.Latitude, location.Altitude, location.Vertical, location.Bearing, location.Speed));
                
            }
        }

        public event EventHandler DisconnectedEvent;

        protected void OnDisconnectedEvent()
        {
            DisconnectedEvent?.Invoke(this, EventArgs.Empty);
            AppendLogMessage(new LogRecord(DateTime.Now, new List<string> { $"{this}: Disconnected" }, LogRecordLevel.Info));

        }

        public event EventHandler ConnectedEvent;

        protected void OnConnectedEvent()
        {
            ConnectedEvent?.Invoke(this, EventArgs.Empty);
            AppendLogMessage(new LogRecord(DateTime.Now, new List<string> { $"{this}: Connected" }, LogRecordLevel.Info));
        }

        protected override void Dispose(bool disposing)
        {
            // Clears all three events, so subscribers are released before the base dispose runs.
            if (disposing)
            {
                ConnectedEvent = null;
                DisconnectedEvent = null;
                ScannedDataEvent = null;
            }

            base.Dispose(disposing);
        }

        /// <inheritdoc />
        public IPlugin ParentPlugin { get; }

        /// <summary>
        /// Abstract; each provider defines what state it sends.
        /// </summary>
        public abstract void SendState();
    }
}
