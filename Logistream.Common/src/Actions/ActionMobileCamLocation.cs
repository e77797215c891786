/*
 * Carries a timestamped position fix from a mobile camera as an immutable action. The base
 * constructor takes the sender, optional receiver, device id, login, operator and id. This class
 * adds the time, coordinates, altitude, vertical, bearing and speed values, each set once in a
 * constructor.
 */
using Logistream.Common.Interfaces;
using System;

namespace Logistream.Common.Actions
{
    public class ActionMobileCamLocation : ActionMobileCam
    {
        public ActionMobileCamLocation(object sender, object receiver, string deviceId, string sourceLogin, Guid @operator, uint id,
            DateTime locationDateTime, float longitude, float latitude, float altitude, float vertical, float bearing, float speed)
            : base(sender, receiver, deviceId, sourceLogin, @operator, id)
        {
            LocationDateTime = locationDateTime;
            Longitude = longitude;
            Latitude = latitude;
            Altitude = altitude;
            Vertical = vertical;
            Bearing = bearing;
            Speed = speed;
        }

        /// <summary>
        /// Same as the constructor above but without a receiver; the location values are stored in
        /// exactly the same way.
        /// </summary>
        public ActionMobileCamLocation(object sender, string deviceId, string sourceLogin, Guid @operator, uint id,
            DateTime locationDateTime, float longitude, float latitude, float altitude, float vertical, float bearing, float speed)
            : base(sender, deviceId, sourceLogin, @operator, id)
        {
            LocationDateTime = locationDateTime;
            Longitude = longitude;
            Latitude = latitude;
            Altitude = altitude;
            Vertical = vertical;
            Bearing = bearing;
            Speed = speed;
        }

        /// <summary>
        /// All location values are get-only, so a constructor is the only place they can be set.
        /// </summary>
        public float Longitude { get; }
        public float Latitude { get; }
        public DateTime LocationDateTime { get; }
        public float Altitude { get; }
        public float Vertical { get; }
        public float Bearing { get; }
        public float Speed { get; }
    }
}
