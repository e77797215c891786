/*
 * Newtonsoft.Json data contracts for a JSON command protocol, where every message type derives
 * from Command and its "command" string names the message. Types with constructors set that name
 * and their required fields on creation. Types without constructors get every value, including the
 * name, from deserialization or caller assignment. Nested types such as Battery, Location,
 * BitRates and Packets form sub-objects of the auth, state, scan, NFC and event messages. Menu,
 * Event and Settings fill the login reply. NullValueHandling.Ignore only drops null
 * reference-typed members, so unset strings and objects vanish from output while int, float, bool
 * and long members are always written, as 0 or false when unset.
 */
using Flekosoft.Common;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Logistream.Integration.MobileCam.Json
{
    /// <summary>
    /// Common base whose single property carries the message name; if it is still null at
    /// serialization the "command" key is left out entirely.
    /// </summary>
    internal class Command
    {
        [JsonProperty("command", NullValueHandling = NullValueHandling.Ignore)]
        public string command { get; set; }
    }

    /// <summary>
    /// Carries the caller-supplied random string under the "token" command name; a null random is
    /// omitted from the JSON.
    /// </summary>
    class CommandToken : Command
    {
        public CommandToken(string random)
        {
            command = "token";
            this.random = random;
        }

        [JsonProperty("random", NullValueHandling = NullValueHandling.Ignore)]
        public string random { get; set; }
    }

    /// <summary>
    /// Has no constructor, so the command name and all fields come from deserialization or
    /// assignment; time_zone_offset is a long and reads as 0 when the key is absent.
    /// </summary>
    class CommandAuth : Command
    {
        [JsonProperty("version", NullValueHandling = NullValueHandling.Ignore)]
        public string version { get; set; }

        [JsonProperty("username", NullValueHandling = NullValueHandling.Ignore)]
        public string username { get; set; }

        [JsonProperty("first_auth", NullValueHandling = NullValueHandling.Ignore)]
        public string first_auth { get; set; }

        /// <summary>
        /// Shares the Battery shape with CommandState; when null the whole "battery" object is
        /// dropped on serialization.
        /// </summary>
        [JsonProperty("battery", NullValueHandling = NullValueHandling.Ignore)]
        public Battery battery { get; set; }

        [JsonProperty("sign", NullValueHandling = NullValueHandling.Ignore)]
        public string sign { get; set; }

        [JsonProperty("device_id", NullValueHandling = NullValueHandling.Ignore)]
        public string device_id { get; set; }

        [JsonProperty("time_zone_offset", NullValueHandling = NullValueHandling.Ignore)]
        public long time_zone_offset { get; set; }
    }

    /// <summary>
    /// Login reply that bundles role, binding flag, timing settings and an event menu under the
    /// "login" command name.
    /// </summary>
    class CommandLogin : Command
    {
        /// <summary>
        /// Created inline so the constructor can write the interval values without a null check.
        /// </summary>
        [JsonProperty("settings", NullValueHandling = NullValueHandling.Ignore)]
        public Settings settings { get; set; } = new Settings();

        /// <summary>
        /// Starts as a Menu with an empty name and an empty list, so an untouched reply still
        /// serializes an "events" object.
        /// </summary>
        [JsonProperty("events", NullValueHandling = NullValueHandling.Ignore)]
        public Menu events { get; set; } = new Menu();

        /// <summary>
        /// Fills every field, so a fresh instance serializes with no keys dropped.
        /// </summary>
        public CommandLogin(bool binded, bool isAdmin)
        {
            command = "login";
            this.binded = binded;

            // Only two roles exist here: true gives "admin" and false gives "operator".
            if (isAdmin)
            {
                role = "admin";
            }
            else
            {
                role = "operator";
            }

            // Only SEND_STATE_INTERVAL differs from the Settings defaults, raised from 5000 to
            // 60000; the next two lines reassign the same values Settings already holds, 3000 and
            // 10000.
            settings.SEND_STATE_INTERVAL = 60000;
            settings.PING_INTERVAL = 3000;
            settings.WAIT_PONG_BEFORE_DISCONNECT = 10000;

            // Empty strings and an empty dictionary, unlike nulls, survive
            // NullValueHandling.Ignore, so the reply always contains "media_server": "", "rsign":
            // "" and "buttons": {} unless a caller replaces them.
            media_server = string.Empty;
            rsign = string.Empty;
            buttons = new Dictionary<string, int>();
        }

        [JsonProperty("role", NullValueHandling = NullValueHandling.Ignore)]
        public string role { get; set; }

        /// <summary>
        /// A bool, so it is written as true or false on every serialization.
        /// </summary>
        [JsonProperty("binded", NullValueHandling = NullValueHandling.Ignore)]
        public bool binded { get; set; }

        [JsonProperty("media_server", NullValueHandling = NullValueHandling.Ignore)]
        public string media_server { get; set; }

        [JsonProperty("rsign", NullValueHandling = NullValueHandling.Ignore)]
        public string rsign { get; set; }

        /// <summary>
        /// Free-form map of names to integers; any key a caller adds is written as is.
        /// </summary>
        [JsonProperty("buttons", NullValueHandling = NullValueHandling.Ignore)]
        public Dictionary<string, int> buttons { get; set; }
    }

    /// <summary>
    /// Seven integer flags, all value types, so every key is always written and unset ones read as
    /// 0.
    /// </summary>
    public class ButtonsState
    {
        [JsonProperty("binding", NullValueHandling = NullValueHandling.Ignore)]
        public int binding { get; set; }

        [JsonProperty("flash", NullValueHandling = NullValueHandling.Ignore)]
        public int flash { get; set; }

        [JsonProperty("events", NullValueHandling = NullValueHandling.Ignore)]
        public int events { get; set; }

        [JsonProperty("scanner", NullValueHandling = NullValueHandling.Ignore)]
        public int scanner { get; set; }

        [JsonProperty("exit", NullValueHandling = NullValueHandling.Ignore)]
        public int exit { get; set; }

        [JsonProperty("cameras", NullValueHandling = NullValueHandling.Ignore)]
        public int cameras { get; set; }

        [JsonProperty("disconnect", NullValueHandling = NullValueHandling.Ignore)]
        public int disconnect { get; set; }
    }

    /// <summary>
    /// Uses the same "login" command name as CommandLogin but carries only an error string, with
    /// none of the role, settings or menu fields.
    /// </summary>
    class CommandLoginError : Command
    {
        public CommandLoginError(string errorStr)
        {
            command = "login";
            error = errorStr;
        }

        [JsonProperty("error", NullValueHandling = NullValueHandling.Ignore)]
        public string error { get; set; }
    }

    /// <summary>
    /// The constructor sets the "gcore" name and a bool state, which is always serialized.
    /// </summary>
    class CommandGCore : Command
    {
        public CommandGCore(bool state)
        {
            command = "gcore";
            this.state = state;
        }

        [JsonProperty("state", NullValueHandling = NullValueHandling.Ignore)]
        public bool state { get; set; }
    }

    /// <summary>
    /// Pairs a text with a uint request number under the "message" command name; request is always
    /// written, as 0 if the caller passes 0.
    /// </summary>
    class CommandMessage : Command
    {
        public CommandMessage(string text, uint request)
        {
            command = "message";

            this.text = text;
            this.request = request;
        }

        [JsonProperty("text", NullValueHandling = NullValueHandling.Ignore)]
        public string text { get; set; }


        [JsonProperty("request", NullValueHandling = NullValueHandling.Ignore)]
        public uint request { get; set; }
    }

    /// <summary>
    /// The constructor sets only the name; request is a string here and stays null until assigned,
    /// so by default the JSON holds just "command".
    /// </summary>
    class CommandMessageOk : Command
    {
        public CommandMessageOk()
        {
            command = "message_ok";
        }

        [JsonProperty("request", NullValueHandling = NullValueHandling.Ignore)]
        public string request { get; set; }
    }

    /// <summary>
    /// Carries one number string under the "binded" command name.
    /// </summary>
    class CommandBinded : Command
    {
        public CommandBinded(string number)
        {
            command = "binded";
            this.number = number;
        }

        [JsonProperty("number", NullValueHandling = NullValueHandling.Ignore)]
        public string number { get; set; }
    }

    /// <summary>
    /// State report with no constructor, so the command name must be assigned or deserialized; each
    /// nested group is omitted when null, while cpu and resolution are plain strings.
    /// </summary>
    class CommandState : Command
    {
        /// <summary>
        /// {"actually": {"video": 189, "audio": 0}, "setup": {"video": 0, "audio": 0}}
        /// </summary>
        [JsonProperty("bitrates", NullValueHandling = NullValueHandling.Ignore)]
        public BitRates bitrates { get; set; }

        [JsonProperty("mem", NullValueHandling = NullValueHandling.Ignore)]
        public MemoryUsage mem { get; set; }

        [JsonProperty("buffers", NullValueHandling = NullValueHandling.Ignore)]
        public Buffers buffers { get; set; }

        [JsonProperty("fps", NullValueHandling = NullValueHandling.Ignore)]
        public Fps fps { get; set; }

        [JsonProperty("h264", NullValueHandling = NullValueHandling.Ignore)]
        public H264 h264 { get; set; }

        [JsonProperty("cpu", NullValueHandling = NullValueHandling.Ignore)]
        public string cpu { get; set; }

        [JsonProperty("battery", NullValueHandling = NullValueHandling.Ignore)]
        public Battery battery { get; set; }

        [JsonProperty("resolution", NullValueHandling = NullValueHandling.Ignore)]
        public string resolution { get; set; }

        [JsonProperty("packets", NullValueHandling = NullValueHandling.Ignore)]
        public Packets packets { get; set; }
    }

    /// <summary>
    /// Groups two BitRateValue readings, the measured one and the configured one, under "actually"
    /// and "setup".
    /// </summary>
    class BitRates
    {
        [JsonProperty("actually", NullValueHandling = NullValueHandling.Ignore)]
        public BitRateValue actually { get; set; }

        [JsonProperty("setup", NullValueHandling = NullValueHandling.Ignore)]
        public BitRateValue setup { get; set; }
    }

    /// <summary>
    /// Floats, so a missing "video" or "audio" key deserializes as 0.
    /// </summary>
    class BitRateValue
    {
        [JsonProperty("video", NullValueHandling = NullValueHandling.Ignore)]
        public float video { get; set; }

        [JsonProperty("audio", NullValueHandling = NullValueHandling.Ignore)]
        public float audio { get; set; }
    }

    /// <summary>
    /// Two float readings, app and device; either reads as 0 when absent.
    /// </summary>
    class MemoryUsage
    {
        [JsonProperty("app", NullValueHandling = NullValueHandling.Ignore)]
        public float app { get; set; }

        [JsonProperty("device", NullValueHandling = NullValueHandling.Ignore)]
        public float device { get; set; }
    }

    /// <summary>
    /// Three floats: count, video and audio.
    /// </summary>
    class Buffers
    {
        [JsonProperty("count", NullValueHandling = NullValueHandling.Ignore)]
        public float count { get; set; }

        [JsonProperty("video", NullValueHandling = NullValueHandling.Ignore)]
        public float video { get; set; }

        [JsonProperty("audio", NullValueHandling = NullValueHandling.Ignore)]
        public float audio { get; set; }
    }

    /// <summary>
    /// Frame rates for camera and encoder, each 0 when absent.
    /// </summary>
    class Fps
    {
        [JsonProperty("camera", NullValueHandling = NullValueHandling.Ignore)]
        public float camera { get; set; }

        [JsonProperty("encoder", NullValueHandling = NullValueHandling.Ignore)]
        public float encoder { get; set; }
    }

    /// <summary>
    /// The level is a float and the profile a string, so only profile can be omitted.
    /// </summary>
    class H264
    {
        [JsonProperty("level", NullValueHandling = NullValueHandling.Ignore)]
        public float level { get; set; }

        [JsonProperty("profile", NullValueHandling = NullValueHandling.Ignore)]
        public string profile { get; set; }
    }

    /// <summary>
    /// Nested battery object used by both CommandAuth and CommandState; charging defaults to false
    /// and level to 0.
    /// </summary>
    class Battery
    {
        [JsonProperty("charging", NullValueHandling = NullValueHandling.Ignore)]
        public bool charging { get; set; }

        [JsonProperty("level", NullValueHandling = NullValueHandling.Ignore)]
        public float level { get; set; }
    }

    /// <summary>
    /// skip is a bool and sent an int, so both keys are always present.
    /// </summary>
    class Packets
    {
        [JsonProperty("skip", NullValueHandling = NullValueHandling.Ignore)]
        public bool skip { get; set; }

        /// <summary>
        /// Packets sent
        /// </summary>
        [JsonProperty("sent", NullValueHandling = NullValueHandling.Ignore)]
        public int sent { get; set; }
    }

    /// <summary>
    /// Name-only message; its JSON is {"command":"disconnect"}.
    /// </summary>
    class CommandDisconnect : Command
    {
        public CommandDisconnect()
        {
            command = "disconnect";
        }
    }

    /// <summary>
    /// Parameter order is code, request, isAlarm, text; isAlarm is stored in the alarm property.
    /// </summary>
    class CommandSetBind : Command
    {
        public CommandSetBind(string code, uint request, bool isAlarm, string text)
        {
            command = "set_bind";

            this.code = code;
            alarm = isAlarm;
            this.request = request;
            this.text = text;
        }

        [JsonProperty("code", NullValueHandling = NullValueHandling.Ignore)]
        public string code { get; set; }

        [JsonProperty("request", NullValueHandling = NullValueHandling.Ignore)]
        public uint request { get; set; }

        [JsonProperty("alarm", NullValueHandling = NullValueHandling.Ignore)]
        public bool alarm { get; set; }

        [JsonProperty("text", NullValueHandling = NullValueHandling.Ignore)]
        public string text { get; set; }
    }

    /// <summary>
    /// No constructor, so only request, and the name if assigned, reach the JSON.
    /// </summary>
    class CommandSetBindOk : Command
    {
        [JsonProperty("request", NullValueHandling = NullValueHandling.Ignore)]
        public uint request { get; set; }
    }

    /// <summary>
    /// Carries a logs string, omitted when null.
    /// </summary>
    class CommandError : Command
    {
        [JsonProperty("logs", NullValueHandling = NullValueHandling.Ignore)]
        public string logs { get; set; }
    }

    /// <summary>
    /// Scan report with four strings, a uint request and an optional Location; it has no
    /// constructor, so every value comes from deserialization or assignment.
    /// </summary>
    class CommandScan : Command
    {
        [JsonProperty("text", NullValueHandling = NullValueHandling.Ignore)]
        public string text { get; set; }

        [JsonProperty("type", NullValueHandling = NullValueHandling.Ignore)]
        public string type { get; set; }

        [JsonProperty("parsed", NullValueHandling = NullValueHandling.Ignore)]
        public string parsed { get; set; }

        [JsonProperty("format", NullValueHandling = NullValueHandling.Ignore)]
        public string format { get; set; }

        [JsonProperty("request", NullValueHandling = NullValueHandling.Ignore)]
        public uint request { get; set; }

        [JsonProperty("location", NullValueHandling = NullValueHandling.Ignore)]
        public Location location { get; set; }
    }

    /// <summary>
    /// The constructor sets only request and leaves command unset, so unless a caller assigns it
    /// the JSON holds just the "request" key.
    /// </summary>
    class CommandScanOk : Command
    {
        public CommandScanOk(uint request)
        {
            this.request = request;
        }

        [JsonProperty("request", NullValueHandling = NullValueHandling.Ignore)]
        public uint request { get; set; }
    }

    /// <summary>
    /// tags is a two-level string map, for example {"a": {"b": "c"}}; ndef_messages is a string
    /// list; each is omitted when null.
    /// </summary>
    class CommandNfc : Command
    {
        [JsonProperty("nfc_id", NullValueHandling = NullValueHandling.Ignore)]
        public string nfc_id { get; set; }

        [JsonProperty("tags", NullValueHandling = NullValueHandling.Ignore)]
        public Dictionary<string, Dictionary<string, string>> tags { get; set; }

        [JsonProperty("ndef_messages", NullValueHandling = NullValueHandling.Ignore)]
        public List<string> ndef_messages { get; set; }

        [JsonProperty("location", NullValueHandling = NullValueHandling.Ignore)]
        public Location location { get; set; }
    }

    /// <summary>
    /// id and choice are ints and always present, with 0 when unset; time and stamp are strings and
    /// dropped when null.
    /// </summary>
    class CommandEvent : Command
    {
        [JsonProperty("id", NullValueHandling = NullValueHandling.Ignore)]
        public int id { get; set; }

        [JsonProperty("comment", NullValueHandling = NullValueHandling.Ignore)]
        public string comment { get; set; }

        [JsonProperty("choice", NullValueHandling = NullValueHandling.Ignore)]
        public int choice { get; set; }

        [JsonProperty("time", NullValueHandling = NullValueHandling.Ignore)]
        public string time { get; set; }

        [JsonProperty("stamp", NullValueHandling = NullValueHandling.Ignore)]
        public string stamp { get; set; }

        [JsonProperty("request", NullValueHandling = NullValueHandling.Ignore)]
        public uint request { get; set; }

        [JsonProperty("location", NullValueHandling = NullValueHandling.Ignore)]
        public Location location { get; set; }
    }

    /// <summary>
    /// Adds nothing to CommandScanOk, so it serializes to exactly the same shape.
    /// </summary>
    class CommandEventOk : CommandScanOk
    {
        public CommandEventOk(uint request) : base(request)
        {
        }
    }

    /// <summary>
    /// All members except time are floats, so a partial location still deserializes with 0 for each
    /// missing coordinate.
    /// </summary>
    class Location
    {
        [JsonProperty("longitude", NullValueHandling = NullValueHandling.Ignore)]
        public float longitude { get; set; }

        [JsonProperty("latitude", NullValueHandling = NullValueHandling.Ignore)]
        public float latitude { get; set; }

        [JsonProperty("time", NullValueHandling = NullValueHandling.Ignore)]
        public string time { get; set; }

        [JsonProperty("altitude", NullValueHandling = NullValueHandling.Ignore)]
        public float altitude { get; set; }

        [JsonProperty("vertical", NullValueHandling = NullValueHandling.Ignore)]
        public float vertical { get; set; }

        [JsonProperty("bearing", NullValueHandling = NullValueHandling.Ignore)]
        public float bearing { get; set; }

        [JsonProperty("speed", NullValueHandling = NullValueHandling.Ignore)]
        public float speed { get; set; }
    }

    /// <summary>
    /// name and type start as empty strings, so a new Event serializes them as "" instead of
    /// omitting them.
    /// </summary>
    public class Event
    {
        [JsonProperty("id", NullValueHandling = NullValueHandling.Ignore)]
        public int id { get; set; }

        [JsonProperty("name", NullValueHandling = NullValueHandling.Ignore)]
        public string name { get; set; } = string.Empty;

        [JsonProperty("type", NullValueHandling = NullValueHandling.Ignore)]
        public string type { get; set; } = string.Empty;
    }

    /// <summary>
    /// Adds no members; it serializes exactly like Event.
    /// </summary>
    public class EventSimple : Event
    {
    }

    /// <summary>
    /// Adds a list of choice strings that starts empty and serializes as [].
    /// </summary>
    public class EventChoice : Event
    {
        [JsonProperty("choice", NullValueHandling = NullValueHandling.Ignore)]
        public List<string> choice { get; set; } = new List<string>();
    }

    /// <summary>
    /// list is typed as object, so Newtonsoft serializes each item by its runtime type; an
    /// EventChoice item keeps its "choice" array in the output.
    /// </summary>
    public class Menu
    {
        [JsonProperty("name", NullValueHandling = NullValueHandling.Ignore)]
        public string name { get; set; } = string.Empty;

        [JsonProperty("list", NullValueHandling = NullValueHandling.Ignore)]
        public List<object> list { get; set; } = new List<object>();
    }

    /// <summary>
    /// Defaults of 5000, 3000 and 10000 apply to any Settings not changed afterward; CommandLogin
    /// changes only the first.
    /// </summary>
    class Settings
    {
        [JsonProperty("SEND_STATE_INTERVAL", NullValueHandling = NullValueHandling.Ignore)]
        public int SEND_STATE_INTERVAL { get; set; } = 5000;

        [JsonProperty("PING_INTERVAL", NullValueHandling = NullValueHandling.Ignore)]
        public int PING_INTERVAL { get; set; } = 3000;

        [JsonProperty("WAIT_PONG_BEFORE_DISCONNECT", NullValueHandling = NullValueHandling.Ignore)]
        public int WAIT_PONG_BEFORE_DISCONNECT { get; set; } = 10000;
    }
}
