using System;
using System.Diagnostics;

namespace Integration.Velrodex.Common
{
    /// <summary>
    /// Writes exceptions of the Velrodex library to the trace listeners, one record per exception.
    /// </summary>
    public static class Logger
    {
        public static void AppendException(Exception exception)
        {
            Trace.WriteLine($"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} Integration.Velrodex: {exception}");
        }
    }
}
