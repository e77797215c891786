/*
 * Adds a string payload to the mobile-camera location action, so one action holds both a position
 * fix and a scanned string. Every other argument goes unchanged to the matching location
 * constructor.
 */
using System;

namespace Logistream.Common.Actions
{
    public class ActionMobileCamScannerData : ActionMobileCamLocation
    {
        public ActionMobileCamScannerData(object sender, object receiver, string deviceId, string sourceLogin, Guid @operator, uint id,
            DateTime locationDateTime, float longitude, float latitude, float altitude, float vertical, float bearing, float speed, string s)
            : base(sender, receiver, deviceId, sourceLogin, @operator, id, locationDateTime, longitude, latitude, altitude, vertical, bearing, speed)
        {
            String = s;
        }

        /// <summary>
        /// Receiver-less variant; passes the same values on to the receiver-less base constructor.
        /// </summary>
        public ActionMobileCamScannerData(object sender, string deviceId, string sourceLogin, Guid @operator, uint id,
            DateTime locationDateTime, float longitude, float latitude, float altitude, float vertical, float bearing, float speed, string s)
            : base(sender, deviceId, sourceLogin, @operator, id, locationDateTime, longitude, latitude, altitude, vertical, bearing, speed)
        {
            String = s;
        }

        /// <summary>
        /// Stores the s argument as given, with no null check or trimming.
        /// </summary>
        public string String { get; }
    }
}
