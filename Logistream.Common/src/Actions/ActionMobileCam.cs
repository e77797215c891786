/*
 * Abstract base for actions from a mobile camera device. It carries the device id, the source
 * login, the operator Guid and a numeric id, and has a directed and a broadcast constructor like
 * Action.
 */
using System;

namespace Logistream.Common.Actions
{
    public abstract class ActionMobileCam : Action
    {
        protected ActionMobileCam(object sender, object receiver, string deviceId, string sourceLogin, Guid @operator,
            uint id) : base(sender, receiver)
        {
            DeviceId = deviceId;
            SourceLogin = sourceLogin;
            Operator = @operator;
            Id = id;
        }

        /// <summary>
        /// Broadcast form; the receiver stays null.
        /// </summary>
        protected ActionMobileCam(object sender, string deviceId, string sourceLogin, Guid @operator, uint id) : base(
            sender)
        {
            DeviceId = deviceId;
            SourceLogin = sourceLogin;
            Operator = @operator;
            Id = id;
        }

        public string DeviceId { get; }

        public string SourceLogin { get; }

        public Guid Operator { get; }

        /// <summary>
        /// Typically Scan-ID but there is no way to rely on that fact.
        /// </summary>
        public uint Id { get; }
    }
}
