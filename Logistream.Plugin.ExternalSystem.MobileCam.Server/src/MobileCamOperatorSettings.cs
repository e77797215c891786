/*
 * Holds one operator's phone-app settings and mirrors every change into an AccountData object that
 * represents the phone account. The constructor sets default credentials, then attaches an XML
 * serializer that immediately loads any saved file for this operator. After loading, it copies the
 * button states into AccountData and rebuilds AccountData's JSON menu from the Menu tree. Setters
 * for Login, Password, IsAdmin and BarcodeString write straight into AccountData. A Menu change,
 * including any change inside the tree, raises "Menu", which makes UpdateEvents rebuild the whole
 * JSON menu. Button changes re-copy all seven button states and are re-raised as "Buttons.<name>".
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using Flekosoft.Common;
using Flekosoft.Common.Serialization;
using Logistream.Common.Interfaces;
using Logistream.Plugin.ExternalSystem.MobileCam.Server;
using Logistream.Integration.MobileCam;
using System.Diagnostics;
using Flekosoft.Common.Logging;

namespace Logistream.Plugin.ExternalSystem.MobileCam.Server
{
    public class MobileCamOperatorSettings : PropertyChangedErrorNotifyDisposableBase
    {
        #region Constructors

        /// <summary>
        /// The order of steps matters: AccountData must exist before any setter runs, and Operator
        /// must be set before the serializer is built. Defaults are set before loading, so saved
        /// values override them.
        /// </summary>
        public MobileCamOperatorSettings(IOperator oper) : base(string.Format("SmartphoneConnect operator settings of {0}", oper))
        {
            _oper = oper;
            oper.PropertyChanged += _oper_PropertyChanged;

            // Login, Password and IsAdmin still hold their unset values here; the setters below
            // fill AccountData in as they run.
            AccountData = new AccountData(oper.Guid, this.Login, this.Password, this.IsAdmin, oper.IsEnabled);

            this.Operator = oper.Guid;
            this.Login = oper.Name;
            // The default password is the operator name plus "pass", for example "Dock1" becomes
            // "Dock1pass". A saved file replaces it during loading.
            this.Password = oper.Name + "pass";

            // Subscribed only after the defaults are set, so setting them never triggers
            // UpdateEvents.
            PropertyChanged += MobileCamOperatorSettings_PropertyChanged;

            // Saved files normally go next to the running executable. If that folder path contains
            // "test" or "dotnet" in any letter case, the temp folder is used instead.
            string path = AppDomain.CurrentDomain.BaseDirectory;
            if (path.ToLower().Contains("test") || path.ToLower().Contains("dotnet"))
            {
                path = System.IO.Path.GetTempPath();
            }

            // Ensures a trailing separator so the folder names below are joined correctly.
            if (path[path.Length - 1] != Path.DirectorySeparatorChar)
            {
                path += Path.DirectorySeparatorChar;
            }

            // For example, "C:\App" becomes "C:\App\Data\MobileCamIntegration\Operators\".
            path = path + "Data" + Path.DirectorySeparatorChar + "MobileCamIntegration" + Path.DirectorySeparatorChar + "Operators" + Path.DirectorySeparatorChar;


            // Building the serializer loads this operator's saved file at once, or writes a new
            // file when none exists (see its constructor).
            Serializers.Add(new MobileCamOperatorSettingsSerializerXml(this, path));


            // Called explicitly because the menu is loaded while IsNotifyPropertyChangedEnabled is
            // false. This makes AccountData.Menu reflect whatever was loaded.
            UpdateEvents();

            #region Buttons visibility

            // The button states are copied after loading, so saved values reach AccountData as
            // integer enum values.
            AccountData.ButtonsState.binding = (int) this.Buttons.Binding;
            AccountData.ButtonsState.flash = (int)this.Buttons.Flash;
            AccountData.ButtonsState.cameras = (int)this.Buttons.Cameras;
            AccountData.ButtonsState.events = (int)this.Buttons.Events;
            AccountData.ButtonsState.exit = (int)this.Buttons.Exit;
            AccountData.ButtonsState.scanner = (int)this.Buttons.Scanner;
            AccountData.ButtonsState.disconnect = (int)this.Buttons.Disconnect;

            // Subscribed only after the initial copy, so changes made from now on keep AccountData
            // in step.
            this.Buttons.PropertyChanged += Buttons_PropertyChanged;

            #endregion
        }

        /// <summary>
        /// Re-copies all seven states whichever button changed, so AccountData never holds a
        /// partial update.
        /// </summary>
        private void Buttons_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            AccountData.ButtonsState.binding = (int) this.Buttons.Binding;
            AccountData.ButtonsState.flash = (int)this.Buttons.Flash;
            AccountData.ButtonsState.cameras = (int)this.Buttons.Cameras;
            AccountData.ButtonsState.events = (int)this.Buttons.Events;
            AccountData.ButtonsState.exit = (int)this.Buttons.Exit;
            AccountData.ButtonsState.scanner = (int)this.Buttons.Scanner;
            AccountData.ButtonsState.disconnect = (int)this.Buttons.Disconnect;

            // Re-raises the change on this object with a "Buttons." prefix, for example
            // "Buttons.Flash".
            OnPropertyChanged("Buttons." + e.PropertyName);
        }

        #endregion

        #region Private fields
        private bool _isAdmin;
        private string _login;
        private string _password;
        private string _barcodeString;
        private Menu _menu;
        /// <summary>
        /// Kept so the IsEnabled handler can read the operator's current value.
        /// </summary>
        private IOperator _oper;

        #endregion

        #region Public Properties

        /// <summary>
        /// The Guid's string form is used as the XML file name, so it must be set before the
        /// serializer is created.
        /// </summary>
        public Guid Operator { get; set; }

        /// <summary>
        /// The setter moves the change subscription from the old tree to the new one. Nested edits
        /// therefore raise "Menu", and that rebuilds AccountData.Menu through UpdateEvents.
        /// </summary>
        public Menu Menu
        {
            get => _menu;
            set
            {
                if (_menu != value)
                {
                    if (_menu != null)
                        _menu.PropertyChanged -= _menu_PropertyChanged;

                    _menu = value;

                    if (_menu != null)
                        _menu.PropertyChanged += _menu_PropertyChanged;

                    OnPropertyChanged("Menu");
                }
            }
        }

        /// <summary>
        /// Any change inside the tree is reported as a change of Menu as a whole.
        /// </summary>
        private void _menu_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged("Menu");
          
        }

        /// <summary>
        /// This setter and the three that follow share one pattern: they act only on a real change,
        /// log it, write the value into AccountData, and then notify.
        /// </summary>
        public bool IsAdmin
        {
            get { return _isAdmin; }

            set
            {
                if (!Equals(_isAdmin, value))
                {
                    AppendDebugLogMessage(string.Format("{0}.{1} was changed from {2} to {3}", this, "IsAdmin", _isAdmin, value));

                    _isAdmin = value;

                    AccountData.IsAdmin = _isAdmin;

                    OnPropertyChanged("IsAdmin");
                }
            }
        }

        public string Login
        {
            get => _login;
            set
            {
                if (!Equals(_login, value))
                {
                    AppendDebugLogMessage(string.Format("{0}.{1} was changed from {2} to {3}", this, "Login", _login, value));

                    _login = value;

                    AccountData.Login = _login;

                    OnPropertyChanged("Login");
                }
            }
        }

        public string Password
        {
            get => _password;
            set
            {
                if (!Equals(_password, value))
                {
                    // Unlike the other setters, this message leaves out the old and new values.
                    AppendDebugLogMessage(string.Format("{0}.{1} was changed", this, "Password"));

                    _password = value;

                    AccountData.Password = _password;

                    OnPropertyChanged("Password");
                }
            }
        }

        public string BarcodeString
        {
            get => _barcodeString;
            set
            {
                if (!Equals(_barcodeString, value))
                {
                    AppendDebugLogMessage(string.Format("{0}.{1} was changed from {2} to {3}", this, "BarcodeString", _barcodeString, value));

                    _barcodeString = value;

                    AccountData.BarcodeString = _barcodeString;

                    OnPropertyChanged("BarcodeString");
                }
            }
        }

        /// <summary>
        /// Created once and never replaced, so the handler attached in the constructor stays valid
        /// for this object's lifetime.
        /// </summary>
        public Buttons Buttons { get; } = new Buttons();

        /// <summary>
        /// Never reassigned, and kept in step through the setters, the Buttons handler, the
        /// operator's IsEnabled changes and UpdateEvents.
        /// </summary>
        public AccountData AccountData { get; }
        #endregion

        #region Private methods

        /// <summary>
        /// Only IsEnabled is passed on from the operator; its other property changes are ignored.
        /// </summary>
        private void _oper_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsEnabled")
            {
                AccountData.IsEnabled = _oper.IsEnabled;
            }
        }

        /// <summary>
        /// Searches depth-first and checks the node itself before its children, returning the first
        /// match or null. For example, when ids 5 and 7 sit under a branch listed before id 9,
        /// looking for 9 searches that whole branch first.
        /// </summary>
        internal Menu FindMenuById(Menu menu, int id)
        {
            Menu found = null;
            if (menu.Id == id)
            {
                found = menu;
            }
            else
            {
                foreach (Menu node in menu.Nodes)
                {
                    found = FindMenuById(node, id);
                    if (found != null)
                    {
                        break;
                    }
                }
            }

            return found;
        }

        /// <summary>
        /// Any "Menu" notification, whether a replacement or a nested edit, rebuilds the whole JSON
        /// menu.
        /// </summary>
        private void MobileCamOperatorSettings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Menu")
                UpdateEvents();
        }

        private void UpdateEvents()
        {
            // With no menu, the phone account gets a null menu instead of an empty one.
            if (this.Menu == null)
            {
                this.AccountData.Menu = null;
                return;
            }

            this.AccountData.Menu = new Logistream.Integration.MobileCam.Json.Menu();
            this.UpdateMenu(this.AccountData.Menu, this.Menu);
        }

        /// <summary>
        /// Builds the JSON tree recursively. Each list is a List&lt;object&gt; because it mixes
        /// child menus, simple events and choice events, kept in node order.
        /// </summary>
        private void UpdateMenu(Logistream.Integration.MobileCam.Json.Menu jsonMenu, Menu menu)
        {
            jsonMenu.name = menu.Name;



            jsonMenu.list = new List<object>();

            foreach (var node in menu.Nodes)
            {
                if (node is Event)
                {
                    var ev = node as Event;
                    // Comment events are sent in the same shape as simple events; only their type
                    // string differs.
                    if (ev.Type == EventType.Simple || ev.Type == EventType.Comment)
                    {
                        var evSimple = new Logistream.Integration.MobileCam.Json.EventSimple();
                        this.UpdateEventSimple(evSimple, ev);

                        jsonMenu.list.Add(evSimple);
                    }

                    else if (ev.Type == EventType.Choice)
                    {
                        var evChoice = new Logistream.Integration.MobileCam.Json.EventChoice();
                        this.UpdateEventChoice(evChoice, ev);

                        jsonMenu.list.Add(evChoice);
                    }
                }
                else if (node != null)
                {
                    Menu menuBranch = node;
                    var menuChild = new Logistream.Integration.MobileCam.Json.Menu();
                    this.UpdateMenu(menuChild, menuBranch);
                    jsonMenu.list.Add(menuChild);
                }
            }
        }

        /// <summary>
        /// The id defaults to -1 and the type to an empty string; both are replaced from the
        /// event's own Id and Type.
        /// </summary>
        private void UpdateEventSimple(Logistream.Integration.MobileCam.Json.EventSimple ev, Event eventNode)
        {
            ev.name = eventNode.Name;
            ev.type = string.Empty;
            ev.id = -1;

            if (eventNode != null)
            {
                // Maps the enum to lowercase strings. An unlisted type keeps the empty string.
                switch (eventNode.Type)
                {
                    case EventType.Simple:
                        ev.type = "simple";
                        break;
                    case EventType.Choice:
                        ev.type = "choice";
                        break;
                    case EventType.Comment:
                        ev.type = "comment";
                        break;
                    default:
                        break;
                }
                ev.id = eventNode.Id;
            }
        }

        /// <summary>
        /// Same mapping as UpdateEventSimple, plus a copy of the choice texts into a new list.
        /// </summary>
        private void UpdateEventChoice(Logistream.Integration.MobileCam.Json.EventChoice ev, Event eventNode)
        {
            ev.name = eventNode.Name;
            ev.type = string.Empty;
            ev.id = -1;

            ev.choice = new List<string>();

            if (eventNode != null)
            {
                switch (eventNode.Type)
                {
                    case EventType.Simple:
                        ev.type = "simple";
                        break;
                    case EventType.Choice:
                        ev.type = "choice";
                        break;
                    case EventType.Comment:
                        ev.type = "comment";
                        break;
                    default:
                        break;
                }
                ev.id = eventNode.Id;
            }

            if (eventNode != null)
            {
                // The choices are copied in their stored order, so the phone shows them in that
                // order.
                foreach (string choice in eventNode.ChoiceList)
                {
                    ev.choice.Add(choice);
                }
            }
        }

        /// <summary>
        /// Tries 1, 2, 3 and so on until an id is found that no menu or event uses, so it returns
        /// the smallest free positive id. For example, with ids 1, 2 and 4 in use it returns 3.
        /// With no menu it returns 1.
        /// </summary>
        internal int GenerateIdForEvent()
        {
            bool idIsFound = true;
            int id = 0;

            while (idIsFound)
            {
                id++;
                idIsFound = FoundIdInMenu(Menu, id);
            }
            return id;
        }

        /// <summary>
        /// Checks this node's id, then recurses into every child node. A null menu counts as "not
        /// found".
        /// </summary>
        private bool FoundIdInMenu(Menu menu, int id)
        {
            if (menu == null)
                return false;

            if (id == menu.Id)
            {
                return true;
            }
            foreach (var node in menu.Nodes)
            {
                if (node != null)
                {
                    if (FoundIdInMenu(node, id))
                        return true;
                }
                //Event
                if (node is Event)
                {
                    var ev = node as Event;
                    if (id == ev.Id)
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Detaches from the operator and disposes the owned Buttons and Menu objects before the
        /// base class cleans up.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _oper.PropertyChanged -= _oper_PropertyChanged;
                Buttons.Dispose();
                Menu?.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion
    }
}
