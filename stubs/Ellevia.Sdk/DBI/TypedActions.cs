/*
 * Stands in for the typed actions and PLC value types of the video-management vendor's client
 * SDK: each typed action reads its arguments by name from the parsed action.
 */
using System;
using System.Globalization;
using ALVEZO.Ellevia.PLC;

namespace ALVEZO.Ellevia.PLC
{
    public struct TPlcRect
    {
        public short Left { get; set; }

        public short Top { get; set; }

        public short Right { get; set; }

        public short Bottom { get; set; }
    }

    public struct TPlcMediaChannelID
    {
        public TPlcMediaChannelID(int channelID)
        {
            this.ChannelID = channelID;
        }

        public int ChannelID { get; }
    }

    public static class Enums
    {
        public enum VideoSensorKind
        {
            Vsk_LeftBottomRightTop,
            Vsk_RectXYWH
        }

        public enum ADArea
        {
            _A
        }

        public enum VMDGroup
        {
            G_0
        }

        public enum VMDCycle
        {
            Cy_1
        }
    }
}

namespace ALVEZO.Ellevia.Actions.System
{
    public class CustomAction : GngAction
    {
        internal CustomAction() : base("CustomAction")
        {
        }

        public long Int => this.GetInt64("Int");

        public string String => this.GetString("String");
    }

    public class SetupChanged : GngAction
    {
        internal SetupChanged() : base("SetupChanged")
        {
        }
    }

    public class EventStarted : GngAction
    {
        internal EventStarted() : base("EventStarted")
        {
        }

        internal EventStarted(long eventID, long typeID) : base("EventStarted")
        {
            this.SetArgument("EventID", eventID);
            this.SetArgument("TypeID", typeID);
        }

        public long EventID => this.GetInt64("EventID");

        public long TypeID => this.GetInt64("TypeID");
    }
}

namespace ALVEZO.Ellevia.Actions.Logistic
{
    /// <summary>
    /// A media channel argument written as the tuple { ChannelID, GlobalNo, "ChannelName" }.
    /// </summary>
    public class ChannelArgument
    {
        internal ChannelArgument(object value)
        {
            object[] tuple = value as object[] ?? new object[0];
            this.ChannelID = tuple.Length > 0 ? GngAction.ToInt64(tuple[0]) : 0;
            this.GlobalNo = tuple.Length > 1 ? GngAction.ToInt64(tuple[1]) : 0;
            this.ChannelName = tuple.Length > 2 ? Convert.ToString(tuple[2], CultureInfo.InvariantCulture) : string.Empty;
        }

        public long ChannelID { get; }

        public long GlobalNo { get; }

        public string ChannelName { get; }
    }

    public class LogBarcodeData : GngAction
    {
        internal LogBarcodeData() : base("LogBarcodeData")
        {
        }

        public ChannelArgument Channel => new ChannelArgument(this.GetArgument("Channel"));

        public long AreaID => this.GetInt64("AreaID");

        public string AreaName => this.GetString("AreaName");

        public string Barcode => this.GetString("Barcode");

        public long Hash => this.GetInt64("Hash");

        public string Item => this.GetString("Item");

        public string Order => this.GetString("Order");

        public string Scanner => this.GetString("Scanner");

        public string Shipment => this.GetString("Shipment");

        public DateTimeOffset TimeStamp => this.GetTimeStamp("TimeStamp");
    }

    public class LogBarcodeID : GngAction
    {
        internal LogBarcodeID() : base("LogBarcodeID")
        {
        }

        public string ID => this.GetString("ID");

        public string ID2 => this.GetString("ID2");

        public string Type => this.GetString("Type");

        public ChannelArgument Channel => new ChannelArgument(this.GetArgument("Channel"));

        public bool HasChannel => this.GetArgument("Channel") != null;

        public DateTimeOffset TimeStamp => this.GetTimeStamp("TimeStamp");

        public long AreaID => this.GetInt64("AreaID");

        public string Scanner => this.GetString("Scanner");

        public string Item => this.GetString("Item");
    }
}

namespace ALVEZO.Ellevia.Actions.Video
{
    public class SensorVideoAlarm : GngAction
    {
        internal SensorVideoAlarm() : base("SensorVideoAlarm")
        {
        }

        public SensorVideoAlarm(TPlcMediaChannelID channel, Enums.VideoSensorKind sensorKind) : base("SensorVideoAlarm")
        {
            this.SetArgument("Channel", (long)channel.ChannelID);
            this.SetArgument("SensorKind", sensorKind.ToString());
        }

        public Enums.ADArea ADArea
        {
            get => (Enums.ADArea)Enum.Parse(typeof(Enums.ADArea), this.GetString("ADArea"));
            set => this.SetArgument("ADArea", value.ToString());
        }

        public int ADCell
        {
            get => (int)this.GetInt64("ADCell");
            set => this.SetArgument("ADCell", (long)value);
        }

        public Enums.VMDGroup VMDGroup
        {
            get => (Enums.VMDGroup)Enum.Parse(typeof(Enums.VMDGroup), this.GetString("VMDGroup"));
            set => this.SetArgument("VMDGroup", value.ToString());
        }

        public int VMDZone
        {
            get => (int)this.GetInt64("VMDZone");
            set => this.SetArgument("VMDZone", (long)value);
        }

        public Enums.VMDCycle VMDCycle
        {
            get => (Enums.VMDCycle)Enum.Parse(typeof(Enums.VMDCycle), this.GetString("VMDCycle"));
            set => this.SetArgument("VMDCycle", value.ToString());
        }

        /// <summary>
        /// The alarm area as the tuple { Left, Top, Right, Bottom }.
        /// </summary>
        public TPlcRect AlarmArea
        {
            get
            {
                object[] t = this.GetArgument("AlarmArea") as object[] ?? new object[4] { 0L, 0L, 0L, 0L };
                return new TPlcRect { Left = (short)ToInt64(t[0]), Top = (short)ToInt64(t[1]), Right = (short)ToInt64(t[2]), Bottom = (short)ToInt64(t[3]) };
            }
            set => this.SetArgument("AlarmArea", new object[] { (long)value.Left, (long)value.Top, (long)value.Right, (long)value.Bottom });
        }
    }

    public class VideoResult : GngAction
    {
        internal VideoResult() : base("VideoResult")
        {
        }

        public long Channel => this.GetInt64("Channel");

        public DateTimeOffset TimeStamp => this.GetTimeStamp("TimeStamp");

        public int Color => (int)this.GetInt64("Color");

        public string CameraPID => this.GetString("CameraPID");

        public string PersonName => this.GetString("PersonName");
    }
}
