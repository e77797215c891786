/*
 * Gathers the command name strings as constants. Because they are const, the compiler copies each
 * value into the code that uses it. Many names come as pairs: a request and an acknowledgement
 * spelled with an "_ok" suffix, such as set_bind and set_bind_ok.
 */
using Flekosoft.Common;
using Flekosoft.Common.Network;
using Flekosoft.Common.Network.Tcp;
using Logistream.Integration.MobileCam.Interaction;
using Logistream.Integration.MobileCam.Json;
using Melbevik.Integration.MobileCam.Rtsp;
using Newtonsoft.Json;
using System.Net.Sockets;

namespace Melbevik.Integration.MobileCam
{
    static class Commands
    {
        public const string Token = "token";
        public const string Auth = "auth";
        public const string Login = "login";

        /// <summary>
        /// In this group only SetBind has an acknowledgement name; GetBind has none.
        /// </summary>
        public const string GetBind = "get_bind";
        public const string SetBind = "set_bind";
        public const string SetBindOk = "set_bind_ok";

        public const string Binded = "binded";
        public const string BindedOk = "binded_ok";

        public const string Message = "message";
        public const string MessageOk = "message_ok";

        public const string GCore = "gcore";

        public const string State = "state";

        /// <summary>
        /// None of these four names has an "_ok" counterpart.
        /// </summary>
        public const string ReqBind = "req_bind";
        public const string Error = "error";
        public const string Disconnect = "disconnect";
        public const string End = "end";

        public const string Scan = "scan";
        public const string ScanOk = "scan_ok";

        /// <summary>
        /// Event also has no "_ok" partner, unlike Scan above it.
        /// </summary>
        public const string Event = "event";

        public const string GetParams = "get_params";
        public const string GetParamsOk = "get_params_ok";

        public const string SetParams = "set_params";
        public const string SetParamsOk = "set_params_ok";
    }
}
