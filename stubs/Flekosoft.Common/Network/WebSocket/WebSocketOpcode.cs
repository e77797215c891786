// Stand-in for the network part of the maker's base library Flekosoft.Common (not available from
// any registry), written from its callers in this repository.
namespace Flekosoft.Common.Network.WebSocket
{
    /// <summary>
    /// Frame opcodes of RFC 6455
    /// </summary>
    public enum WebSocketOpcode
    {
        Continuation = 0x0,
        Text = 0x1,
        Binary = 0x2,
        Close = 0x8,
        Ping = 0x9,
        Pong = 0xA
    }
}
