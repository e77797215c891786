/*
 * Holds one account's credentials, flags and session link, and calls the inherited
 * OnPropertyChanged whenever a settable value actually changes. Logged-on state has no field of
 * its own. It is derived from whether an EndpointData is attached, so attaching or clearing that
 * endpoint is what listeners see as logging the account on or off. Guid is fixed at construction,
 * while ButtonsState and Menu raise no change notifications of their own.
 */
using Logistream.Integration.MobileCam.Json;
using System;

namespace Logistream.Integration.MobileCam
{
    public class AccountData : Flekosoft.Common.PropertyChangedErrorNotifyDisposableBase
    {
        private EndpointData _endpointData;
        private bool _isAdmin;
        private string _barcodeString;
        private string _password;
        private string _login;
        private bool _isEnabled;

        public ButtonsState ButtonsState { get; } = new ButtonsState();
        /// <summary>
        /// Values are assigned through the setters, so each one passes the change check and calls
        /// OnPropertyChanged. BarcodeString is not set here and stays null, and Guid is assigned
        /// directly because it has no setter.
        /// </summary>
        public AccountData(Guid guid, string login, string password, bool isAdmin, bool isEnabled)
        {
            Login = login;
            Password = password;
            IsAdmin = isAdmin;
            Guid = guid;
            IsEnabled = isEnabled;
        }
        public Guid Guid { get; }
        public string Login
        {
            get
            {
                return _login;
            }
            set
            {
                // String inequality compares content, so assigning an equal string raises no
                // notification; the same pattern is used by every notifying setter in this class.
                if (_login != value)
                {
                    _login = value;
                    OnPropertyChanged(nameof(Login));
                }
            }
        }
        public string Password
        {
            get
            {
                return _password;
            }
            set
            {
                if (_password != value)
                {
                    _password = value;
                    OnPropertyChanged(nameof(Password));
                }
            }
        }
        public string BarcodeString
        {
            get
            {
                return _barcodeString;
            }
            set
            {
                if (_barcodeString != value)
                {
                    _barcodeString = value;
                    OnPropertyChanged(nameof(BarcodeString));
                }
            }
        }



        public bool IsAdmin
        {
            get
            {
                return _isAdmin;
            }
            set
            {
                if (_isAdmin != value)
                {
                    _isAdmin = value;
                    OnPropertyChanged(nameof(IsAdmin));
                }
            }
        }
        public bool IsEnabled
        {
            get
            {
                return _isEnabled;
            }
            set
            {
                if (_isEnabled != value)
                {
                    _isEnabled = value;
                    OnPropertyChanged(nameof(IsEnabled));
                }
            }
        }
        public Json.Menu Menu { get; set; }
        /// <summary>
        /// True exactly when EndpointData is non-null. Because it has no field, the EndpointData
        /// setter announces it as well.
        /// </summary>
        public bool IsLoggedOn
        {
            get
            {
                return EndpointData != null;
            }
        }

        public EndpointData EndpointData
        {
            get
            {
                return _endpointData;
            }
            set
            {
                if (_endpointData != value)
                {
                    _endpointData = value;
                    OnPropertyChanged(nameof(EndpointData));
                    // Raised alongside EndpointData because IsLoggedOn is computed from it;
                    // without this line, bindings on IsLoggedOn would not refresh when a session
                    // is attached or cleared to null.
                    OnPropertyChanged(nameof(IsLoggedOn));
                }
            }
        }
    }
}
