/*
 * Tree node for a GViewerClient whose children mirror the client's scene collection. The label
 * follows the client's ToString and is refreshed on each PropertyChanged, while the children
 * change only when UpdateTree is called. UpdateTree adds nodes for new scenes, drops nodes for
 * scenes that are gone, then asks each scene node to update its own view-window children.
 */
using Integration.Velrodex.Common;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Generic;

namespace Integration.Velrodex.Common.Helpers.Controls.Tree
{
    class GViewerClientTreeNode : TreeNode
    {
        #region Construction

        public GViewerClientTreeNode(GViewerClient viewerClient)
        {
            ViewerClient = viewerClient;

            ViewerClient.PropertyChanged += ViewerClient_PropertyChanged;

            this.Text = ViewerClient.ToString();
        }

        #endregion Construction

        #region Event Handler

        private void ViewerClient_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.Text = ViewerClient.ToString();
        }

        #endregion Event Handler

        #region Public-Properties

        public GViewerClient ViewerClient { get; }

        #endregion Public-Properties

        #region Public-Methods

        internal void UpdateTree()
        {
            // With no scene collection the method returns early, and existing child nodes are left
            // as they are.
            if (ViewerClient.SceneCollection == null)
            {
                return;
            }

            foreach (var scene in ViewerClient.SceneCollection)
            {
                // Because the check runs before each add, a scene listed twice still gets only one
                // node.
                if (!ContainsNode(scene))
                {
                    this.Nodes.Add(new GViewerSceneTreeNode(scene));
                }
            }

            // Removals are gathered first and applied after the loop, so Nodes is not modified
            // during enumeration.
            var toRemove = new List<TreeNode>();
            foreach (var node in Nodes)
            {
                var viewerSceneTreeNode = node as GViewerSceneTreeNode;
                if (viewerSceneTreeNode != null)
                {
                    if (!ViewerClient.SceneCollection.Contains(viewerSceneTreeNode.Scene))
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
                (node as GViewerSceneTreeNode)?.UpdateTree();
            }
        }

        #endregion Public-Methods

        #region Privates

        /// <summary>
        /// Compares the Scene of each GViewerSceneTreeNode child with == and ignores other node
        /// types.
        /// </summary>
        private bool ContainsNode(GScene scene)
        {
            foreach (var node in Nodes)
            {
                var sceneNode = node as GViewerSceneTreeNode;
                if (sceneNode != null)
                {
                    if (sceneNode.Scene == scene)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        #endregion Privates
    }
}
