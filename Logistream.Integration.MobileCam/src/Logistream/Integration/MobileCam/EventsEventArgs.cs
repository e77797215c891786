/*
 * Defines the data passed with device events: a user logging in, a received media frame, scanned
 * data, a named event and a location report. The frame, scanned-data, event and location arguments
 * derive from DeviceEventArgs, which holds only the device id. UserLogInEventArgs instead extends
 * DeviceConnectionEventArgs, so it also carries local and remote end points. The scanned-data,
 * event and location arguments each take the same seven location parameters and pack them into one
 * Location object. The only member with a public setter is NewFrameEventArgs.HasReceiver.
 */
using Logistream.Integration.MobileCam.Interaction.Frames;
using System;
using System.Net;

namespace Logistream.Integration.MobileCam
{
    /// <summary>
    /// The user name is added on top of the device id and the end points passed to the base.
    /// </summary>
    public class UserLogInEventArgs : DeviceConnectionEventArgs
    {
        public UserLogInEventArgs(string userName, string deviceId, EndPoint localEndPoint, EndPoint remoteEndPoint)
            : base(deviceId, localEndPoint, remoteEndPoint)
        {
            UserName = userName;
        }
        public string UserName { get; }
    }
    /// <summary>
    /// Carries the account, the frame and the sender's IPEndPoint. The device id goes to the base
    /// class.
    /// </summary>
    public class NewFrameEventArgs : DeviceEventArgs
    {
        public NewFrameEventArgs(AccountData accountData, Frame frame, string deviceId, IPEndPoint remoteEndPoint)
            : base(deviceId)
        {
            Frame = frame;
            RemoteEndPoint = remoteEndPoint;
            AccountData = accountData;
            // Starts false. Because it is the one settable member, an event handler can change it
            // after the arguments are created.
            HasReceiver = false;
        }
        public Frame Frame { get; }
        public AccountData AccountData { get; }
        public bool HasReceiver { get; set; }
        public IPEndPoint RemoteEndPoint { get; }
    }
    public class ScannedDataEventArgs : DeviceEventArgs
    {
        /// <summary>
        /// dateTime is stored as DateTime, while locationDateTime goes only into Location. deviceId
        /// is passed to the base class.
        /// </summary>
        public ScannedDataEventArgs(DateTime dateTime, string stamp, string login, IPEndPoint remoteEndPoint, uint id, string deviceId, ScannedDataType type, string data, DateTime locationDateTime, float longitude, float latitude, float altitude, float vertical, float bearing, float speed)
            : base(deviceId)
        {
            DateTime = dateTime;
            Data = data;
            Type = type;
            Login = login;
            RemoteEndPoint = remoteEndPoint;
            Stamp = stamp;
            Id = id;
            // The seven location arguments are forwarded in the order Location's constructor
            // expects, the same order used in the other two classes.
            Location = new Location(locationDateTime, longitude, latitude, altitude, vertical, bearing, speed);
        }
        public string Data { get; }
        public string Login { get; }
        public IPEndPoint RemoteEndPoint { get; }
        public DateTime DateTime { get; }
        public string Stamp { get; }
        public uint Id { get; }
        public ScannedDataType Type { get; }
        public Location Location { get; }
    }
    public class EventEventArgs : DeviceEventArgs
    {
        /// <summary>
        /// name, type and value are plain strings here, whereas ScannedDataEventArgs types its data
        /// with ScannedDataType.
        /// </summary>
        public EventEventArgs(DateTime dateTime, string stamp, string login, IPEndPoint remoteEndPoint, uint id, string deviceId, string name, string type, string value, DateTime locationDateTime, float longitude, float latitude, float altitude, float vertical, float bearing, float speed)
            : base(deviceId)
        {
            Id = id;
            DateTime = dateTime;
            Stamp = stamp;
            Login = login;
            RemoteEndPoint = remoteEndPoint;
            Name = name;
            Type = type;
            Value = value;
            Location = new Location(locationDateTime, longitude, latitude, altitude, vertical, bearing, speed);
        }
        public uint Id { get; }
        public string Name { get; }
        public string Type { get; }
        public string Value { get; }
        public DateTime DateTime { get; }
        public string Stamp { get; }
        public string Login { get; }
        public IPEndPoint RemoteEndPoint { get; }
        public Location Location { get; }
    }
    public class LocationEventArgs : DeviceEventArgs
    {
        /// <summary>
        /// Same fields as the other two classes except for a payload: only the report's own time,
        /// stamp, sender and position.
        /// </summary>
        public LocationEventArgs(DateTime dateTime, string stamp, string login, IPEndPoint remoteEndPoint, uint id, string deviceId, DateTime locationDateTime, float longitude, float latitude, float altitude, float vertical, float bearing, float speed)
            : base(deviceId)
        {
            Id = id;
            DateTime = dateTime;
            Stamp = stamp;
            Login = login;
            RemoteEndPoint = remoteEndPoint;
            Location = new Location(locationDateTime, longitude, latitude, altitude, vertical, bearing, speed);
        }
        public DateTime DateTime { get; }
        public string Stamp { get; }
        public string Login { get; }
        public IPEndPoint RemoteEndPoint { get; }
        public uint Id { get; }
        public Location Location { get; }
    }
    /// <summary>
    /// Position record whose values are all set once in the constructor and exposed read-only.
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
        public float Bearing { get; }
        public float Speed { get; }
    }
    /// <summary>
    /// Base for the device event argument classes in this file except UserLogInEventArgs; it holds
    /// only the device id.
    /// </summary>
    public class DeviceEventArgs : EventArgs
    {
        public DeviceEventArgs(string deviceId)
        {
            DeviceId = deviceId;
        }
        public string DeviceId { get; }
    }
}
