/*
 * Stores one operator's settings as an XML file named after the operator Guid, and reads them back
 * into the same object. The root holds Login, Password, IsAdmin, BarcodeString, a Buttons element
 * with seven named states, and an optional nested Menu. Each Menu has Name, Id and a Nodes list of
 * Menu and Event elements, while each Event has Name, Id, Type and a ChoiceList of Item elements.
 * Reading walks the same element names and leaves unknown elements alone. A value that fails to
 * parse is logged as an error, and the current value is kept. Loading runs from the constructor,
 * so a new settings object starts with its saved state.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Flekosoft.Common.Serialization.Xml;
using Flekosoft.Common;
using Flekosoft.Common.Logging;

namespace Logistream.Plugin.ExternalSystem.MobileCam.Server
{
    internal sealed class MobileCamOperatorSettingsSerializerXml : SerializerXml<MobileCamOperatorSettings>
    {
        /// <summary>
        /// The last argument, the operator Guid as a string, names the file, so Operator must
        /// already be set on the settings object.
        /// </summary>
        public MobileCamOperatorSettingsSerializerXml(MobileCamOperatorSettings serialisableObject, string path) : base(serialisableObject, "MobileCamOperatorSettings", path, serialisableObject.Operator.ToString())
        {
            // Loading runs first, so saved values replace the defaults set by the settings
            // constructor.
            Deserialize();

            // When no file exists yet, the current values, which are the defaults, are written so
            // a file is there from now on.
            if (!CheckFileExist())
            {
                Serialize();
            }

        }

        /// <summary>
        /// The element names written here must match the names InternalDeserialize looks for, or
        /// the values will not load back.
        /// </summary>
        public override void InternalSerialize()
        {
            XmlElement xmlElement = this.XmlDocument.CreateElement("Login");
            xmlElement.InnerText = this.SerializableObject.Login;
            this.XmlRoot.AppendChild(xmlElement);

            xmlElement = this.XmlDocument.CreateElement("Password");
            xmlElement.InnerText = this.SerializableObject.Password;
            this.XmlRoot.AppendChild(xmlElement);

            xmlElement = this.XmlDocument.CreateElement("IsAdmin");
            // bool.ToString writes "True" or "False", which bool.TryParse reads back.
            xmlElement.InnerText = this.SerializableObject.IsAdmin.ToString();
            this.XmlRoot.AppendChild(xmlElement);

            xmlElement = this.XmlDocument.CreateElement("BarcodeString");
            xmlElement.InnerText = this.SerializableObject.BarcodeString;
            this.XmlRoot.AppendChild(xmlElement);

            SerializeButtonsSettings(this.XmlRoot, this.SerializableObject.Buttons);

            // With no menu, no Menu element is written. On loading, Menu is then left as it was.
            if (this.SerializableObject.Menu != null)
                this.SerializeMenuNode(this.XmlRoot, this.SerializableObject.Menu);
        }

        /// <summary>
        /// Each state is written as its enum name, for example &lt;Flash&gt;Screen&lt;/Flash&gt;,
        /// so the enum names must stay stable for old files to load.
        /// </summary>
        private void SerializeButtonsSettings(XmlElement root, Buttons buttons)
        {
            XmlElement xmlButtons = this.XmlDocument.CreateElement("Buttons");
            root.AppendChild(xmlButtons);



            XmlElement xmlButton = this.XmlDocument.CreateElement("Binding");
            xmlButton.InnerText = buttons.Binding.ToString();
            xmlButtons.AppendChild(xmlButton);

            xmlButton = this.XmlDocument.CreateElement("Cameras");
            xmlButton.InnerText = buttons.Cameras.ToString();
            xmlButtons.AppendChild(xmlButton);

            xmlButton = this.XmlDocument.CreateElement("Events");
            xmlButton.InnerText = buttons.Events.ToString();
            xmlButtons.AppendChild(xmlButton);

            xmlButton = this.XmlDocument.CreateElement("Exit");
            xmlButton.InnerText = buttons.Exit.ToString();
            xmlButtons.AppendChild(xmlButton);

            xmlButton = this.XmlDocument.CreateElement("Flash");
            xmlButton.InnerText = buttons.Flash.ToString();
            xmlButtons.AppendChild(xmlButton);

            xmlButton = this.XmlDocument.CreateElement("Scanner");
            xmlButton.InnerText = buttons.Scanner.ToString();
            xmlButtons.AppendChild(xmlButton);

            xmlButton = this.XmlDocument.CreateElement("Disconnect");
            xmlButton.InnerText = buttons.Disconnect.ToString();
            xmlButtons.AppendChild(xmlButton);
        }

        /// <summary>
        /// Writes one Menu element and recurses into child menus, giving XML nested as deeply as
        /// the tree.
        /// </summary>
        private void SerializeMenuNode(XmlElement root, Menu menu)
        {
            XmlElement xmlMenu = this.XmlDocument.CreateElement("Menu");
            root.AppendChild(xmlMenu);

            XmlElement xmlName = this.XmlDocument.CreateElement("Name");
            xmlName.InnerText = menu.Name;
            xmlMenu.AppendChild(xmlName);

            XmlElement xmlId = this.XmlDocument.CreateElement("Id");
            xmlId.InnerText = menu.Id.ToString();
            xmlMenu.AppendChild(xmlId);

            // The Nodes element is filled first and attached to the menu afterwards, so it always
            // follows Name and Id.
            XmlElement xmlNodes = this.XmlDocument.CreateElement("Nodes");
            foreach (var node in menu.Nodes)
            {
                //Event
                if (node is Event)
                {
                    if (node is Event ev)
                    {
                        this.SerializeEventNode(xmlNodes, ev);
                    }
               
                }
                //phyisical menu
                else
                    this.SerializeMenuNode(xmlNodes, node);
            }

            xmlMenu.AppendChild(xmlNodes);
        }

        /// <summary>
        /// Writes an event's Name, Id, Type and its choices as Item children in list order. Events
        /// with no choices get an empty ChoiceList.
        /// </summary>
        private void SerializeEventNode(XmlElement root, Event ev)
        {
            XmlElement xmlEvent = this.XmlDocument.CreateElement("Event");
            root.AppendChild(xmlEvent);

            XmlElement xmlName = this.XmlDocument.CreateElement("Name");
            xmlName.InnerText = ev.Name;
            xmlEvent.AppendChild(xmlName);

            XmlElement xmlId = this.XmlDocument.CreateElement("Id");
            xmlId.InnerText = ev.Id.ToString();
            xmlEvent.AppendChild(xmlId);

            XmlElement xmlType = this.XmlDocument.CreateElement("Type");
            // The type is stored by enum name, for example "Choice", which is how DeserializeEvent
            // parses it.
            xmlType.InnerText = ev.Type.ToString();
            xmlEvent.AppendChild(xmlType);

            XmlElement xmlChoiceList = this.XmlDocument.CreateElement("ChoiceList");
            foreach (string choice in ev.ChoiceList.AsReadOnly())
            {
                XmlElement xmlItem = this.XmlDocument.CreateElement("Item");
                xmlItem.InnerText = choice;
                xmlChoiceList.AppendChild(xmlItem);
            }
            xmlEvent.AppendChild(xmlChoiceList);
        }

        /// <summary>
        /// Applies each known root element to the settings object through its normal setters, so
        /// AccountData is updated as values load.
        /// </summary>
        public override void InternalDeserialize()
        {
            // Saved so the log level can be restored after loading.
            LogRecordLevel oldLevel = this.SerializableObject.LogLevel;

            // Change notifications are turned off while loading and turned back on at the end. The
            // settings constructor rebuilds the JSON menu itself afterwards.
            SerializableObject.IsNotifyPropertyChangedEnabled = false;
            SerializableObject.LogLevel = LogRecordLevel.Trace;

            // Elements are handled in file order. A duplicated element is applied again, so its
            // last occurrence wins.
            foreach (XmlElement xmlNode in this.XmlRoot.ChildNodes)
            {
                if (xmlNode.Name == "IsAdmin")
                {
                    // When the text is not a valid bool, an error is logged and IsAdmin keeps its
                    // previous value.
                    if (bool.TryParse(xmlNode.InnerText, out bool isAdmin))
                    {
                        SerializableObject.IsAdmin = isAdmin;
                    }
                    else
                    {
                        Logger.Instance.AppendLog(new LogRecord(DateTime.Now, new List<string>() { string.Format("Can't load value of {0}.{1}", this.SerializableObject, "IsAdmin") }, LogRecordLevel.Error));
                    }
                }

                // Text is taken as it is. An empty element gives an empty string, not null.
                if (xmlNode.Name == "Login")
                {
                    this.SerializableObject.Login = xmlNode.InnerText;
                }

                if (xmlNode.Name == "Password")
                {
                    this.SerializableObject.Password = xmlNode.InnerText;
                }

                if (xmlNode.Name == "BarcodeString")
                {
                    this.SerializableObject.BarcodeString = xmlNode.InnerText;
                }

                if (xmlNode.Name == "Buttons")
                {
                    this.DeserializeButtonSettings(xmlNode, SerializableObject.Buttons);
                }

                // The settings object itself is passed as the root menu's parent, and each child
                // menu gets its enclosing menu as parent.
                if (xmlNode.Name == "Menu")
                {
                    this.SerializableObject.Menu = this.DeserializeMenu(xmlNode, this.SerializableObject, this.SerializableObject);
                }

            }

            // Turns notifications back on and restores the saved log level.
            SerializableObject.IsNotifyPropertyChangedEnabled = true;
            SerializableObject.LogLevel = oldLevel;
        }

        /// <summary>
        /// Sets each of the seven buttons from its element. Unknown or missing elements leave a
        /// button's state unchanged.
        /// </summary>
        private void DeserializeButtonSettings(XmlElement root, Buttons buttons)
        {
            foreach (XmlElement xmlNode in root.ChildNodes)
            {
                if (xmlNode.Name == "Binding")
                {
                    // Enum.TryParse accepts names and numeric strings, and is case-sensitive here.
                    // On failure, an error is logged and the state is kept.
                    if (Enum.TryParse(xmlNode.InnerText, out ButtonState state))
                    {
                        buttons.Binding = (ButtonState)Enum.Parse(typeof(ButtonState), xmlNode.InnerText);
                    }
                    else
                    {
                        Logger.Instance.AppendLog(new LogRecord(DateTime.Now, new List<string>() { string.Format("Can't load value of Buttons.Binding") }, LogRecordLevel.Error));
                    }
                }

                if (xmlNode.Name == "Cameras")
                {
                    if (Enum.TryParse(xmlNode.InnerText, out ButtonState state))
                    {
                        buttons.Cameras = (ButtonState)Enum.Parse(typeof(ButtonState), xmlNode.InnerText);
                    }
                    else
                    {
                        Logger.Instance.AppendLog(new LogRecord(DateTime.Now, new List<string>() { string.Format("Can't load value of Buttons.Cameras") }, LogRecordLevel.Error));
                    }
                }

                if (xmlNode.Name == "Events")
                {
                    if (Enum.TryParse(xmlNode.InnerText, out ButtonState state))
                    {
                        buttons.Events = (ButtonState)Enum.Parse(typeof(ButtonState), xmlNode.InnerText);
                    }
                    else
                    {
                        Logger.Instance.AppendLog(new LogRecord(DateTime.Now, new List<string>() { string.Format("Can't load value of Buttons.Events") }, LogRecordLevel.Error));
                    }
                }

                if (xmlNode.Name == "Exit")
                {
                    if (Enum.TryParse(xmlNode.InnerText, out ButtonState state))
                    {
                        buttons.Exit = (ButtonState)Enum.Parse(typeof(ButtonState), xmlNode.InnerText);
                    }
                    else
                    {
                        Logger.Instance.AppendLog(new LogRecord(DateTime.Now, new List<string>() { string.Format("Can't load value of Buttons.Exit") }, LogRecordLevel.Error));
                    }
                }

                if (xmlNode.Name == "Flash")
                {
                    if (Enum.TryParse(xmlNode.InnerText, out ButtonState state))
                    {
                        buttons.Flash = (ButtonState)Enum.Parse(typeof(ButtonState), xmlNode.InnerText);
                    }
                    else
                    {
                        Logger.Instance.AppendLog(new LogRecord(DateTime.Now, new List<string>() { string.Format("Can't load value of Buttons.Flash") }, LogRecordLevel.Error));
                    }
                }

                if (xmlNode.Name == "Scanner")
                {
                    if (Enum.TryParse(xmlNode.InnerText, out ButtonState state))
                    {
                        buttons.Scanner = (ButtonState)Enum.Parse(typeof(ButtonState), xmlNode.InnerText);
                    }
                    else
                    {
                        Logger.Instance.AppendLog(new LogRecord(DateTime.Now, new List<string>() { string.Format("Can't load value of Buttons.Scanner") }, LogRecordLevel.Error));
                    }
                }

                if (xmlNode.Name == "Disconnect")
                {
                    if (Enum.TryParse(xmlNode.InnerText, out ButtonState state))
                    {
                        buttons.Disconnect = (ButtonState)Enum.Parse(typeof(ButtonState), xmlNode.InnerText);
                    }
                    else
                    {
                        Logger.Instance.AppendLog(new LogRecord(DateTime.Now, new List<string>() { string.Format("Can't load value of Buttons.Disconnect") }, LogRecordLevel.Error));
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds a menu and its subtree recursively, mirroring SerializeMenuNode, and adds
        /// children in file order.
        /// </summary>
        private Menu DeserializeMenu(XmlElement root, object parent, MobileCamOperatorSettings operatorSettings)
        {
            // Each new node is bound to its parent and to the settings object that owns the whole
            // tree.
            Menu newMenu = new Menu(parent, operatorSettings);
            foreach (XmlElement xmlNode in root.ChildNodes)
            {
                if (xmlNode.Name == "Name")
                {
                    newMenu.Name = xmlNode.InnerText;
                }
                if (xmlNode.Name == "Id")
                {
                    // If the Id is not a valid int, an error is logged and the menu keeps its
                    // default Id.
                    if (int.TryParse(xmlNode.InnerText, out int id))
                    {
                        newMenu.Id = Int32.Parse(xmlNode.InnerText);
                    }
                    else
                    {
                        Logger.Instance.AppendLog(new LogRecord(DateTime.Now, new List<string>() { string.Format("Can't load value of {0}.{1}", newMenu, "Id") }, LogRecordLevel.Error));
                    }
                }
                // Only Menu and Event elements inside Nodes become children; anything else there
                // is ignored.
                if (xmlNode.Name == "Nodes")
                {
                    foreach (XmlElement xmlItemNode in xmlNode.ChildNodes)
                    {
                        if (xmlItemNode.Name == "Menu")
                        {
                            newMenu.Nodes.Add(this.DeserializeMenu(xmlItemNode, newMenu, operatorSettings));
                        }
                        if (xmlItemNode.Name == "Event")
                        {
                            newMenu.Nodes.Add(this.DeserializeEvent(xmlItemNode, newMenu, operatorSettings));
                        }
                    }
                }
            }
            return newMenu;
        }

        /// <summary>
        /// Rebuilds one event, mirroring SerializeEventNode. A missing or bad Id or Type leaves the
        /// Event's default value.
        /// </summary>
        private Event DeserializeEvent(XmlElement root, object parent, MobileCamOperatorSettings operatorSettings)
        {
            Event newEvent = new Event(parent, operatorSettings);

            foreach (XmlElement xmlNode in root.ChildNodes)
            {
                if (xmlNode.Name == "Name")
                {
                    newEvent.Name = xmlNode.InnerText;
                }
                if (xmlNode.Name == "Id")
                {
                    if (int.TryParse(xmlNode.InnerText, out int id))
                    {
                        newEvent.Id = Int32.Parse(xmlNode.InnerText);
                    }
                    else
                    {
                        Logger.Instance.AppendLog(new LogRecord(DateTime.Now, new List<string>() { string.Format("Can't load value of {0}.{1}", newEvent, "Id") }, LogRecordLevel.Error));
                    }
                }
                if (xmlNode.Name == "Type")
                {
                    // The type is parsed by the enum name written by SerializeEventNode.
                    if (Enum.TryParse(xmlNode.InnerText, out EventType resultType))
                    {
                        newEvent.Type = (EventType)Enum.Parse(typeof(EventType), xmlNode.InnerText);
                    }
                    else
                    {
                        Logger.Instance.AppendLog(new LogRecord(DateTime.Now, new List<string>() { string.Format("Can't load value of {0}.{1}", newEvent, "Type") }, LogRecordLevel.Error));
                    }
                }

                // Choices are added in file order, which keeps the order the phone shows.
                if (xmlNode.Name == "ChoiceList")
                {
                    foreach (XmlElement xmlItemNode in xmlNode.ChildNodes)
                    {
                        if (xmlItemNode.Name == "Item")
                        {
                            newEvent.ChoiceList.Add(xmlItemNode.InnerText);
                        }
                    }
                }
            }
            // Events are leaves: no child nodes are read for them.
            return newEvent;
        }
    }
}
