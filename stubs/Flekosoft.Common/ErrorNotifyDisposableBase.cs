// Stand-in for the maker's base library Flekosoft.Common (not available from any registry),
// written from its callers in this repository.
using System;
using System.Collections.Generic;
using System.IO;
using Flekosoft.Common.Logging;

namespace Flekosoft.Common
{
    /// <summary>
    /// Base of the library's objects: a name (also its ToString), a log level that filters its own
    /// log records (written through Logger.Instance), an error event, and the dispose pattern.
    /// </summary>
    public abstract class ErrorNotifyDisposableBase : IDisposable
    {
        protected ErrorNotifyDisposableBase() : this(string.Empty)
        {
        }

        protected ErrorNotifyDisposableBase(string instanceName)
        {
            InstanceName = instanceName ?? string.Empty;
        }

        public string InstanceName { get; protected set; }

        public LogRecordLevel LogLevel { get; set; } = LogRecordLevel.Info;

        public bool IsDisposed { get; private set; }

        public event EventHandler<ErrorEventArgs> ErrorEvent;

        protected void OnErrorEvent(Exception exception)
        {
            AppendExceptionLogMessage(exception);
            ErrorEvent?.Invoke(this, new ErrorEventArgs(exception));
        }

        public void AppendLogMessage(LogRecord record)
        {
            if (record == null || LogLevel == LogRecordLevel.Off || record.Type < LogLevel)
            {
                return;
            }
            Logger.Instance.AppendLog(record);
        }

        public void AppendDebugLogMessage(string message)
        {
            AppendLogMessage(new LogRecord(DateTime.Now, new List<string> { message }, LogRecordLevel.Debug));
        }

        public void AppendExceptionLogMessage(Exception exception)
        {
            if (exception == null) return;
            var lines = new List<string> { $"{this}: Exception: {exception.GetType().Name}: {exception.Message}" };
            if (exception.StackTrace != null)
            {
                lines.AddRange(exception.StackTrace.Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries));
            }
            AppendLogMessage(new LogRecord(DateTime.Now, lines, LogRecordLevel.Error));
        }

        public override string ToString()
        {
            return InstanceName;
        }

        public void Dispose()
        {
            if (IsDisposed) return;
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                ErrorEvent = null;
            }
            IsDisposed = true;
        }
    }
}
