/*
 * Queues actions from any thread and delivers them on one background thread to subscribed
 * handlers. DispatchAction enqueues an action and sets a manual-reset event. The worker waits on
 * that event in 100 ms slices, dequeues one action per wake-up, and resets the event only when the
 * queue is empty. Delivery compares the action's exact runtime type with each handler's subscribed
 * ActionType list. A broadcast then goes to every match, and a directed action goes only to the
 * handler equal to its receiver. The handler table is guarded by a lock and copied before each
 * delivery.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using Flekosoft.Common;

namespace Logistream.Common.Actions
{
    public class ActionDispatcher : ErrorNotifyDisposableBase
    {
        /// <summary>
        /// Shared process-wide dispatcher; constructing it starts its worker thread at once.
        /// </summary>
        public static ActionDispatcher Instance { get; } = new ActionDispatcher();

        private readonly Thread _handleThread;
        private readonly ConcurrentQueue<IAction> _actions = new ConcurrentQueue<IAction>();
        /// <summary>
        /// Manual-reset, so it stays signalled while items remain; the worker takes one item per
        /// wait and loops back for the next.
        /// </summary>
        private readonly EventWaitHandle _queueWaitHandle = new EventWaitHandle(false, EventResetMode.ManualReset);
        private readonly CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();
        /// <summary>
        /// Set by the worker as it leaves its loop, so Dispose can block until the loop has
        /// finished.
        /// </summary>
        private readonly EventWaitHandle _threadFinishedWaitHandle = new EventWaitHandle(false, EventResetMode.ManualReset);

        /// <summary>
        /// Maps each handler to the action types it accepts; a handler appears at most once,
        /// because Subscribe replaces an existing entry.
        /// </summary>
        private readonly Dictionary<IActionHandler, List<ActionType>> _handlers = new Dictionary<IActionHandler, List<ActionType>>();
        private readonly object _handlersSyncObject = new object();

        public ActionDispatcher(): base("Action dispatcher")
        {
            // Background thread, so a dispatcher that is never disposed does not keep the process
            // alive.
            _handleThread = new Thread(HandleThread) { IsBackground = true };
            _handleThread.Start(_cancellationTokenSource.Token);
        }

        /// <summary>
        /// The cancellation token arrives as the thread start argument. Exceptions from handlers
        /// are reported through OnErrorEvent and the loop continues; only cancellation or a thread
        /// abort ends it.
        /// </summary>
        protected virtual void HandleThread(object o)
        {
            var cancellationToken = (CancellationToken)o;
            while (true)
            {
                try
                {
                    // Waiting on a closed handle would throw, so the wait is skipped once the
                    // handle is closed.
                    if (_queueWaitHandle.SafeWaitHandle.IsClosed)
                    {
                        continue;
                    }
                    // The 100 ms timeout bounds how long a cancellation request goes unnoticed
                    // while the queue is idle.
                    if (_queueWaitHandle.WaitOne(100))
                    {
                        if (_actions.TryDequeue(out var action))
                        {
                            ProcessMessage(action);
                        }

                        if (_actions.IsEmpty)
                        {
                            if (!_queueWaitHandle.SafeWaitHandle.IsClosed)
                            {
                                // Reset, then check again. An enqueue landing between the
                                // emptiness test and Reset would otherwise leave an item queued
                                // with the event cleared until the next DispatchAction.
                                _queueWaitHandle.Reset();
                                if (!_actions.IsEmpty) _queueWaitHandle.Set();
                            }
                        }
                    }

                    cancellationToken.ThrowIfCancellationRequested();
                }
                catch (OperationCanceledException)
                {
                    break;
                }
                catch (ThreadAbortException)
                {
                    break;
                }
                catch (Exception e)
                {
                    OnErrorEvent(e);
                }
            }

            _threadFinishedWaitHandle.Set();
        }

        /// <summary>
        /// Callable from any thread. After Dispose the action is still enqueued, but no worker
        /// remains to take it.
        /// </summary>
        public void DispatchAction(IAction action)
        {
            _actions.Enqueue(action);
            if (!_queueWaitHandle.SafeWaitHandle.IsClosed)
            {
                _queueWaitHandle?.Set();
            }
        }

        /// <summary>
        /// Runs on the worker thread, so every HandleAction call runs there too, one action at a
        /// time and in queue order.
        /// </summary>
        private void ProcessMessage(IAction action)
        {
            Dictionary<IActionHandler, List<ActionType>> handlersCopy;

            lock (_handlersSyncObject)
            {
                // The snapshot is taken under the lock, so Subscribe and Unsubscribe can run
                // during delivery without changing the dictionary being enumerated; such changes
                // apply from the next action.
                handlersCopy = new Dictionary<IActionHandler, List<ActionType>>(_handlers);
            }
            foreach (var handler in handlersCopy)
            {
                var foundMatch = false;

                var type =action.GetType();

                foreach (var actionType in handler.Value)
                {
                    // Exact Type comparison: an ActionMobileCamEvent does not match an entry whose
                    // type is ActionMobileCamLocation, even though it derives from it.
                    if (actionType.Type == type)
                    {
                        foundMatch = true;
                        break;
                    }
                }

                if (foundMatch)
                {
                    // Broadcast: every handler whose list matches the type gets the action.
                    if (action.Receiver == null)
                    {
                        handler.Key.HandleAction(action);
                        AppendDebugLogMessage($"{this}: Broadcast action dispatched: {action} Sender: {action.Sender} Receiver: {handler.Key}");
                    }
                    else if(handler.Key.Equals(action.Receiver))
                    {
                        // Directed: only the handler that Equals the receiver gets it; other
                        // subscribers of the same type skip it.
                        handler.Key.HandleAction(action);
                        AppendDebugLogMessage($"{this}: Direct action dispatched: {action} Sender: {action.Sender} Receiver: {handler.Key}");
                    }
                }
            }
        }

        public void Subscribe(IActionHandler handler)
        {
            // Subscribes the handler to the full ActionType.List.
            Subscribe(handler, ActionType.List);
        }

        /// <summary>
        /// Subscribing an already known handler replaces its previous type list instead of merging
        /// with it. The entries are copied, so later changes to subscribeList have no effect.
        /// </summary>
        public void Subscribe(IActionHandler handler, ReadOnlyCollection<ActionType> subscribeList)
        {
            lock (_handlersSyncObject)
            {

                if (!_handlers.ContainsKey(handler))
                {
                    _handlers.Add(handler, new List<ActionType>(subscribeList));
                }
                else
                {
                    _handlers[handler].Clear();
                    _handlers[handler].AddRange(subscribeList);
                }

                var message = $"{this}: Handler registred: {handler} Actions: ";
                foreach (var actionType in subscribeList)
                {
                    message += actionType.Name + " ";
                }

                AppendDebugLogMessage(message);
            }
        }


        /// <summary>
        /// A handler that is not registered is ignored.
        /// </summary>
        public void Unsubscribe(IActionHandler handler)
        {
            lock (_handlersSyncObject)
            {
                if (_handlers.ContainsKey(handler))
                {
                    _handlers.Remove(handler);
                    AppendDebugLogMessage($"{this}: Handler removed: {handler}");
                }
            }
        }

        /// <summary>
        /// Order matters. Handlers are cleared first, then the worker is cancelled and awaited, and
        /// only then are the token source and wait handles disposed, so the worker never uses a
        /// disposed handle while it runs. Dispose blocks until the handler call in progress
        /// returns.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                lock (_handlersSyncObject)
                {
                    _handlers.Clear();
                }

                if (_handleThread != null)
                {
                    if (_handleThread.IsAlive)
                    {
                        _cancellationTokenSource.Cancel();
                        _threadFinishedWaitHandle.WaitOne();
                    }
                }

                _cancellationTokenSource.Dispose();

                _threadFinishedWaitHandle?.Dispose();

                _queueWaitHandle?.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
