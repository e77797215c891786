/*
 * Stands in for the PLC part of the video-management vendor's client SDK: a PLC subscribes to
 * action codes on its server, sends actions as bytes and receives the server's notifications
 * (actions of other clients, its own included) through PLCCallback on its own callback thread.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;
using Gng;

namespace ALVEZO.Ellevia.Wrapper.DBI
{
    public partial class GngPlcNotification
    {
        /// <summary>
        /// Builds a notification over a new native record holding the type and the action bytes.
        /// </summary>
        internal static unsafe GngPlcNotification Create(GngPlcNotificationType type, byte[] action)
        {
            TGngPlcNotification* record = (TGngPlcNotification*)Marshal.AllocHGlobal(sizeof(TGngPlcNotification));
            record->NotificationType = (int)type;
            record->ActionSize = action?.Length ?? 0;
            record->ActionData = null;
            if (action != null && action.Length > 0)
            {
                record->ActionData = (byte*)Marshal.AllocHGlobal(action.Length);
                Marshal.Copy(action, 0, new IntPtr(record->ActionData), action.Length);
            }
            return new GngPlcNotification(record);
        }

        internal static unsafe void ReleaseHandle(IntPtr handle)
        {
            TGngPlcNotification* record = (TGngPlcNotification*)handle;
            if (record == null)
            {
                return;
            }
            if (record->ActionData != null)
            {
                Marshal.FreeHGlobal(new IntPtr(record->ActionData));
            }
            Marshal.FreeHGlobal(handle);
        }

        public unsafe GngPlcNotificationType GetNotificationType()
        {
            if (this.m_NativeGngPlcNotificationHandle == null)
            {
                throw new ObjectDisposedException(nameof(GngPlcNotification));
            }
            return (GngPlcNotificationType)this.m_NativeGngPlcNotificationHandle->NotificationType;
        }

        /// <summary>
        /// The action of an Action notification as bytes (GngAction.Create reads them), else null.
        /// </summary>
        public unsafe byte[] GetAction()
        {
            TGngPlcNotification* record = this.m_NativeGngPlcNotificationHandle;
            if (record == null || record->NotificationType != (int)GngPlcNotificationType.Action || record->ActionData == null)
            {
                return null;
            }
            byte[] action = new byte[record->ActionSize];
            Marshal.Copy(new IntPtr(record->ActionData), action, 0, action.Length);
            return action;
        }
    }

    public class GngPLCWrapper : IDisposable
    {
        private readonly GngServer _server;
        private readonly HashSet<int> _subscribedCodes = new HashSet<int>();
        private readonly object _lock = new object();
        private BlockingCollection<GngPlcNotification> _queue;
        private Thread _callbackThread;
        private bool _disposed;

        internal GngPLCWrapper(GngServer server)
        {
            this._server = server;
        }

        public event EventHandler<PLCCallbackEventArgs> PLCCallback;

        /// <summary>
        /// Opens the push callback: from now on the server's notifications are raised as PLCCallback.
        /// </summary>
        public void OpenPushCallback()
        {
            lock (this._lock)
            {
                if (this._queue != null)
                {
                    return;
                }
                var queue = new BlockingCollection<GngPlcNotification>();
                this._queue = queue;
                this._callbackThread = new Thread(() => this.CallbackLoop(queue)) { IsBackground = true, Name = "PLC callback" };
                this._callbackThread.Start();
            }
            this._server.StandIn?.AddPlc(this);
        }

        public void CloseCallback()
        {
            BlockingCollection<GngPlcNotification> queue;
            Thread thread;
            lock (this._lock)
            {
                queue = this._queue;
                thread = this._callbackThread;
                this._queue = null;
                this._callbackThread = null;
            }
            this._server.StandIn?.RemovePlc(this);
            if (queue == null)
            {
                return;
            }
            queue.CompleteAdding();
            if (thread != Thread.CurrentThread)
            {
                thread.Join(5000);
            }
        }

        public bool SubscribeActions(int[] actionCodes)
        {
            if (actionCodes == null)
            {
                return false;
            }
            lock (this._lock)
            {
                this._subscribedCodes.UnionWith(actionCodes);
            }
            return true;
        }

        public bool UnsubscribeAll()
        {
            lock (this._lock)
            {
                this._subscribedCodes.Clear();
            }
            return true;
        }

        /// <summary>
        /// Sends an action (its bytes, as GngAction gives them) to the server, which hands it on
        /// to every PLC subscribed to its code.
        /// </summary>
        public bool SendAction(byte[] action)
        {
            if (this._disposed || action == null || !this._server.IsConnected)
            {
                return false;
            }
            return this._server.StandIn.ReceiveAction(action, this._server.UserName);
        }

        internal bool IsSubscribed(int actionCode)
        {
            lock (this._lock)
            {
                return this._subscribedCodes.Contains(actionCode);
            }
        }

        internal void Notify(GngPlcNotificationType type, byte[] action)
        {
            lock (this._lock)
            {
                if (this._queue == null || this._queue.IsAddingCompleted)
                {
                    return;
                }
                this._queue.Add(GngPlcNotification.Create(type, action));
            }
        }

        private void CallbackLoop(BlockingCollection<GngPlcNotification> queue)
        {
            foreach (GngPlcNotification notification in queue.GetConsumingEnumerable())
            {
                try
                {
                    this.PLCCallback?.Invoke(this, new PLCCallbackEventArgs(notification));
                }
                catch (Exception)
                {
                    // An exception in a client's callback does not end the callback thread.
                }
                finally
                {
                    notification.Dispose();
                }
            }
        }

        public void Dispose()
        {
            if (this._disposed)
            {
                return;
            }
            this.CloseCallback();
            this._disposed = true;
        }
    }
}
