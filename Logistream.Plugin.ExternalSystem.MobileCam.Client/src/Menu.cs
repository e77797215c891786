/*
 * Client-side node of an operator's phone menu, built from the tree the server sends:
 * {"MenuType":"Menu"|"Event", "Name", "Id", "Nodes":[...], "Type":<event type>, "ChoiceList":[...]}.
 * Name, event type and choices are edited here and sent as the whole tree (MobileCamOperatorSettings.SendMenu).
 */
using System.Collections.Generic;
using System.Linq;

using Newtonsoft.Json.Linq;

namespace Logistream.Plugin.ExternalSystem.MobileCam.Client
{
    public class Menu
    {
        private string? _name;

        protected Menu(Menu? parent, MobileCamOperatorSettings owner)
        {
            Parent = parent;
            Owner = owner;
        }

        public Menu? Parent { get; }
        public MobileCamOperatorSettings Owner { get; }
        public int Id { get; private set; }
        public List<Menu> Nodes { get; } = new();

        public string? Name
        {
            get => _name;
            set
            {
                if (_name != value)
                {
                    _name = value;
                    Owner.SendMenu();
                }
            }
        }

        internal bool ContainsId(int id)
        {
            return Id == id || Nodes.Any(n => n.ContainsId(id));
        }

        internal static Menu FromJson(JObject json, Menu? parent, MobileCamOperatorSettings owner)
        {
            Menu node = (string?)json.GetValue("MenuType") == "Event"
                ? new Event(parent, owner) { _type = (int?)json.GetValue("Type") ?? 0 }
                : new Menu(parent, owner);
            node.Id = (int?)json.GetValue("Id") ?? 0;
            node._name = (string?)json.GetValue("Name");

            if (node is Event ev && json.GetValue("ChoiceList") is JArray choices)
                ev.ChoiceList.AddRange(choices.Values<string>()!);

            if (json.GetValue("Nodes") is JArray nodes)
                foreach (JObject child in nodes.OfType<JObject>())
                    node.Nodes.Add(FromJson(child, node, owner));

            return node;
        }

        internal virtual JObject ToJson()
        {
            var json = new JObject { { "MenuType", "Menu" }, { "Name", new JValue(Name) }, { "Id", Id } };
            if (Nodes.Count > 0)
                json.Add("Nodes", new JArray(Nodes.Select(n => n.ToJson())));
            return json;
        }
    }

    public class Event : Menu
    {
        // Event type as the server's number: 0 None, 1 Simple, 2 Choice, 3 Comment
        internal int _type;

        internal Event(Menu? parent, MobileCamOperatorSettings owner) : base(parent, owner)
        {
        }

        public int Type
        {
            get => _type;
            set
            {
                if (_type != value)
                {
                    _type = value;
                    Owner.SendMenu();
                }
            }
        }

        /// <summary>The choices of a Choice event; after changing them call Owner.SendMenu().</summary>
        public List<string> ChoiceList { get; } = new();

        internal override JObject ToJson()
        {
            var json = new JObject { { "MenuType", "Event" }, { "Name", new JValue(Name) }, { "Id", Id }, { "Type", Type } };
            if (Type == 2)
                json.Add("ChoiceList", new JArray(ChoiceList));
            return json;
        }
    }
}
