/*
 * Event argument types that carry data from server notifications to subscribers: a connection
 * result, recorded event data, a custom action's text and number, and the fields of a barcode log
 * entry. Each is filled once in its constructor and is read-only after that. They are created by
 * the matching raise helpers in GServer.
 */
using System;

namespace Integration.Velrodex.Common
{
    public class ConnectionFailEventArgs : System.EventArgs
    {
        public ConnectionFailEventArgs(GConnectResult result)
        {
            ConnectionResult = result;
        }

        public GConnectResult ConnectionResult { get; }
    }

    public class EventStartedEventArgs : System.EventArgs
    {
        public EventStartedEventArgs(System.Collections.ObjectModel.ReadOnlyCollection<GDataBaseData> data)
        {
            Data = data;
        }


        public System.Collections.ObjectModel.ReadOnlyCollection<GDataBaseData> Data { get; }
    }

    public class CustomActionReceivedEventArgs : System.EventArgs
    {
        private readonly string _stringPar;
        private readonly long _intPar;

        /// <summary>
        /// Stores the text and numeric parameters exactly as the server callback passed them;
        /// neither is checked or converted.
        /// </summary>
        public CustomActionReceivedEventArgs(string stringPar, long intPar)
        {
            _stringPar = stringPar;
            _intPar = intPar;
        }

        public string StringPar
        {
            get { return _stringPar; }
        }

        public long IntPar
        {
            get { return _intPar; }
        }
    }

    public class LogBarcodeDataReceivedEventArgs : System.EventArgs
    {
        
        /// <summary>
        /// All ten values are stored unchanged. Channel is whatever GMediaChannel the raising code
        /// resolved, so it may be null if no channel matched.
        /// </summary>
        public LogBarcodeDataReceivedEventArgs(long areaId, string areaName, string barcode, GMediaChannel channel, long hash, 
                                               string item, string order, string scanner, string shipment, DateTimeOffset timeStamp)
        {
            AreaId = areaId;
            AreaName = areaName;
            Barcode = barcode;
            Channel = channel;
            Hash = hash;
            Item = item;
            Order = order;
            Scanner = scanner;
            Shipment = shipment;
            TimeStamp = timeStamp;
        }

        public long AreaId { get; }
        public string AreaName { get; }
        public string Barcode { get; }
        public GMediaChannel Channel { get; }
        public long Hash { get; }
        public string Item { get; }
        public string Order { get; }
        public string Scanner { get; }
        public string Shipment { get; }
        public DateTimeOffset TimeStamp { get; }
    }
}
