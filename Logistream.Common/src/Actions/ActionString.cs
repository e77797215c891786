/*
 * Action carrying one string, built with or without a receiver.
 */
namespace Logistream.Common.Actions
{
    public class ActionString : Action
    {
        public ActionString(object sender, object receiver, string s) : base(sender, receiver)
        {
            String = s;
        }

        public ActionString(object sender, string s) : base(sender)
        {
            String = s;
        }

        public string String { get; }

        /// <summary>
        /// Prefixes the value with a label; a null String yields just "String: ", because string
        /// concatenation treats null as empty.
        /// </summary>
        public override string ToString()
        {
            return "String: " + String;
        }
    }
}
