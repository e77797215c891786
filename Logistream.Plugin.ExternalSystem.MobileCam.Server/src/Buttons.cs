/*
 * Holds one ButtonState per button so each can be placed independently, and calls the inherited
 * OnPropertyChanged whenever a placement actually changes. Every setter compares before assigning,
 * so writing the current value again is silent and listeners see only real transitions. No
 * property depends on another, so they can be set in any order.
 */
using Flekosoft.Common;

namespace Logistream.Plugin.ExternalSystem.MobileCam.Server
{
    public class Buttons : PropertyChangedErrorNotifyDisposableBase
    {
        #region Fields

        /// <summary>
        /// Six of the seven buttons start as ButtonState.Screen; only Disconnect starts with a
        /// different value.
        /// </summary>
        private ButtonState _binding = ButtonState.Screen;

        private ButtonState _flash = ButtonState.Screen;

        private ButtonState _events = ButtonState.Screen;

        private ButtonState _scanner = ButtonState.Screen;

        private ButtonState _exit = ButtonState.Screen;

        private ButtonState _cameras = ButtonState.Screen;

        /// <summary>
        /// Disconnect defaults to ButtonState.Menu, so a fresh instance differs from the others
        /// only in this button's state.
        /// </summary>
        private ButtonState _disconnect = ButtonState.Menu;
        #endregion

        #region Properties

        public ButtonState Binding
        {
            get => _binding;
            // The equality check guards the notification: setting Binding to Screen on a new
            // instance changes nothing and raises no event, while setting it to another value
            // stores it and notifies once.
            set
            {
                if (_binding != value)
                {
                    _binding = value;
                    OnPropertyChanged();
                }
            }
        }

        public ButtonState Flash
        {
            get => _flash;
            set
            {
                if (_flash != value)
                {
                    _flash = value;
                    OnPropertyChanged();
                }
            }
        }

        public ButtonState Events
        {
            get => _events;
            set
            {
                if (_events != value)
                {
                    _events = value;
                    OnPropertyChanged();
                }
            }
        }

        public ButtonState Scanner
        {
            get => _scanner;
            set
            {
                if (_scanner != value)
                {
                    _scanner = value;
                    OnPropertyChanged();
                }
            }
        }

        public ButtonState Exit
        {
            get => _exit;
            set
            {
                if (_exit != value)
                {
                    _exit = value;
                    OnPropertyChanged();
                }
            }
        }

        public ButtonState Cameras
        {
            get => _cameras;
            set
            {
                if (_cameras != value)
                {
                    _cameras = value;
                    OnPropertyChanged();
                }
            }
        }

        public ButtonState Disconnect
        {
            get => _disconnect;
            set
            {
                if (_disconnect != value)
                {
                    _disconnect = value;
                    OnPropertyChanged();
                }
            }
        }
        #endregion
    }
}
