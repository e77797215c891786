using System.Collections.Generic;
using System.Threading;
using Logistream.Common.Actions;

namespace Logistream.Plugin.ExternalSystem.MobileCam.Server
{
    /// <summary>Blocks until an ActionEventStart with the awaited device id and id arrives on the action bus, or until the timeout.</summary>
    internal class EventStartedWaiter : IActionHandler
    {
        private readonly object _lockObject = new object();
        private ManualResetEvent _startedWaitHandle;
        private string _deviceId;
        private uint _id;

        public void WaitForEvent(string deviceId, uint id, int timeoutMs)
        {
            if (timeoutMs <= 0) return;

            lock (_lockObject)
            {
                _deviceId = deviceId;
                _id = id;
                _startedWaitHandle = new ManualResetEvent(false);
            }

            ActionDispatcher.Instance.Subscribe(this, new List<ActionType> { ActionType.ActionEventStart }.AsReadOnly());
            try
            {
                _startedWaitHandle.WaitOne(timeoutMs);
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
    }
}
