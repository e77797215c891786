/*
 * A Windows Forms user control that lists a server collection in a grid, lets the user add a
 * server through a dialog, and lets the user remove the selected server. Each row shows that
 * server's connection state and has a button that starts or stops it. SetCollection must be called
 * before the add, remove or refresh paths run, because each of them uses the collection field.
 * Each row subscribes to the grid's cell clicks and to its server's events, and disposing the row
 * removes those subscriptions. Rows are disposed before the grid is cleared and again in the
 * control's own Dispose.
 */
#region using

using System;
using System.Windows.Forms;
using Integration.Velrodex.Common;
using Integration.Velrodex.Common.Dialogs;
using Integration.Velrodex.Common.Gng;
using Integration.Velrodex.Common.Gsc;
using Integration.Velrodex.Localization.Strings;

#endregion

namespace Integration.Velrodex.Common.Helpers.Controls
{
    public class GServersConnection : UserControl
    {
        #region Private Members

        /// <summary>
        /// Stays null until SetCollection assigns it, and all later edits and table rebuilds go
        /// through this object.
        /// </summary>
        private GServerCollection _gServersCollection;

        private bool _readOnly;
        #endregion

        #region Constructor

        public GServersConnection()
        {
            InitializeComponent();
            // Goes through the property rather than the field, so the toolbar buttons get their
            // enabled state as soon as InitializeComponent has created them.
            ReadOnly = false;
            AddGeViScopeTsb.Image = Common.Images.Add;
            RemoveGeViScopeTsb.Image = Common.Images.Delete;
        }
        #endregion

        #region Public Functions

        /// <summary>
        /// gServers must be non-null, because UpdateGServersTable enumerates it right away.
        /// </summary>
        public void SetCollection(GServerCollection gServers)
        {
            _gServersCollection = gServers;
            UpdateButtonsEnabling();
            UpdateGServersTable();
        }
        #endregion

        #region Private Functions

        /// <summary>
        /// In read-only mode this leaves both buttons as the ReadOnly setter left them. Otherwise
        /// only Remove is adjusted, and it is enabled only when exactly one row is selected. For
        /// example, zero selected rows after a table rebuild disables Remove.
        /// </summary>
        private void UpdateButtonsEnabling()
        {
            if (ReadOnly)
                return;

            if (GServersTable.SelectedRows.Count != 1)
            {
                RemoveGeViScopeTsb.Enabled = false;
                return;
            }
           
            RemoveGeViScopeTsb.Enabled = true;
        }

        private void UpdateGServersTable()
        {
            // Each row is disposed before Clear so that it unsubscribes from the grid's CellClick
            // and from its server's events. The cast assumes that every row is a
            // GServerDataGridRow, which holds because the grid disallows user-added rows and this
            // method adds only such rows.
            foreach (GServerDataGridRow row in GServersTable.Rows)
                row.Dispose();

            GServersTable.Rows.Clear();
            foreach (GServer gServer in _gServersCollection)
                GServersTable.Rows.Add(new GServerDataGridRow(gServer, GServersTable));
        }

        #endregion

        #region Event Handler

        /// <summary>
        /// Shows the dialog repeatedly until the user cancels or enters a host that is not yet in
        /// the collection. If the host is a duplicate, an error box appears and the dialog opens
        /// again.
        /// </summary>
        private void AddGeViScopeTsb_Click(object sender, EventArgs e)
        {
            using (var dlg = new AddGeViScopeDialog(string.Empty, string.Empty, string.Empty, "sysadmin", "masterkey", GType.Gng))
            {
                bool askAgain = true;
                while (askAgain)
                {
                    if (dlg.ShowDialog(this) == DialogResult.OK)
                    {
                        if (_gServersCollection.Contains(dlg.Host))
                            MessageBox.Show(this,
                                string.Format(CommonString.AllreadyExist, dlg.Host), CommonString.Error, MessageBoxButtons.OK);
                        else
                        {
                            GServer gServer;
                            // The concrete server class follows the type chosen in the dialog, and
                            // the server receives this control's window handle. For any other type
                            // value, the handler returns without adding anything.
                            switch (dlg.GType)
                            {
                                case GType.Gsc:
                                    gServer = new GscGeViScopeServer(Handle, dlg.Host, dlg.UserName, dlg.Password);
                                    break;
                                case GType.Gng:
                                    gServer = new GngGCoreServer(Handle, dlg.Host, dlg.UserName, dlg.Password);
                                    break;
                                default:
                                    return;
                            }

                            _gServersCollection.Add(gServer);
                            // The table is rebuilt in full after an add, so the new server gets a
                            // fresh row with its event subscriptions.
                            UpdateGServersTable();
                            askAgain = false;
                        }
                    }
                    else
                    {
                        askAgain = false;
                    }
                }
            }
        }

        /// <summary>
        /// Selection changes raise RowStateChanged, which keeps the Remove button in step with the
        /// current selection.
        /// </summary>
        private void GServersTable_RowStateChanged(object sender, DataGridViewRowStateChangedEventArgs e)
        {
            UpdateButtonsEnabling();
        }

        private void RemoveGeViScopeTsb_Click(object sender, EventArgs e)
        {
            // Since MultiSelect is off, the selected-row count is either 0 or 1, so this returns
            // only when nothing is selected.
            if (GServersTable.SelectedRows.Count != 1)
                return;

            var selectedRow = GServersTable.SelectedRows[0] as GServerDataGridRow;
            if (selectedRow == null)
                return;

            if (MessageBox.Show(this,
                    string.Format(CommonString.RemoveGeViScope, selectedRow.Host), CommonString.Remove,
                    MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                // The server is found by the host shown in the row and is disposed before it
                // leaves the collection. The rebuild that follows disposes the row, which detaches
                // the row's handlers from that server.
                GServer gserver = _gServersCollection.Find(selectedRow.Host);
                gserver.Dispose();
                _gServersCollection.Remove(gserver);
                
                UpdateGServersTable();
            }
        }
        #endregion

        #region Public Functions

        public GServerCollection GServers
        {
            get { 
                return _gServersCollection; 
            }
        }
        public bool ReadOnly
        {
            get
            {
                return _readOnly;
            }

            // Both buttons first take the negated value, and then UpdateButtonsEnabling narrows
            // Remove to the current selection. For example, setting ReadOnly to false with no row
            // selected ends with Add enabled and Remove disabled.
            set
            {
                _readOnly = value;
                AddGeViScopeTsb.Enabled = !_readOnly;
                RemoveGeViScopeTsb.Enabled = !_readOnly;
                UpdateButtonsEnabling();
            }
        }
        #endregion

        #region Dispose

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Disposing the rows here removes their subscriptions to the grid and to the
                // servers before the designer components are released.
                foreach (GServerDataGridRow row in GServersTable.Rows)
                {
                    row.Dispose();
                }
            }

            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Designer Code

        private void TestBtn_Click(object sender, EventArgs e)
        {
            _gServersCollection.SendActionToAll("CustomAction ( 0, \"Hallo\" )");
        }
        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GServersConnection));
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.AddGeViScopeTsb = new System.Windows.Forms.ToolStripButton();
            this.RemoveGeViScopeTsb = new System.Windows.Forms.ToolStripButton();
            this.GServersTable = new System.Windows.Forms.DataGridView();
            this.ConnectionStateColumn = new System.Windows.Forms.DataGridViewImageColumn();
            this.StartStopColumn = new System.Windows.Forms.DataGridViewButtonColumn();
            this.TypeColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.HostColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.StateColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.toolStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.GServersTable)).BeginInit();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            resources.ApplyResources(this.toolStrip1, "toolStrip1");
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.AddGeViScopeTsb,
            this.RemoveGeViScopeTsb});
            this.toolStrip1.Name = "toolStrip1";
            // 
            // AddGeViScopeTsb
            // 
            resources.ApplyResources(this.AddGeViScopeTsb, "AddGeViScopeTsb");
            this.AddGeViScopeTsb.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.AddGeViScopeTsb.Name = "AddGeViScopeTsb";
            this.AddGeViScopeTsb.Click += new System.EventHandler(this.AddGeViScopeTsb_Click);
            // 
            // RemoveGeViScopeTsb
            // 
            resources.ApplyResources(this.RemoveGeViScopeTsb, "RemoveGeViScopeTsb");
            this.RemoveGeViScopeTsb.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.RemoveGeViScopeTsb.Name = "RemoveGeViScopeTsb";
            this.RemoveGeViScopeTsb.Click += new System.EventHandler(this.RemoveGeViScopeTsb_Click);
            // 
            // GServersTable
            // 
            resources.ApplyResources(this.GServersTable, "GServersTable");
            this.GServersTable.AllowUserToAddRows = false;
            this.GServersTable.AllowUserToDeleteRows = false;
            this.GServersTable.AllowUserToResizeColumns = false;
            this.GServersTable.AllowUserToResizeRows = false;
            this.GServersTable.BackgroundColor = System.Drawing.SystemColors.Window;
            this.GServersTable.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.GServersTable.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ConnectionStateColumn,
            this.StartStopColumn,
            this.TypeColumn,
            this.HostColumn,
            this.StateColumn});
            this.GServersTable.MultiSelect = false;
            this.GServersTable.Name = "GServersTable";
            this.GServersTable.ReadOnly = true;
            this.GServersTable.RowHeadersVisible = false;
            this.GServersTable.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.AutoSizeToAllHeaders;
            this.GServersTable.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.GServersTable.RowStateChanged += new System.Windows.Forms.DataGridViewRowStateChangedEventHandler(this.GServersTable_RowStateChanged);
            // 
            // ConnectionStateColumn
            // 
            resources.ApplyResources(this.ConnectionStateColumn, "ConnectionStateColumn");
            this.ConnectionStateColumn.Name = "ConnectionStateColumn";
            this.ConnectionStateColumn.ReadOnly = true;
            // 
            // StartStopColumn
            // 
            resources.ApplyResources(this.StartStopColumn, "StartStopColumn");
            this.StartStopColumn.Name = "StartStopColumn";
            this.StartStopColumn.ReadOnly = true;
            // 
            // TypeColumn
            // 
            resources.ApplyResources(this.TypeColumn, "TypeColumn");
            this.TypeColumn.Name = "TypeColumn";
            this.TypeColumn.ReadOnly = true;
            // 
            // HostColumn
            // 
            resources.ApplyResources(this.HostColumn, "HostColumn");
            this.HostColumn.Name = "HostColumn";
            this.HostColumn.ReadOnly = true;
            // 
            // StateColumn
            // 
            resources.ApplyResources(this.StateColumn, "StateColumn");
            this.StateColumn.Name = "StateColumn";
            this.StateColumn.ReadOnly = true;
            // 
            // GServersConnection
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.GServersTable);
            this.Controls.Add(this.toolStrip1);
            this.Name = "GServersConnection";
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.GServersTable)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
        #endregion
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton AddGeViScopeTsb;
        private System.Windows.Forms.ToolStripButton RemoveGeViScopeTsb;
        private System.Windows.Forms.DataGridView GServersTable;
        private System.Windows.Forms.DataGridViewImageColumn ConnectionStateColumn;
        private System.Windows.Forms.DataGridViewButtonColumn StartStopColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn TypeColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn HostColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn StateColumn;
    }

    /// <summary>
    /// A grid row bound to one server. It builds its five cells in the same order as the grid
    /// columns: image, button, type, host and state.
    /// </summary>
    internal class GServerDataGridRow : DataGridViewRow, IDisposable
    {
        private readonly GServer _gServer;
        private readonly DataGridView _dataGrid;
        private bool _disposed;

        /// <summary>
        /// The cells are kept as fields so that click and server-event handlers can change their
        /// values after the row is in the grid.
        /// </summary>
        private readonly DataGridViewImageCell _img = new DataGridViewImageCell();
        private readonly DataGridViewButtonCell _btn = new DataGridViewButtonCell();
        private readonly DataGridViewTextBoxCell _type = new DataGridViewTextBoxCell();
        private readonly DataGridViewTextBoxCell _host = new DataGridViewTextBoxCell();
        private readonly DataGridViewTextBoxCell _state = new DataGridViewTextBoxCell();

        public GServerDataGridRow(GServer gServer, DataGridView dataGrid)
        {
            _gServer = gServer;
            _dataGrid = dataGrid;
            // Every row subscribes to the same grid's CellClick, so each click reaches all rows,
            // and each row filters the click in its own handler.
            _dataGrid.CellClick += _dataGrid_CellClick;

            _gServer.ConnectedEvent += _gServer_ConnectedEvent;
            _gServer.DisconnectedEvent += _gServer_DisconnectedEvent;
            _gServer.ReconnectingEvent += _gServer_ReconnectingEvent;

            _host.Value = _gServer.Address;
            _type.Value = _gServer.GType;

            // Initial values are filled in before the cells are added, so the row starts out
            // showing the server's current state.
            UpdateRow();

            Cells.AddRange(_img, _btn, _type, _host, _state);
        }

        public string Host => _gServer.Address;
        public GType Type => _gServer.GType;
        private void _dataGrid_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            // The clicked cell's coordinates are compared with this row's button cell, so only a
            // click on this row's button toggles this server.
            if (e.RowIndex != _btn.RowIndex || e.ColumnIndex != _btn.ColumnIndex)
            {
                return;
            }
            // Toggles the server and refreshes at once, without waiting for a connect or
            // disconnect event.
            _gServer.Started = !_gServer.Started;
            UpdateRow();
        }

        /// <summary>
        /// Maps server state to cell values. A stopped server shows Enable, Disabled and the
        /// disabled image. A started server shows Disable on the button, plus either Connected or
        /// Disconnected text and the matching image.
        /// </summary>
        private void UpdateRow()
        {
            if (_gServer.Started)
            {
                _btn.Value = CommonString.Disable;
                if (_gServer.Connected)
                {
                    _state.Value = CommonString.Connected;
                    _img.Value = Common.Images.Connected;
                }
                else
                {
                    _state.Value = CommonString.Disconnected;
                    _img.Value = Common.Images.Disconnected;
                }
            }
            else
            {
                _btn.Value = CommonString.Enable;
                _state.Value = CommonString.Disabled;
                _img.Value = Common.Images.Disabled;
            }
        }
        private void _gServer_ReconnectingEvent(object sender, EventArgs e)
        {
            // Only the state text and the image change here; the button text stays as UpdateRow
            // last set it.
            _state.Value = CommonString.Reconnecting;
            _img.Value = Common.Images.Disconnected;
        }

        private void _gServer_DisconnectedEvent(object sender, EventArgs e)
        {
            UpdateRow();
        }

        private void _gServer_ConnectedEvent(object sender, EventArgs e)
        {
            UpdateRow();
        }

        #region Disposable
        /// <summary>
        /// Runs this class's cleanup, then the base row's Dispose directly, and then suppresses
        /// finalization.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            base.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected override void Dispose(bool disposing)
        {
            // With this flag, repeated calls unsubscribe only once, while base.Dispose still runs
            // on every call.
            if (!_disposed)
            {
                if (disposing)
                {
                    _dataGrid.CellClick -= _dataGrid_CellClick;
                    _gServer.ConnectedEvent -= _gServer_ConnectedEvent;
                    _gServer.DisconnectedEvent -= _gServer_DisconnectedEvent;
                    _gServer.ReconnectingEvent -= _gServer_ReconnectingEvent;
                }
                _disposed = true;
            }

            base.Dispose(disposing);
        }
        #endregion
    }
}
