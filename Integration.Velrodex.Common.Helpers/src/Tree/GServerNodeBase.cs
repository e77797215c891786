using System;
using System.Windows.Forms;

namespace Integration.Velrodex.Common.Helpers.Controls.Tree
{
    /// <summary>
    /// Base of the server tree nodes: keeps the TreeView the node was made for (to marshal updates to
    /// its thread), refreshes itself in UpdateNode and releases what it holds on Dispose.
    /// </summary>
    public abstract class GServerNodeBase : TreeNode, IDisposable
    {
        protected GServerNodeBase(TreeView parentView)
        {
            ParentView = parentView;
        }

        protected TreeView ParentView { get; }

        public abstract void UpdateNode();

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }
}
