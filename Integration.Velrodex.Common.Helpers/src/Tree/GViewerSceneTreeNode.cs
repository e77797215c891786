/*
 * Tree node for a GScene, one level below the client node, whose children mirror the scene's
 * view-window collection. Unlike the client node, a property change on the scene both refreshes
 * the label and rebuilds the children. UpdateTree adds nodes for new windows, removes nodes whose
 * windows are gone, and calls UpdateTree on each window node.
 */
using Integration.Velrodex.Common;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Generic;

namespace Integration.Velrodex.Common.Helpers.Controls.Tree
{
    class GViewerSceneTreeNode : TreeNode
    {
        #region Construction

        public GViewerSceneTreeNode(GScene scene)
        {
            Scene = scene;

            Scene.PropertyChanged += Scene_PropertyChanged;

            this.Text = Scene.ToString();
        }

        #endregion Construction

        #region Event Handler

        private void Scene_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.Text = Scene.ToString();

            // Any scene property change triggers a full child sync, so window nodes appear without
            // a call from the parent client node.
            UpdateTree();
        }

        #endregion Event Handler

        #region Public-Properties

        public GScene Scene { get; }

        #endregion Public-Properties

        #region Privates

        private bool ContainsNode(GViewWindow viewWindow)
        {
            foreach (var node in Nodes)
            {
                var windowNode = node as GViewerWindowTreeNode;
                if (windowNode != null)
                {
                    if (windowNode.ViewWindow == viewWindow)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        #endregion Privates

        #region Public-Methods

        internal void UpdateTree()
        {
            // A null collection leaves the current children untouched rather than clearing them.
            if (Scene.ViewWindowCollection == null)
            {
                return;
            }

            foreach (var viewWindow in Scene.ViewWindowCollection)
            {
                if (!ContainsNode(viewWindow))
                {
                    this.Nodes.Add(new GViewerWindowTreeNode(viewWindow));
                }
            }

            var toRemove = new List<TreeNode>();
            foreach (var node in Nodes)
            {
                var viewerWindowTreeNode = node as GViewerWindowTreeNode;
                if (viewerWindowTreeNode != null)
                {
                    // A window node stays only while its ViewWindow is still in the collection.
                    // Example: windows W1 and W2 with existing nodes W1 and W3 end this pass with
                    // nodes W1 and W2, since W2 was added above.
                    if (!Scene.ViewWindowCollection.Contains(viewerWindowTreeNode.ViewWindow))
                    {
                        toRemove.Add(node as TreeNode);
                    }
                }
            }

            foreach (var node in toRemove)
            {
                Nodes.Remove(node);
            }

            foreach (var node in Nodes)
            {
                (node as GViewerWindowTreeNode)?.UpdateTree();
            }
        }

        #endregion Public-Methods
    }
}
