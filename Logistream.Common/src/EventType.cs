/*
 * Kinds of event content with fixed numeric values: empty, list or text.
 */
namespace Logistream.Common
{
    public enum EventType
    {
        Empty = 0,
        List = 1,
        Text = 2,
    }
}
