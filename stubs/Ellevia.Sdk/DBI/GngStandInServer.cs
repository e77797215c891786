/*
 * Stands in for the video-management server behind the vendor's client SDK, in process. It exists
 * at this machine's addresses only, checks the account, takes its media channels and event
 * definitions from GngStandInServer.setup beside the assembly, records every action it receives
 * in GngStandInServer.log, hands each action on to the PLCs subscribed to its code, starts an
 * event (rows in Events and EventData) on LogBarcodeID and notifies EventStarted, answers select
 * statements over those rows and renders synthetic frames (a moving pattern) of its channels.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using ALVEZO.Ellevia.Actions;
using ALVEZO.Ellevia.Actions.Logistic;
using ALVEZO.Ellevia.Actions.System;
using Gng;

namespace ALVEZO.Ellevia.Wrapper.DBI
{
    internal sealed class GngStandInServer
    {
        internal const string SetupFileName = "GngStandInServer.setup";
        internal const string LogFileName = "GngStandInServer.log";
        internal const int FrameWidth = 320;
        internal const int FrameHeight = 240;
        internal const int FrameIntervalMs = 40;

        /// <summary>
        /// The colour coding of the stand-in's frames: one luminance byte a pixel, top row first.
        /// </summary>
        internal const byte ColorCodingGray8 = 8;

        internal static readonly string[] EventsColumns = { "EventID", "EventTypeID", "StartTime", "PrehistTime", "StopTime", "StopHintID", "ForeignKey", "MediaChannels" };

        internal static readonly string[] EventDataColumns =
        {
            "EventDataID", "EventID", "EventTypeID", "EventDataTime", "EventDataKind", "EventInt32_A", "EventInt32_B", "EventInt32_C", "EventInt32_D",
            "EventInt64_A", "EventInt64_B", "EventInt64_C", "EventInt64_D", "EventDouble_A", "EventDouble_B", "EventTime_A", "EventTime_B",
            "EventString_A", "EventString_B", "EventString_C", "EventString_D", "FirstUser", "SecondUser", "WindowsUser", "WindowsHost"
        };

        private static readonly Lazy<GngStandInServer> Instance = new Lazy<GngStandInServer>(() => new GngStandInServer());

        private readonly object _lock = new object();
        private readonly List<GngPLCWrapper> _plcs = new List<GngPLCWrapper>();
        private readonly List<object[]> _events = new List<object[]>();
        private readonly List<object[]> _eventData = new List<object[]>();
        private readonly string _directory;
        private string _user;
        private string _password;

        private GngStandInServer()
        {
            // The assembly's own folder, also where a test runner runs a shadow copy of it.
            this._directory = Path.GetDirectoryName(new Uri(typeof(GngStandInServer).Assembly.CodeBase).LocalPath);
            this.Channels = new List<MediaChannel>();
            this.Events = new List<EventDefinition>();
            this.LoadSetup(Path.Combine(this._directory, SetupFileName));
        }

        internal List<MediaChannel> Channels { get; }

        internal List<EventDefinition> Events { get; }

        /// <summary>
        /// The server at the address, or null where the address is not one of this machine's.
        /// </summary>
        internal static GngStandInServer Find(string address)
        {
            string host = (address ?? string.Empty).Trim();
            if (host.StartsWith("[", StringComparison.Ordinal) && host.Contains("]"))
            {
                host = host.Substring(1, host.IndexOf(']') - 1);
            }
            else if (host.Count(c => c == ':') == 1)
            {
                host = host.Substring(0, host.IndexOf(':'));
            }
            string[] local = { "localhost", "127.0.0.1", "::1", Environment.MachineName, Dns.GetHostName() };
            return local.Any(l => string.Equals(l, host, StringComparison.OrdinalIgnoreCase)) ? Instance.Value : null;
        }

        internal GngServerConnectResult Login(string user, string password)
        {
            if (this._user == null || user != this._user || password != this._password)
            {
                return GngServerConnectResult.connectRemoteUnknownUser;
            }
            return GngServerConnectResult.connectOk;
        }

        private void LoadSetup(string path)
        {
            if (!File.Exists(path))
            {
                return;
            }
            foreach (string line in File.ReadAllLines(path))
            {
                if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#", StringComparison.Ordinal))
                {
                    continue;
                }
                string[] f = line.Split(';').Select(s => s.Trim()).ToArray();
                switch (f[0])
                {
                    case "Account" when f.Length >= 3:
                        this._user = f[1];
                        this._password = f[2];
                        break;
                    case "MediaChannel" when f.Length >= 6:
                        this.Channels.Add(new MediaChannel(long.Parse(f[1], CultureInfo.InvariantCulture), long.Parse(f[2], CultureInfo.InvariantCulture), f[3] == "1",
                            f[4], string.Join(";", f.Skip(5))));
                        break;
                    case "Event" when f.Length >= 5:
                        this.Events.Add(new EventDefinition(long.Parse(f[1], CultureInfo.InvariantCulture), f[2], string.Join(";", f.Skip(3).Take(f.Length - 4)),
                            long.Parse(f[f.Length - 1], CultureInfo.InvariantCulture)));
                        break;
                }
            }
        }

        internal MediaChannel FindChannel(long channelID)
        {
            return this.Channels.FirstOrDefault(c => c.ChannelID == channelID && c.IsActive);
        }

        internal void AddPlc(GngPLCWrapper plc)
        {
            lock (this._lock)
            {
                if (!this._plcs.Contains(plc))
                {
                    this._plcs.Add(plc);
                }
            }
        }

        internal void RemovePlc(GngPLCWrapper plc)
        {
            lock (this._lock)
            {
                this._plcs.Remove(plc);
            }
        }

        /// <summary>
        /// Takes an action a client sent: records it, hands it on to the subscribed PLCs and
        /// starts an event on LogBarcodeID. Returns false for bytes that are no known action.
        /// </summary>
        internal bool ReceiveAction(byte[] bytes, string user)
        {
            GngAction action = GngAction.Create(bytes);
            if (action == null)
            {
                return false;
            }
            this.Broadcast(action, user);
            if (action is LogBarcodeID logBarcodeID)
            {
                long eventID = this.StartEvent(logBarcodeID, user);
                this.Broadcast(new EventStarted(eventID, this.GetEventTypeID(eventID)), "server");
            }
            return true;
        }

        private void Broadcast(GngAction action, string user)
        {
            byte[] bytes = (byte[])action;
            GngPLCWrapper[] plcs;
            lock (this._lock)
            {
                File.AppendAllText(Path.Combine(this._directory, LogFileName),
                    DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture) + " " + user + ": " + action + Environment.NewLine);
                plcs = this._plcs.ToArray();
            }
            foreach (GngPLCWrapper plc in plcs)
            {
                if (plc.IsSubscribed(action.Code))
                {
                    plc.Notify(GngPlcNotificationType.Action, bytes);
                }
            }
        }

        private long GetEventTypeID(long eventID)
        {
            lock (this._lock)
            {
                return (long)this._events.First(e => (long)e[0] == eventID)[1];
            }
        }

        /// <summary>
        /// Stores the event of a LogBarcodeID action: Scanner in EventString_D, AreaID in
        /// EventInt64_B, ID/ID2/Type in EventString_A..C, the channel's global number in
        /// EventInt64_A, the time stamp in EventTime_A and Item in FirstUser.
        /// </summary>
        private long StartEvent(LogBarcodeID action, string user)
        {
            EventDefinition definition = this.Events.FirstOrDefault(e => e.StartActionName == "LogBarcodeID");
            long globalNumber = action.HasChannel ? action.Channel.GlobalNo : definition?.ChannelGlobalNumber ?? 0;
            MediaChannel channel = this.Channels.FirstOrDefault(c => (action.HasChannel && action.Channel.ChannelID != 0 && c.ChannelID == action.Channel.ChannelID) || c.GlobalNumber == globalNumber);
            DateTimeOffset now = DateTimeOffset.Now;
            DateTimeOffset timeStamp = action.TimeStamp == DateTimeOffset.MinValue ? now : action.TimeStamp;
            lock (this._lock)
            {
                long eventID = this._events.Count + 1;
                long typeID = definition?.TypeID ?? 0;
                this._events.Add(new object[] { eventID, typeID, now, now, null, 0L, 0L, channel == null ? new long[0] : new[] { channel.ChannelID } });
                this._eventData.Add(new object[]
                {
                    (long)this._eventData.Count + 1, eventID, typeID, now, 0L, 0L, 0L, 0L, 0L,
                    globalNumber, action.AreaID, 0L, 0L, 0.0, 0.0, timeStamp, null,
                    action.ID, action.ID2, action.Type, action.Scanner, action.Item, string.Empty, user ?? string.Empty, Dns.GetHostName()
                });
                return eventID;
            }
        }

        /// <summary>
        /// Answers "select columns from Events|EventData [where|with condition [and condition]...]"
        /// (conditions: column = | &lt;&gt; | &lt; | &gt; | &lt;= | &gt;= value) with the newest
        /// record first; other tables are empty. Returns null for a statement it cannot read.
        /// </summary>
        internal List<object[]> Select(string sql, out int fieldCount)
        {
            fieldCount = 0;
            Match m = Regex.Match(sql ?? string.Empty, @"^\s*select\s+(?<cols>.+?)\s+from\s+(?<table>\w+)(\s+(where|with)\s+(?<cond>.+?))?\s*;?\s*$",
                RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (!m.Success)
            {
                return null;
            }
            string table = m.Groups["table"].Value;
            string[] columns;
            List<object[]> rows;
            lock (this._lock)
            {
                if (string.Equals(table, "Events", StringComparison.OrdinalIgnoreCase))
                {
                    columns = EventsColumns;
                    rows = new List<object[]>(this._events);
                }
                else if (string.Equals(table, "EventData", StringComparison.OrdinalIgnoreCase))
                {
                    columns = EventDataColumns;
                    rows = new List<object[]>(this._eventData);
                }
                else
                {
                    return new List<object[]>();
                }
            }
            var selected = new List<int>();
            foreach (string c in m.Groups["cols"].Value.Split(','))
            {
                if (c.Trim() == "*")
                {
                    selected.AddRange(Enumerable.Range(0, columns.Length));
                    continue;
                }
                int index = ColumnIndex(columns, table, c);
                if (index < 0)
                {
                    return null;
                }
                selected.Add(index);
            }
            if (m.Groups["cond"].Success)
            {
                foreach (string condition in Regex.Split(m.Groups["cond"].Value, @"\s+and\s+", RegexOptions.IgnoreCase))
                {
                    Match c = Regex.Match(condition, @"^\s*(?<col>[\w.]+)\s*(?<op><=|>=|<>|=|<|>)\s*(?<value>""[^""]*""|'[^']*'|[-+\w.:]+)\s*$");
                    int index = c.Success ? ColumnIndex(columns, table, c.Groups["col"].Value) : -1;
                    if (index < 0)
                    {
                        return null;
                    }
                    string value = c.Groups["value"].Value;
                    string op = c.Groups["op"].Value;
                    rows = rows.Where(r => Matches(r[index], op, value)).ToList();
                }
            }
            fieldCount = selected.Count;
            rows.Reverse();
            return rows.Select(r => selected.Select(i => r[i]).ToArray()).ToList();
        }

        private static int ColumnIndex(string[] columns, string table, string column)
        {
            string name = column.Trim();
            int dot = name.IndexOf('.');
            if (dot >= 0)
            {
                if (!string.Equals(name.Substring(0, dot), table, StringComparison.OrdinalIgnoreCase))
                {
                    return -1;
                }
                name = name.Substring(dot + 1);
            }
            return Array.FindIndex(columns, c => string.Equals(c, name, StringComparison.OrdinalIgnoreCase));
        }

        private static bool Matches(object field, string op, string value)
        {
            int comparison;
            if (value.StartsWith("\"", StringComparison.Ordinal) || value.StartsWith("'", StringComparison.Ordinal))
            {
                comparison = string.CompareOrdinal(field as string ?? string.Empty, value.Substring(1, value.Length - 2));
            }
            else if (field is long l && long.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out long v))
            {
                comparison = l.CompareTo(v);
            }
            else if (field is double d && double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out double dv))
            {
                comparison = d.CompareTo(dv);
            }
            else
            {
                return false;
            }
            switch (op)
            {
                case "=": return comparison == 0;
                case "<>": return comparison != 0;
                case "<": return comparison < 0;
                case ">": return comparison > 0;
                case "<=": return comparison <= 0;
                default: return comparison >= 0;
            }
        }

        /// <summary>
        /// The registry of the setup: a node for each media channel (GlobalNumber, Name) and for
        /// each event definition its start action (Value) and default task, whose action names
        /// the event's media channel.
        /// </summary>
        internal Dictionary<Guid, GngRegNode> BuildRegistry(out List<EventDefinition> events)
        {
            var nodes = new Dictionary<Guid, GngRegNode>();
            foreach (MediaChannel channel in this.Channels)
            {
                var node = new GngRegNode(channel.NodeID, channel.Name);
                node.Values["GlobalNumber"] = (int)channel.GlobalNumber;
                node.Values["Name"] = channel.Name;
                nodes[node.ID] = node;
            }
            foreach (EventDefinition definition in this.Events)
            {
                var start = new GngRegNode(definition.StartActionID, "StartAction");
                start.Values["Value"] = definition.StartAction;
                nodes[start.ID] = start;
                MediaChannel channel = this.Channels.FirstOrDefault(c => c.GlobalNumber == definition.ChannelGlobalNumber);
                var action = new GngRegNode(NameGuid("action " + definition.TypeID), "Action")
                {
                    Xml = "<Actions><Param Name=\"MediaChannel\" Type=\"GUID\" Value=\"" + (channel?.NodeID ?? Guid.Empty).ToString("B") + "\" /></Actions>"
                };
                var list = new GngRegNode(NameGuid("list " + definition.TypeID), "Actions");
                list.SubNodes.Add(action);
                var task = new GngRegNode(definition.DefaultTaskID, "DefaultTask");
                task.SubNodes.Add(list);
                nodes[task.ID] = task;
            }
            events = new List<EventDefinition>(this.Events);
            return nodes;
        }

        internal static Guid NameGuid(string name)
        {
            using (var md5 = System.Security.Cryptography.MD5.Create())
            {
                return new Guid(md5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(name)));
            }
        }

        /// <summary>
        /// Renders frame number n of an active channel: diagonal stripes moving by 4 pixels a frame
        /// and a bar whose place tells the channel's global number.
        /// </summary>
        internal NativeFrame CreateFrame(long channelID, int n)
        {
            MediaChannel channel = this.FindChannel(channelID);
            if (channel == null)
            {
                return null;
            }
            var pixels = new byte[FrameWidth * FrameHeight];
            int bar = (int)(channel.GlobalNumber * 16 % FrameWidth);
            for (int y = 0; y < FrameHeight; y++)
            {
                for (int x = 0; x < FrameWidth; x++)
                {
                    byte value = (byte)((((x + y + n * 4) / 16) & 1) == 0 ? 200 : 60);
                    if (x >= bar && x < bar + 8)
                    {
                        value = 255;
                    }
                    pixels[y * FrameWidth + x] = value;
                }
            }
            return new NativeFrame(pixels, FrameWidth, FrameHeight, DateTimeOffset.Now);
        }

        internal sealed class MediaChannel
        {
            public MediaChannel(long channelID, long globalNumber, bool isActive, string name, string description)
            {
                this.ChannelID = channelID;
                this.GlobalNumber = globalNumber;
                this.IsActive = isActive;
                this.Name = name;
                this.Description = description;
                this.NodeID = NameGuid("channel " + channelID);
            }

            public long ChannelID { get; }

            public long GlobalNumber { get; }

            public bool IsActive { get; }

            public string Name { get; }

            public string Description { get; }

            public Guid NodeID { get; }
        }

        internal sealed class EventDefinition
        {
            public EventDefinition(long typeID, string name, string startAction, long channelGlobalNumber)
            {
                this.TypeID = typeID;
                this.Name = name;
                this.StartAction = startAction;
                this.ChannelGlobalNumber = channelGlobalNumber;
                this.ID = NameGuid("event " + typeID);
                this.StartActionID = NameGuid("start " + typeID);
                this.DefaultTaskID = NameGuid("task " + typeID);
                this.StartActionName = Regex.Match(startAction, @"^\s*(\w+)").Groups[1].Value;
            }

            public long TypeID { get; }

            public string Name { get; }

            public string StartAction { get; }

            public string StartActionName { get; }

            public long ChannelGlobalNumber { get; }

            public Guid ID { get; }

            public Guid StartActionID { get; }

            public Guid DefaultTaskID { get; }
        }

        /// <summary>
        /// A frame in native memory: media header, video header and pixels, freed by Dispose.
        /// </summary>
        internal sealed unsafe class NativeFrame : IDisposable
        {
            private IntPtr _memory;

            public NativeFrame(byte[] pixels, int width, int height, DateTimeOffset time)
            {
                this.Time = time;
                this.DataSize = pixels.Length;
                this._memory = Marshal.AllocHGlobal(sizeof(TMediaHdr) + sizeof(TVideoHdr) + pixels.Length);
                TMediaHdr* mediaHdr = (TMediaHdr*)this._memory;
                *mediaHdr = new TMediaHdr { MediaClass = (byte)GngMediaClass.GNG_VIDEO, DataOfs = (ushort)(sizeof(TMediaHdr) + sizeof(TVideoHdr)), DataSize = pixels.Length };
                TVideoHdr* videoHdr = (TVideoHdr*)(mediaHdr + 1);
                *videoHdr = new TVideoHdr
                {
                    TimeStamp = time.UtcDateTime.ToFileTimeUtc(), HSize = (ushort)width, VSize = (ushort)height,
                    DifferentialType = (byte)GngDifferentialType.GNG_DIFFTYPE_NONE, ColorCoding = ColorCodingGray8, FrameRate_m = 25, FrameRate_n = 1
                };
                Marshal.Copy(pixels, 0, this.Data, pixels.Length);
            }

            public DateTimeOffset Time { get; }

            public int DataSize { get; }

            public IntPtr MediaHdr => this._memory;

            public IntPtr VideoHdr => this._memory + sizeof(TMediaHdr);

            public IntPtr Data => this._memory + sizeof(TMediaHdr) + sizeof(TVideoHdr);

            public GngMediaDesc CreateMediaDesc()
            {
                return new GngMediaDesc(this.Data, this.DataSize, this.MediaHdr, this.VideoHdr);
            }

            public void Dispose()
            {
                if (this._memory != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(this._memory);
                    this._memory = IntPtr.Zero;
                }
            }
        }
    }
}
