// Stand-in for the maker's base library Flekosoft.Common (not available from any registry),
// written from its callers in this repository.
using System;

namespace Flekosoft.Common.Logging
{
    /// <summary>
    /// The process-wide log. Records are written to standard error (standard output is left to
    /// the programs' own data).
    /// </summary>
    public class Logger
    {
        public static Logger Instance { get; } = new Logger();

        private readonly object _syncObject = new object();

        public void AppendLog(LogRecord record)
        {
            if (record == null) return;
            lock (_syncObject)
            {
                Console.Error.WriteLine(record.ToString());
            }
        }
    }
}
