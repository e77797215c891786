// Stand-in for the maker's base library Flekosoft.Common (not available from any registry),
// written from its callers in this repository.
using System;
using System.Collections.Generic;

namespace Flekosoft.Common.Logging
{
    /// <summary>One log entry: its time, its text lines and its level.</summary>
    public class LogRecord
    {
        public LogRecord(DateTime dateTime, List<string> logStrings, LogRecordLevel type)
        {
            DateTime = dateTime;
            LogStrings = logStrings ?? new List<string>();
            Type = type;
        }

        public LogRecord(string format, LogRecordLevel type, params object[] args)
            : this(DateTime.Now, new List<string>((args == null || args.Length == 0 ? format : string.Format(format, args)).Split(new[] { "\r\n", "\n" }, StringSplitOptions.None)), type)
        {
        }

        public DateTime DateTime { get; }
        public List<string> LogStrings { get; }
        public LogRecordLevel Type { get; }

        public override string ToString()
        {
            return $"{DateTime:yyyy-MM-dd HH:mm:ss.fff} [{Type}] {string.Join(Environment.NewLine + "    ", LogStrings)}";
        }
    }
}
