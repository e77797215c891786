/*
 * A concrete action carrying one 64-bit integer and one string, either addressed to a receiver or
 * broadcast when the receiver-less constructor is used.
 */
namespace Logistream.Common.Actions
{
    public class ActionCustom : Action
    {
        public ActionCustom(object sender, object receiver, long int64, string s) : base(sender, receiver)
        {
            Int64 = int64;
            String = s;
        }

        public ActionCustom(object sender, long int64, string s) : base(sender)
        {
            Int64 = int64;
            String = s;
        }

        public long Int64 { get; }

        public string String { get; }

        /// <summary>
        /// Used when the dispatcher writes its debug log lines; e.g. Int64 5 and String "x" give
        /// "Int: 5 String: x".
        /// </summary>
        public override string ToString()
        {
            return $"Int: {Int64} String: {String}";
        }
    }
}
