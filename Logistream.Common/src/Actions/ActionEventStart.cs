namespace Logistream.Common.Actions
{
    /// <summary>
    /// Action that gets used to tell the system about a new event. An event always correlates to a Scan in this case.
    /// </summary>
    public class ActionEventStart : Action
    {
        public ActionEventStart(object sender, object receiver, string deviceId, uint id) : base(sender, receiver)
        {
            DeviceId = deviceId;
            Id = id;
        }

        public ActionEventStart(object sender, string deviceId, uint id) : base(sender)
        {
            DeviceId = deviceId;
            Id = id;
        }

        public string DeviceId { get; }

        /// <summary>
        /// Typically Scan-ID but there is no way to rely on that fact.
        /// </summary>
        public uint Id { get; }
    }
}
