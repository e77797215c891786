/*
 * Shows a fixed-size dialog where the user enters a host, user name, password and server type,
 * filling empty fields with localhost or the supplied defaults. Each TextChanged or
 * SelectedIndexChanged handler copies its control's value into a backing field and raises
 * DialogPropertyChanged tagged with a PropertyType, so subscribers see every edit as it happens.
 * OK, or Return in any text box, calls Add, which reads all controls again, sets DialogResult.OK
 * and closes; Cancel closes with DialogResult.Cancel.
 */
using System;
using System.Windows.Forms;
using Integration.Velrodex.Localization.Strings;

namespace Integration.Velrodex.Common.Dialogs
{
    public partial class AddGeViScopeDialog : Form
    {
        /// <summary>
        /// Backing fields for the read-only properties; the change handlers keep them in step with
        /// the controls, so they hold the last edits even after Cancel.
        /// </summary>
        private string _userName;
        private string _password;
        private string _host;
        private GType _type;
        private EventHandler<LogOnDialogPropertyChangedEventArgs> _dialogPropertyChanged;

        /// <summary>
        /// Setting each control's Text here runs its TextChanged handler when the value changes,
        /// which fills the backing fields; nothing outside can have subscribed to
        /// DialogPropertyChanged yet.
        /// </summary>
        public AddGeViScopeDialog(string server, string userName, string password, string defaultUserName, string defaultPassword, GType type)
        {
            this.InitializeComponent();
            ServerTypeCb.Items.Clear();

            // Only Gng and Gsc are listed, and the list is a drop-down list, so None can never be
            // picked.
            ServerTypeCb.Items.Add(GType.Gng);
            ServerTypeCb.Items.Add(GType.Gsc);

            this._userName = string.Empty;
            this._password = string.Empty;
            HostTb.Text = server;
            UserNameTb.Text = userName;
            PasswordMTB.Text = password;

            // A null or empty server falls back to localhost, e.g. server null gives Host
            // "localhost".
            if (string.IsNullOrEmpty(HostTb.Text))
            {
                HostTb.Text = "localhost";
            }

            if (string.IsNullOrEmpty(UserNameTb.Text))
            {
                UserNameTb.Text = defaultUserName;
            }

            if (string.IsNullOrEmpty(PasswordMTB.Text))
            {
                PasswordMTB.Text = defaultPassword;
            }

            // None means no type was passed, so Gng is preselected; selecting raises
            // SelectedIndexChanged, which sets _type.
            if (type != GType.None)
            {
                this.ServerTypeCb.SelectedItem = type;
            }
            else
            {
                this.ServerTypeCb.SelectedItem = GType.Gng;
            }
            
            // Replaces the Name set by the designer with the localized dialog name.
            this.Name = CommonString.DialogNameAddGeViScope;
        }


        public string Host
        {
            get
            {
                return this._host;

            }
        }

        public string Password
        {
            get
            {
                return this._password;
            }
        }

        public string UserName
        {
            get
            {
                return this._userName;
            }
        }

        public GType GType
        {
            get
            {
                return this._type;
            }
        }


        private void CancelBtnClickHandler(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Reads every control again rather than relying on the fields, then closes with OK; the
        /// cast relies on the constructor having selected an item.
        /// </summary>
        private void Add()
        {
            this._host = HostTb.Text;
            this._userName = UserNameTb.Text;
            this._password = PasswordMTB.Text;
            this._type = (GType)ServerTypeCb.SelectedItem;

            DialogResult = DialogResult.OK;
            Close();
        }

        private void OkBtnClickHandler(object sender, EventArgs e)
        {
            this.Add();
        }

        /// <summary>
        /// Return in the password, user name or host box commits the dialog the same way as OK.
        /// </summary>
        private void PasswordMtbKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                this.Add();
            }
        }

        private void UserNameTbKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                this.Add();
            }
        }

        /// <summary>
        /// Focuses OK each time the form becomes visible, so Return or Space then activates it.
        /// </summary>
        private void AddGeViScopeDialogVisibleChanged(object sender, EventArgs e)
        {
            if (this.Visible)
            {
                OkBtn.Focus();
            }
        }

        private void HostTbKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                this.Add();
            }
        }

        private void HostTbTextChanged(object sender, EventArgs e)
        {
            this._host = HostTb.Text;
            OnDialogPropertyChanged(new LogOnDialogPropertyChangedEventArgs(HostTb.Text, PropertyType.Server));
        }

        private void UserNameTbTextChanged(object sender, EventArgs e)
        {
            this._userName = UserNameTb.Text;
            OnDialogPropertyChanged(new LogOnDialogPropertyChangedEventArgs(UserNameTb.Text, PropertyType.Username));
        }

        private void ServerTypeCb_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A null selection, as after the list is cleared, maps to None; the event text is the
            // enum name, e.g. "Gsc".
            this._type = ServerTypeCb.SelectedItem is GType ? (GType)ServerTypeCb.SelectedItem : GType.None;
            OnDialogPropertyChanged(new LogOnDialogPropertyChangedEventArgs(this._type.ToString(), PropertyType.Type));
        }


        private void PasswordMtbMaskInputRejected(object sender, MaskInputRejectedEventArgs e)
        {
            
        }

        private void PasswordMtbTextChanged(object sender, EventArgs e)
        {
            this._password = PasswordMTB.Text;
            OnDialogPropertyChanged(new LogOnDialogPropertyChangedEventArgs(PasswordMTB.Text, PropertyType.Password));
        }

        /// <summary>
        /// Custom accessors route subscriptions to the private delegate, which the designer's
        /// Dispose sets to null.
        /// </summary>
        public event EventHandler<LogOnDialogPropertyChangedEventArgs> DialogPropertyChanged
        {
            add { this._dialogPropertyChanged += value; }
            remove { this._dialogPropertyChanged -= value; }
        }

        private void OnDialogPropertyChanged(LogOnDialogPropertyChangedEventArgs e)
        {
            // With no subscribers the delegate is null and nothing is called.
            this._dialogPropertyChanged?.Invoke(this, e);
        }
    }
}
