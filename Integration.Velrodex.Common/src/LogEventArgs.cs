/*
 * Event argument that carries one log message string, exposed unchanged through Message.
 */
using System;

namespace Integration.Velrodex.Common
{
    public class LogEventArgs : EventArgs
    {
        private readonly string _value;

        public LogEventArgs(string value)
        {
            _value = value;
        }

        public string Message
        {
            get { return _value; }
        }
    }
}
