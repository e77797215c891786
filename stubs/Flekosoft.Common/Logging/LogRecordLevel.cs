// Stand-in for the maker's base library Flekosoft.Common (not available from any registry),
// written from its callers in this repository.
namespace Flekosoft.Common.Logging
{
    /// <summary>
    /// Level of a log record, from the most detailed to none. An object writes a record when the
    /// record's level is at or above the object's LogLevel. The files use several names for the
    /// same level (Info/Information/Normal, Warn/Warning, Off/NoLogging); they share one value.
    /// </summary>
    public enum LogRecordLevel
    {
        ALL = 0,
        Trace = 1,
        Debug = 2,
        Info = 3,
        Information = Info,
        Normal = Info,
        Notice = 4,
        Warning = 5,
        Warn = Warning,
        Error = 6,
        Off = 7,
        NoLogging = Off
    }
}
