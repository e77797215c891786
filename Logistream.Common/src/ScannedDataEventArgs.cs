/*
 * Event data for one scan: the scanned text, a message id, a device id and an optional location.
 * ScannerHardwareProvider includes a Location only when one was supplied, so handlers must allow
 * Location to be null.
 */
using System;

namespace Logistream.Common
{
    public class ScannedDataEventArgs : EventArgs
    {
        /// <summary>
        /// Data-only form: message id 0, an empty device id, and a null Location.
        /// </summary>
        public ScannedDataEventArgs(string data)
        {
            Data = data;
            MessageId = 0;
            DeviceId = string.Empty;
        }

        /// <inheritdoc />
        public ScannedDataEventArgs(string data, uint messageId, string deviceId)
        {
            Data = data;
            MessageId = messageId;
            DeviceId = deviceId;
            Location = null;
        }

        /// <inheritdoc />
        public ScannedDataEventArgs(string data, uint messageId, string deviceId, DateTime dateTime, float longitude, float latitude, float altitude, float vertical, float bearing, float speed)
        {
            Data = data;
            MessageId = messageId;
            DeviceId = deviceId;
            // The location values are copied into a new Location, so these args never share a
            // Location object with the caller.
            Location = new Location(dateTime, longitude, latitude, altitude, vertical, bearing, speed);
        }
        
        public uint MessageId { get; }

        public string DeviceId { get; }

        public string Data { get; }

        public Location Location { get; }
    }

    /// <summary>
    /// Immutable position reading; every value is fixed at construction.
    /// </summary>
    public class Location
    {
        public Location(DateTime dateTime, float longitude, float latitude, float altitude, float vertical, float bearing, float speed)
        {
            DateTime = dateTime;
            Longitude = longitude;
            Latitude = latitude;
            Altitude = altitude;
            Vertical = vertical;
            Bearing = bearing;
            Speed = speed;
        }

        public float Longitude { get; }

        public float Latitude { get; }

        public DateTime DateTime { get; }


        public float Altitude { get; }

        public float Vertical { get; }

        /// <summary>
        /// Degree bearing is not comparable to north
        /// </summary>
        public float Bearing { get; }

        /// <summary>
        /// Speed in m/s over ground
        /// </summary>
        public float Speed { get; }
    }
}
