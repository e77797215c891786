/*
 * Tree node for one media channel. The constructor builds a GServerChannelViewerControl bound to
 * the channel and sets the label. UpdateNode hides the checkbox and sets image index 3, and
 * Dispose releases the viewer that the node owns.
 */
using System;
using System.Windows.Forms;
using Integration.Velrodex.Common;

namespace Integration.Velrodex.Common.Helpers.Controls.Tree
{
    public class GMediaChannelNode : GServerNodeBase
    {
        private readonly GMediaChannel _mediaChannel;
        /// <summary>
        /// This node owns the viewer. It is set to null once disposed, so Viewer returns null after
        /// that.
        /// </summary>
        private GServerChannelViewerControl _viewer;

        public GMediaChannelNode(GMediaChannel mediaChannel, TreeView treeView)
            : base(treeView)
        {
            _mediaChannel = mediaChannel;

            _viewer = new GServerChannelViewerControl();
            _viewer.SetChannel(_mediaChannel);

            // Label example: ChannelId 4, GlobalNumber 112 and Name "Gate" give "LN: 4 GN: 112
            // Gate".
            Text = "LN: " + _mediaChannel.ChannelId + " GN: " + _mediaChannel.GlobalNumber + " " + _mediaChannel.Name;
        }

        public GMediaChannel MediaChannel
        {
            get
            {
                return _mediaChannel;
            }
        }

        public GServerChannelViewerControl Viewer
        {
            get
            {
                return _viewer;
            }
        }

        public override void UpdateNode()
        {
            try
            {
                TreeViewHelper.HideCheckBox(TreeView, this);

                ImageIndex = 3;
                StateImageIndex = 3;
                SelectedImageIndex = 3;
            }
            catch (Exception ex)
            {
                // Exceptions are only logged, so a failed refresh leaves the node's previous
                // images in place.
                Logger.AppendException(ex);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_viewer != null)
                {
                    _viewer.Dispose();
                    _viewer = null;
                }
            }

            base.Dispose(disposing);
        }
    }
}
