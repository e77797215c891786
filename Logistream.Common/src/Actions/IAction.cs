/*
 * Minimal contract for an action: its sender, its receiver and a timestamp.
 */
using System;

namespace Logistream.Common.Actions
{
    public interface IAction
    {
        object Sender { get; }
        object Receiver { get; }
        DateTime DateTime { get; }
    }
}
