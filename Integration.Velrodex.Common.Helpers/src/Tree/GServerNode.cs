/*
 * Tree node for one GServer that keeps its children in step with the server's media channels. The
 * constructor subscribes to the server's connect, disconnect and setup-changed events. Each
 * handler re-posts itself to the tree's thread before calling UpdateNode. UpdateNode picks the
 * image from the connection state, then runs UpdateChannelNodes, which removes nodes for channels
 * the server no longer lists, adds nodes for new ones and refreshes each child node. Dispose
 * detaches the same three handlers and disposes the children.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Integration.Velrodex.Common;

namespace Integration.Velrodex.Common.Helpers.Controls.Tree
{
    public class GServerNode : GServerNodeBase
    {
        private readonly GServer _gServer;

        public GServerNode(TreeView treeView, GServer gServer)
            : base(treeView)
        {
            _gServer = gServer;

            Text = gServer.Address;

            GServer.ConnectedEvent += _gServer_ConnectionEvent;
            GServer.DisconnectedEvent += _gServer_ConnectionEvent;
            GServer.SetupChanged += _gServer_SetupChanged;
        }

        public GServer GServer
        {
            get
            {
                return _gServer;
            }
        }

        private void _gServer_SetupChanged(object sender, EventArgs e)
        {
            // Events can arrive on another thread. BeginInvoke queues this same handler on the
            // thread that owns the tree view, where InvokeRequired is false and UpdateNode runs.
            if (ParentView.InvokeRequired)
            {
                ParentView.BeginInvoke(new EventHandler(_gServer_SetupChanged), sender, e);
            }
            else
            {
                UpdateNode();
            }
        }

        private void _gServer_ConnectionEvent(object sender, EventArgs e)
        {
            if (ParentView.InvokeRequired)
            {
                ParentView.BeginInvoke(new EventHandler(_gServer_ConnectionEvent), sender, e);
            }
            else
            {
                UpdateNode();
            }
        }

        public override void UpdateNode()
        {
            try
            {
                TreeViewHelper.HideCheckBox(ParentView, this);

                // Index 0 marks a connected server and index 1 a disconnected one.
                int index = 0;
                if (!GServer.Connected)
                {
                    index = 1;
                }

                ImageIndex = index;
                StateImageIndex = index;
                SelectedImageIndex = index;

                UpdateChannelNodes();
            }
            catch (Exception ex)
            {
                Logger.AppendException(ex);
            }
        }

        /// <summary>
        /// Linear search of the direct children, matching each channel with ==. Nodes of other
        /// types are skipped.
        /// </summary>
        protected bool ContainsChannel(GMediaChannel channel)
        {
            foreach (var node in Nodes)
            {
                var channelNode = node as GMediaChannelNode;
                if (channelNode != null)
                {
                    if (channelNode.MediaChannel == channel)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        protected virtual void UpdateChannelNodes()
        {
            List<GMediaChannelNode> toDelete = new List<GMediaChannelNode>();
            foreach (var node in Nodes)
            {
                var channelNode = node as GMediaChannelNode;
                if (channelNode != null)
                {
                    if (!GServer.MediaChannels.Contains(channelNode.MediaChannel))
                    {
                        toDelete.Add(channelNode);
                    }
                }
            }

            // Removal runs in a second pass so Nodes is not changed while it is being enumerated.
            // Each removed node is disposed so it releases its viewer control.
            foreach (var channelNode in toDelete)
            {
                Nodes.Remove(channelNode);

                channelNode.Dispose();
            }

            // Example: the server lists A and B, and the children are A and C. C was removed
            // above, B is added here, and A keeps its existing node.
            foreach (var channel in GServer.MediaChannels)
            {
                if (!ContainsChannel(channel))
                {
                    GMediaChannelNode node = new GMediaChannelNode(channel, TreeView);
                    Nodes.Add(node);
                }
            }

            // Each GServerNodeBase child is refreshed, including the channel nodes just added.
            foreach (var node in Nodes)
            {
                var serverNode = node as GServerNodeBase;
                if (serverNode != null)
                {
                    serverNode.UpdateNode();
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // These handlers were attached in the constructor. Detaching them stops the
                // server's events from reaching this node after disposal.
                GServer.ConnectedEvent -= _gServer_ConnectionEvent;
                GServer.DisconnectedEvent -= _gServer_ConnectionEvent;
                GServer.SetupChanged -= _gServer_SetupChanged;

                foreach (var node in Nodes)
                {
                    var disposable = node as IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }
            }

            base.Dispose(disposing);
        }
    }
}
