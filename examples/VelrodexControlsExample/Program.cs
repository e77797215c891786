/*
 * Example of the Velrodex WinForms controls: the server list (GServersConnection) bound to a
 * GServerCollection kept in Data/AlvezoIntegration beside the program, the server tree (a
 * GServerNode per server with its channels) and the live viewer of the selected channel.
 * Usage: VelrodexControlsExample.exe [host]   (host: a G-Core server to add and start)
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Windows.Forms;
using Integration.Velrodex.Common;
using Integration.Velrodex.Common.Gng;
using Integration.Velrodex.Common.Helpers;
using Integration.Velrodex.Common.Helpers.Controls;
using Integration.Velrodex.Common.Helpers.Controls.Tree;

namespace VelrodexControlsExample
{
    internal static class Program
    {
        [STAThread]
        private static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            string dataDirectory = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "AlvezoIntegration") + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(dataDirectory);

            using (var servers = new GServerCollection(IntPtr.Zero, 32, dataDirectory))
            {
                servers.LoadCollection();
                if (args.Length > 0 && !servers.Contains(args[0]))
                {
                    servers.Add(new GngGCoreServer(IntPtr.Zero, args[0], "sysadmin", "masterkey") { Started = true });
                }

                Application.Run(new MainForm(servers));
            }
        }
    }

    internal class MainForm : Form
    {
        private readonly GServerCollection _servers;
        private readonly TreeView _tree = new TreeView { Dock = DockStyle.Fill, ImageList = Images.ImageList, HideSelection = false };
        private readonly Panel _viewerPanel = new Panel { Dock = DockStyle.Fill };

        public MainForm(GServerCollection servers)
        {
            _servers = servers;
            Text = "Velrodex controls example";
            Width = 1000;
            Height = 600;

            var connection = new GServersConnection { Dock = DockStyle.Top, Height = 180 };
            connection.SetCollection(servers);

            var split = new SplitContainer { Dock = DockStyle.Fill };
            split.Panel1.Controls.Add(_tree);
            split.Panel1.Controls.Add(connection);
            split.Panel2.Controls.Add(_viewerPanel);
            Controls.Add(split);
            split.SplitterDistance = 420;

            foreach (GServer server in servers)
            {
                AddServerNode(server);
            }

            servers.CollectionChanged += Servers_CollectionChanged;
            _tree.AfterSelect += Tree_AfterSelect;
        }

        private void AddServerNode(GServer server)
        {
            var node = new GServerNode(_tree, server);
            _tree.Nodes.Add(node);
            node.UpdateNode();
        }

        private void Servers_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new NotifyCollectionChangedEventHandler(Servers_CollectionChanged), sender, e);
                return;
            }

            if (e.OldItems != null)
            {
                foreach (GServer server in e.OldItems)
                {
                    foreach (TreeNode node in _tree.Nodes)
                    {
                        if (node is GServerNode serverNode && serverNode.GServer == server)
                        {
                            ShowViewer(null);
                            _tree.Nodes.Remove(serverNode);
                            serverNode.Dispose();
                            break;
                        }
                    }
                }
            }

            if (e.NewItems != null)
            {
                foreach (GServer server in e.NewItems)
                {
                    AddServerNode(server);
                }
            }
        }

        private void Tree_AfterSelect(object sender, TreeViewEventArgs e)
        {
            ShowViewer((e.Node as GMediaChannelNode)?.Viewer);
        }

        private void ShowViewer(Control viewer)
        {
            foreach (Control old in _viewerPanel.Controls)
            {
                old.Visible = false;
            }

            _viewerPanel.Controls.Clear();
            if (viewer != null)
            {
                viewer.Dock = DockStyle.Fill;
                _viewerPanel.Controls.Add(viewer);
                viewer.Visible = true;
            }
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            _servers.CollectionChanged -= Servers_CollectionChanged;
            ShowViewer(null);
            foreach (TreeNode node in _tree.Nodes)
            {
                (node as IDisposable)?.Dispose();
            }

            base.OnFormClosed(e);
        }
    }
}
