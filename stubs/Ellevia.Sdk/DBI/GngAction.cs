/*
 * Stands in for the actions of the video-management vendor's client SDK: GngAction parses the
 * text action language (Name ( args ), arguments by position or as Name: value, strings in
 * quotes, { ... } tuples), converts to and from the bytes a PLC sends and receives, and creates
 * the typed action of each known name. Dispatcher raises the typed events.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using ALVEZO.Ellevia.Actions.Logistic;
using ALVEZO.Ellevia.Actions.System;
using ALVEZO.Ellevia.Actions.Video;

namespace ALVEZO.Ellevia.Actions
{
    public class GngAction : IDisposable
    {
        /// <summary>
        /// The actions the server knows: name, code and the parameter names taken by position.
        /// </summary>
        private static readonly Dictionary<string, Tuple<int, string[]>> Catalogue = new Dictionary<string, Tuple<int, string[]>>(StringComparer.OrdinalIgnoreCase)
        {
            { "CustomAction", Tuple.Create(1008, new[] { "Int", "String" }) },
            { "SetupChanged", Tuple.Create(1017, new[] { "User", "Host" }) },
            { "EventStarted", Tuple.Create(1059, new[] { "EventID", "TypeID", "ForeignKey" }) },
            { "SensorVideoAlarm", Tuple.Create(1101, new[] { "Channel", "SensorKind", "ADArea", "ADCell", "VMDGroup", "VMDZone", "VMDCycle", "AlarmArea" }) },
            { "PrePosCallUp", Tuple.Create(1203, new[] { "Camera", "Position" }) },
            { "ViewerTextOutput", Tuple.Create(1250, new[] { "Viewer", "Text" }) },
            { "CameraRawOutput", Tuple.Create(1251, new[] { "Camera", "Data" }) },
            { "VideoResult", Tuple.Create(1310, new[] { "Channel", "TimeStamp", "Color", "CameraPID", "PersonName" }) },
            { "LogBarcodeData", Tuple.Create(1465, new[] { "Barcode", "Scanner", "AreaID", "AreaName", "Channel", "TimeStamp", "Item", "Shipment", "Order", "Hash" }) },
            { "LogBarcodeDataLPS", Tuple.Create(1466, new[] { "Barcode", "Scanner", "AreaID", "AreaName", "Channel", "TimeStamp", "Item", "Shipment", "Order", "Latitude", "Longitude", "Z", "UserParam" }) },
            { "LPSPositionData", Tuple.Create(1468, new[] { "TagID", "ScannerID", "Latitude", "Longitude", "Z", "TimeStamp", "Data" }) },
            { "LogBarcodeID", Tuple.Create(1471, new[] { "ID", "ID2", "Type", "Channel", "TimeStamp", "AreaID", "Scanner", "Item" }) },
        };

        private readonly List<KeyValuePair<string, object>> _arguments = new List<KeyValuePair<string, object>>();

        protected GngAction(string name)
        {
            Tuple<int, string[]> entry = Catalogue[name];
            this.Name = Catalogue.Keys.First(k => string.Equals(k, name, StringComparison.OrdinalIgnoreCase));
            this.Code = entry.Item1;
        }

        public string Name { get; }

        public int Code { get; }

        public static GngAction Create(string textAction)
        {
            if (string.IsNullOrWhiteSpace(textAction))
            {
                return null;
            }
            try
            {
                return new Parser(textAction).ParseAction();
            }
            catch (FormatException)
            {
                return null;
            }
        }

        /// <summary>
        /// Creates an action from its bytes (a notification's action, or what a PLC sent).
        /// </summary>
        public static GngAction Create(byte[] action)
        {
            if (action == null || action.Length < 4)
            {
                return null;
            }
            return Create(Encoding.UTF8.GetString(action, 4, action.Length - 4));
        }

        public static explicit operator byte[](GngAction action)
        {
            byte[] text = Encoding.UTF8.GetBytes(action.ToString());
            byte[] bytes = new byte[text.Length + 4];
            BitConverter.GetBytes(action.Code).CopyTo(bytes, 0);
            text.CopyTo(bytes, 4);
            return bytes;
        }

        private static GngAction CreateTyped(string name)
        {
            switch (name.ToLowerInvariant())
            {
                case "customaction": return new CustomAction();
                case "setupchanged": return new SetupChanged();
                case "eventstarted": return new EventStarted();
                case "logbarcodedata": return new LogBarcodeData();
                case "logbarcodeid": return new LogBarcodeID();
                case "videoresult": return new VideoResult();
                case "sensorvideoalarm": return new SensorVideoAlarm();
                default: return new GngAction(name);
            }
        }

        public object GetArgument(string name)
        {
            foreach (KeyValuePair<string, object> argument in this._arguments)
            {
                if (string.Equals(argument.Key, name, StringComparison.OrdinalIgnoreCase))
                {
                    return argument.Value;
                }
            }
            return null;
        }

        protected void SetArgument(string name, object value)
        {
            for (int i = 0; i < this._arguments.Count; i++)
            {
                if (string.Equals(this._arguments[i].Key, name, StringComparison.OrdinalIgnoreCase))
                {
                    this._arguments[i] = new KeyValuePair<string, object>(this._arguments[i].Key, value);
                    return;
                }
            }
            this._arguments.Add(new KeyValuePair<string, object>(name, value));
        }

        protected string GetString(string name)
        {
            object value = this.GetArgument(name);
            return value == null ? string.Empty : Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        protected long GetInt64(string name)
        {
            return ToInt64(this.GetArgument(name));
        }

        internal static long ToInt64(object value)
        {
            switch (value)
            {
                case long l: return l;
                case double d: return (long)d;
                case string s: return long.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out long r) ? r : 0;
                default: return 0;
            }
        }

        /// <summary>
        /// Reads a time stamp as the actions write it, e.g. "2024/05/01 10:00:00,123 GMT+02:00"
        /// or "2024-05-01 10:00:00.123".
        /// </summary>
        protected DateTimeOffset GetTimeStamp(string name)
        {
            string text = this.GetString(name).Trim();
            if (text.Length == 0)
            {
                return DateTimeOffset.MinValue;
            }
            string zone = "+00:00";
            int gmt = text.IndexOf("GMT", StringComparison.OrdinalIgnoreCase);
            if (gmt >= 0)
            {
                string z = text.Substring(gmt + 3).Trim();
                if (z.Length > 0 && z != "Z")
                {
                    zone = z;
                }
                text = text.Substring(0, gmt).Trim();
            }
            text = text.Replace(',', '.').Replace('/', '-');
            DateTimeOffset result;
            if (DateTimeOffset.TryParse(text + " " + zone, CultureInfo.InvariantCulture, DateTimeStyles.None, out result))
            {
                return result;
            }
            return DateTimeOffset.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out result) ? result : DateTimeOffset.MinValue;
        }

        public override string ToString()
        {
            var text = new StringBuilder(this.Name).Append(" (");
            for (int i = 0; i < this._arguments.Count; i++)
            {
                if (i > 0)
                {
                    text.Append(", ");
                }
                text.Append(this._arguments[i].Key).Append(": ");
                AppendValue(text, this._arguments[i].Value);
            }
            return text.Append(")").ToString();
        }

        private static void AppendValue(StringBuilder text, object value)
        {
            switch (value)
            {
                case string s:
                    text.Append('"').Append(s.Replace("\\", "\\\\").Replace("\"", "\\\"")).Append('"');
                    break;
                case object[] tuple:
                    text.Append('{');
                    for (int i = 0; i < tuple.Length; i++)
                    {
                        if (i > 0)
                        {
                            text.Append(", ");
                        }
                        AppendValue(text, tuple[i]);
                    }
                    text.Append('}');
                    break;
                case double d:
                    text.Append(d.ToString("R", CultureInfo.InvariantCulture));
                    break;
                default:
                    text.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
                    break;
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }

        private sealed class Parser
        {
            private readonly string _text;
            private int _pos;

            public Parser(string text)
            {
                this._text = text;
            }

            public GngAction ParseAction()
            {
                string name = this.ReadIdentifier();
                if (!Catalogue.TryGetValue(name, out Tuple<int, string[]> entry))
                {
                    return null;
                }
                GngAction action = CreateTyped(name);
                this.Expect('(');
                int position = 0;
                this.SkipBlanks();
                if (this.Peek() != ')')
                {
                    while (true)
                    {
                        string argumentName = null;
                        this.SkipBlanks();
                        int start = this._pos;
                        if (char.IsLetter(this.Peek()) || this.Peek() == '_')
                        {
                            string word = this.ReadIdentifier();
                            this.SkipBlanks();
                            if (this.Peek() == ':')
                            {
                                this._pos++;
                                argumentName = word;
                            }
                            else
                            {
                                this._pos = start;
                            }
                        }
                        object value = this.ReadValue();
                        if (argumentName == null)
                        {
                            argumentName = position < entry.Item2.Length ? entry.Item2[position] : "Arg" + position;
                        }
                        action.SetArgument(argumentName, value);
                        position++;
                        this.SkipBlanks();
                        char c = this.Next();
                        if (c == ')')
                        {
                            break;
                        }
                        if (c != ',')
                        {
                            throw new FormatException("',' or ')' expected at " + (this._pos - 1));
                        }
                    }
                }
                else
                {
                    this._pos++;
                }
                this.SkipBlanks();
                if (this._pos != this._text.Length)
                {
                    throw new FormatException("Text after the action");
                }
                return action;
            }

            private object ReadValue()
            {
                this.SkipBlanks();
                char c = this.Peek();
                if (c == '"')
                {
                    this._pos++;
                    var value = new StringBuilder();
                    while (true)
                    {
                        char d = this.Next();
                        if (d == '"')
                        {
                            return value.ToString();
                        }
                        if (d == '\\' && (this.Peek() == '"' || this.Peek() == '\\'))
                        {
                            d = this.Next();
                        }
                        value.Append(d);
                    }
                }
                if (c == '{')
                {
                    this._pos++;
                    var items = new List<object>();
                    this.SkipBlanks();
                    if (this.Peek() == '}')
                    {
                        this._pos++;
                        return items.ToArray();
                    }
                    while (true)
                    {
                        items.Add(this.ReadValue());
                        this.SkipBlanks();
                        char d = this.Next();
                        if (d == '}')
                        {
                            return items.ToArray();
                        }
                        if (d != ',')
                        {
                            throw new FormatException("',' or '}' expected at " + (this._pos - 1));
                        }
                    }
                }
                int start = this._pos;
                while (this._pos < this._text.Length && ",)}".IndexOf(this._text[this._pos]) < 0)
                {
                    this._pos++;
                }
                string word = this._text.Substring(start, this._pos - start).Trim();
                if (word.Length == 0)
                {
                    throw new FormatException("Value expected at " + start);
                }
                if (long.TryParse(word, NumberStyles.Integer, CultureInfo.InvariantCulture, out long l))
                {
                    return l;
                }
                if (ulong.TryParse(word, NumberStyles.Integer, CultureInfo.InvariantCulture, out ulong u))
                {
                    return unchecked((long)u);
                }
                if (double.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out double d2))
                {
                    return d2;
                }
                return word;
            }

            private string ReadIdentifier()
            {
                this.SkipBlanks();
                int start = this._pos;
                while (this._pos < this._text.Length && (char.IsLetterOrDigit(this._text[this._pos]) || this._text[this._pos] == '_' || this._text[this._pos] == '.'))
                {
                    this._pos++;
                }
                if (start == this._pos)
                {
                    throw new FormatException("Name expected at " + start);
                }
                return this._text.Substring(start, this._pos - start);
            }

            private void Expect(char c)
            {
                this.SkipBlanks();
                if (this.Next() != c)
                {
                    throw new FormatException("'" + c + "' expected at " + (this._pos - 1));
                }
            }

            private void SkipBlanks()
            {
                while (this._pos < this._text.Length && char.IsWhiteSpace(this._text[this._pos]))
                {
                    this._pos++;
                }
            }

            private char Peek()
            {
                return this._pos < this._text.Length ? this._text[this._pos] : '\0';
            }

            private char Next()
            {
                if (this._pos >= this._text.Length)
                {
                    throw new FormatException("Unexpected end of the action");
                }
                return this._text[this._pos++];
            }
        }
    }

    public class Dispatcher
    {
        public event EventHandler<CustomAction> CustomAction;

        public event EventHandler<SetupChanged> SetupChanged;

        public event EventHandler<LogBarcodeData> LogBarcodeData;

        public event EventHandler<EventStarted> EventStarted;

        public event EventHandler<LogBarcodeID> LogBarcodeID;

        public void Dispatch(GngAction action)
        {
            switch (action)
            {
                case CustomAction a: this.CustomAction?.Invoke(this, a); break;
                case SetupChanged a: this.SetupChanged?.Invoke(this, a); break;
                case LogBarcodeData a: this.LogBarcodeData?.Invoke(this, a); break;
                case EventStarted a: this.EventStarted?.Invoke(this, a); break;
                case LogBarcodeID a: this.LogBarcodeID?.Invoke(this, a); break;
            }
        }
    }
}
