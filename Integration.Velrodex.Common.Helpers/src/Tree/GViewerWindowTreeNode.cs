/*
 * Leaf node for a GViewWindow whose label tracks the window's ToString through its PropertyChanged
 * event.
 */
using Integration.Velrodex.Common;
using System.ComponentModel;
using System.Windows.Forms;

namespace Integration.Velrodex.Common.Helpers.Controls.Tree
{
    /// <summary>
    /// TreeNode für GViewWindow
    /// </summary>
    class GViewerWindowTreeNode : TreeNode
    {
        #region Construction

        public GViewerWindowTreeNode(GViewWindow viewWindow)
        {
            ViewWindow = viewWindow;

            ViewWindow.PropertyChanged += ViewWindow_PropertyChanged;

            this.Text = ViewWindow.ToString();
        }

        #endregion Construction

        #region Event Handler

        /// <summary>
        /// Only the text is refreshed, because this node adds no children of its own.
        /// </summary>
        private void ViewWindow_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.Text = ViewWindow.ToString();
        }

        #endregion Event Handler

        #region Public

        public GViewWindow ViewWindow { get; }

        #endregion Public

        #region Public-Methods

        /// <summary>
        /// This method is empty, so the recursive UpdateTree calls from the scene node stop at this
        /// level.
        /// </summary>
        internal void UpdateTree()
        {
        }

        #endregion Public-Methods
    }
}
