/*
 * Client-side mirror of the server's operator settings (one per Logistream operator), items
 * "MobileCamOperatorSettings" keyed by the operator's Guid. Login, password, admin flag, bind
 * barcode, the seven button states and the menu tree are edited here and sent back in the form the
 * server reads; the server answers with the changed values.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Newtonsoft.Json.Linq;

namespace Logistream.Plugin.ExternalSystem.MobileCam.Client
{
    public class CollectionMobileCamOperatorSettings : CollectionMirror<MobileCamOperatorSettings>
    {
        public CollectionMobileCamOperatorSettings(Guid ownerGuid) : base(ownerGuid, "MobileCamOperatorSettings", "MobileCamOperatorSettings")
        {
        }

        protected override MobileCamOperatorSettings CreateItem(string key)
        {
            return new MobileCamOperatorSettings(key, SendItemProperty);
        }
    }

    public class MobileCamOperatorSettings : CollectionMirrorItem
    {
        private bool _isAdmin;
        private string? _login;
        private string? _password;
        private string? _barcodeString;
        // Button states as the server's numbers: 0 None, 1 Screen, 2 Menu, 3 ScreenAndMenu
        private int _binding;
        private int _flash;
        private int _events;
        private int _scanner;
        private int _exit;
        private int _cameras;
        private int _disconnect;
        private Menu? _menu;

        public MobileCamOperatorSettings(string key, Action<string, string, JToken> sendItemProperty) : base(key, sendItemProperty)
        {
        }

        public Guid Operator => Guid.Parse(Key);

        public bool IsAdmin { get => _isAdmin; set { if (_isAdmin != value) { _isAdmin = value; SendProperty(nameof(IsAdmin), new JValue(value)); } } }
        public string? Login { get => _login; set { if (_login != value) { _login = value; SendProperty(nameof(Login), new JValue(value)); } } }
        public string? Password { get => _password; set { if (_password != value) { _password = value; SendProperty(nameof(Password), new JValue(value)); } } }
        public string? BarcodeString { get => _barcodeString; set { if (_barcodeString != value) { _barcodeString = value; SendProperty(nameof(BarcodeString), new JValue(value)); } } }

        public int Binding { get => _binding; set { if (_binding != value) { _binding = value; SendProperty(nameof(Binding), new JValue(value)); } } }
        public int Flash { get => _flash; set { if (_flash != value) { _flash = value; SendProperty(nameof(Flash), new JValue(value)); } } }
        public int Events { get => _events; set { if (_events != value) { _events = value; SendProperty(nameof(Events), new JValue(value)); } } }
        public int Scanner { get => _scanner; set { if (_scanner != value) { _scanner = value; SendProperty(nameof(Scanner), new JValue(value)); } } }
        public int Exit { get => _exit; set { if (_exit != value) { _exit = value; SendProperty(nameof(Exit), new JValue(value)); } } }
        public int Cameras { get => _cameras; set { if (_cameras != value) { _cameras = value; SendProperty(nameof(Cameras), new JValue(value)); } } }
        public int Disconnect { get => _disconnect; set { if (_disconnect != value) { _disconnect = value; SendProperty(nameof(Disconnect), new JValue(value)); } } }

        /// <summary>The root of the phone menu as the server last sent it, or null when the operator has none.</summary>
        public Menu? Menu => _menu;

        /// <summary>The root menu as a list (empty or one node), for a tree view.</summary>
        public IEnumerable<Menu> MenuRoot => _menu is null ? Enumerable.Empty<Menu>() : new[] { _menu };

        protected override void UpdateProperty(string propertyName, JToken value)
        {
            if (propertyName != nameof(Menu))
            {
                base.UpdateProperty(propertyName, value);
                return;
            }

            _menu = value is JObject menuJson ? Menu.FromJson(menuJson, null, this) : null;
            OnPropertyChanged(nameof(Menu));
            OnPropertyChanged(nameof(MenuRoot));
        }

        /// <summary>Sends the whole menu tree after a node was renamed, an event's type or choices were changed.</summary>
        public void SendMenu()
        {
            SendProperty(nameof(Menu), _menu is null ? JValue.CreateNull() : _menu.ToJson());
        }

        /// <summary>Adds a sub-menu to the given menu, or the root menu when the operator has none.</summary>
        public void AddMenu(Menu? parent, string name)
        {
            var addMenu = new JObject { { "newId", GenerateIdForEvent() }, { "newName", name } };
            if (parent is null)
                addMenu.Add("operatorGuid", new JValue(Operator));
            else
                addMenu.Add("parentId", parent.Id);
            SendProperty("AddMenu", addMenu);
        }

        public void AddEvent(Menu parent, string name)
        {
            SendProperty("AddEvent", new JObject { { "newId", GenerateIdForEvent() }, { "newName", name }, { "parentId", parent.Id } });
        }

        /// <summary>Removes a node from its parent menu; removing the root removes the operator's menu.</summary>
        public void RemoveMenu(Menu node)
        {
            if (node.Parent is null)
                SendProperty("RemoveMenu", new JObject { { "operatorGuid", new JValue(Operator) } });
            else
                SendProperty("RemoveMenu", new JObject { { "parentId", node.Parent.Id }, { "id", node.Id } });
        }

        /// <summary>The smallest positive id that no menu or event of this operator uses (as the server generates it).</summary>
        internal int GenerateIdForEvent()
        {
            var id = 1;
            while (_menu is not null && _menu.ContainsId(id))
                id++;
            return id;
        }
    }
}
