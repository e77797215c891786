using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Logistream.Common.Actions;

namespace Logistream.Plugin.ExternalSystem.MobileCam.Server
{
    /// <summary>Blocks until an ActionEventStart with the awaited device id and id arrives on the action bus, or until the timeout.
    /// A wait for an event that started within the timeout before the wait began (its ActionEventStart came before the waiter
    /// subscribed) ends at once.</summary>
    internal class EventStartedWaiter : IActionHandler
    {
        private readonly object _lockObject = new object();
        private ManualResetEvent _startedWaitHandle;
        private string _deviceId;
        private uint _id;

        public void WaitForEvent(string deviceId, uint id, int timeoutMs)
        {
            if (timeoutMs <= 0) return;
            DateTime since = DateTime.Now.AddMilliseconds(-timeoutMs);

            lock (_lockObject)
            {
                _deviceId = deviceId;
                _id = id;
                _startedWaitHandle = new ManualResetEvent(false);
            }

            ActionDispatcher.Instance.Subscribe(this, new List<ActionType> { ActionType.ActionEventStart }.AsReadOnly());
            try
            {
                if (!StartedEvents.Instance.WasStarted(deviceId, id, since)) _startedWaitHandle.WaitOne(timeoutMs);
            }
            finally
            {
                ActionDispatcher.Instance.Unsubscribe(this);
                lock (_lockObject)
                {
                    _startedWaitHandle.Dispose();
                    _startedWaitHandle = null;
                }
            }
        }

        public void HandleAction(IAction action)
        {
            if (action is ActionEventStart eventStart && eventStart.DeviceId == _deviceId && eventStart.Id == _id)
            {
                lock (_lockObject)
                {
                    _startedWaitHandle?.Set();
                }
            }
        }

        /// <summary>Remembers the events started in the last minute.</summary>
        private sealed class StartedEvents : IActionHandler
        {
            internal static readonly StartedEvents Instance = new StartedEvents();
            private readonly Dictionary<string, DateTime> _started = new Dictionary<string, DateTime>();

            private StartedEvents()
            {
                ActionDispatcher.Instance.Subscribe(this, new List<ActionType> { ActionType.ActionEventStart }.AsReadOnly());
            }

            public void HandleAction(IAction action)
            {
                if (!(action is ActionEventStart eventStart)) return;
                lock (_started)
                {
                    foreach (var old in _started.Where(p => p.Value < DateTime.Now.AddMinutes(-1)).Select(p => p.Key).ToList()) _started.Remove(old);
                    _started[eventStart.DeviceId + " " + eventStart.Id] = DateTime.Now;
                }
            }

            internal bool WasStarted(string deviceId, uint id, DateTime since)
            {
                lock (_started) return _started.TryGetValue(deviceId + " " + id, out DateTime time) && time >= since;
            }
        }
    }
}
