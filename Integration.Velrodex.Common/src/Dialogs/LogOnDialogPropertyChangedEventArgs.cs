/*
 * Carries the new text of one dialog field and a PropertyType saying which field changed.
 */
using System;

namespace Integration.Velrodex.Common.Dialogs
{
    public class LogOnDialogPropertyChangedEventArgs : EventArgs
    {
        public LogOnDialogPropertyChangedEventArgs(string text, PropertyType property)
        {
            this.Text = text;
            this.Property = property;
        }

        public string Text { get; }
        public PropertyType Property { get; }
    }
}
