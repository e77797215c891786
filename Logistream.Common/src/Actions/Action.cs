/*
 * Base for actions passed through ActionDispatcher. Sender, an optional receiver and the local
 * creation time are fixed when the action is constructed.
 */
using System;

namespace Logistream.Common.Actions
{
    public abstract class Action : IAction
    {
        protected Action(object sender, object receiver)
        {
            Sender = sender;
            Receiver = receiver;
            DateTime = DateTime.Now;
        }

        protected Action(object sender)
        {
            Sender = sender;
            // A null receiver marks a broadcast, which ActionDispatcher delivers to every handler
            // subscribed to this action's type.
            Receiver = null;
            DateTime = DateTime.Now;
        }

        /// <inheritdoc />
        public object Sender { get; }

        /// <inheritdoc />
        public object Receiver { get; }

        /// <inheritdoc />
        public DateTime DateTime { get; }
    }
}
