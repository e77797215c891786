/*
 * Common base of the Velrodex objects (servers, channels, live streams, off-screen viewers): the
 * server type, the culture used for formatting on worker threads, property change notification,
 * error reporting and the dispose pattern.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace Integration.Velrodex.Common
{
    public abstract class GBase : INotifyPropertyChanged, IDisposable
    {
        protected GBase(GType type)
        {
            GType = type;
            CultureInfo = CultureInfo.CurrentCulture;
        }

        public GType GType { get; }

        public CultureInfo CultureInfo { get; set; }

        public bool Disposed { get; private set; }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public event EventHandler<GeneralErrorEventArgs> ErrorEvent;

        protected void OnErrorEvent(Exception exception)
        {
            Logger.AppendException(exception);
            ErrorEvent?.Invoke(this, new GeneralErrorEventArgs(DateTime.Now, exception));
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                PropertyChanged = null;
                ErrorEvent = null;
            }
            Disposed = true;
        }
    }
}
