/*
 * A mobile camera action that adds a typed, named string value to the location data held by
 * ActionMobileCamLocation. Both constructors pass the location fields through unchanged; the one
 * without a receiver creates a broadcast.
 */
using System;

namespace Logistream.Common.Actions
{
    public class ActionMobileCamEvent : ActionMobileCamLocation
    {
        public ActionMobileCamEvent(object sender, object receiver, string deviceId, string sourceLogin, Guid @operator,
            uint id,
            DateTime locationDateTime, float longitude, float latitude, float altitude, float vertical, float bearing,
            float speed, string type, string name, string value) : base(sender, receiver, deviceId, sourceLogin,
            @operator, id, locationDateTime, longitude, latitude, altitude, vertical, bearing, speed)
        {
            Type = type;
            Name = name;
            Value = value;
        }

        public ActionMobileCamEvent(object sender, string deviceId, string sourceLogin, Guid @operator, uint id,
            DateTime locationDateTime, float longitude, float latitude, float altitude, float vertical, float bearing,
            float speed, string type, string name, string value) : base(sender, deviceId, sourceLogin, @operator, id,
            locationDateTime, longitude, latitude, altitude, vertical, bearing, speed)
        {
            Type = type;
            Name = name;
            Value = value;
        }

        /// <summary>
        /// Type, Name and Value are free-form strings; no format or null check is made here.
        /// </summary>
        public string Type { get; }

        public string Name { get; }

        public string Value { get; }
    }
}
