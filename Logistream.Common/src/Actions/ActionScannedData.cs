/*
 * Wraps one scanned string in an action, with or without a receiver, and exposes it read-only.
 */
namespace Logistream.Common.Actions
{
    public class ActionScannedData : Action
    {
        public ActionScannedData(object sender, object receiver, string s) : base(sender, receiver)
        {
            String = s;
        }

        public ActionScannedData(object sender, string s) : base(sender)
        {
            String = s;
        }

        public string String { get; }
    }
}
