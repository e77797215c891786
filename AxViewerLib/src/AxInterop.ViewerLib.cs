/*
 * Receives the viewer control's event callbacks and forwards each to the hosting AxViewer wrapper,
 * which raises the matching .NET event with itself as sender. Each callback builds fresh
 * arguments, so only the parent reference is shared.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using AxHost = System.Windows.Forms.AxHost;

namespace AxViewerLib
{
    /// <summary>
    /// With no class interface generated, COM sees this object only through _DViewerEvents.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    public class AxViewerEventMulticaster : ViewerLib._DViewerEvents
    {
        /// <summary>
        /// Set once by the constructor; if it is null, the first callback throws
        /// NullReferenceException.
        /// </summary>
        private AxViewer parent;

        public AxViewerEventMulticaster(AxViewer parent)
        {
            this.parent = parent;
        }

        public virtual void Click()
        {
            EventArgs e = new EventArgs();
            parent.RaiseOnClickEvent(parent, e);
        }

        public virtual void DblClick()
        {
            EventArgs e = new EventArgs();
            parent.RaiseOnDblClick(parent, e);
        }

        /// <summary>
        /// Button, shift and coordinates pass through unchanged, as in MouseMove and MouseUp.
        /// </summary>
        public virtual void MouseDown(short button, short shift, int x, int y)
        {
            _DViewerEvents_MouseDownEvent e = new _DViewerEvents_MouseDownEvent(button, shift, x, y);
            parent.RaiseOnMouseDownEvent(parent, e);
        }

        public virtual void MouseMove(short button, short shift, int x, int y)
        {
            _DViewerEvents_MouseMoveEvent e = new _DViewerEvents_MouseMoveEvent(button, shift, x, y);
            parent.RaiseOnMouseMoveEvent(parent, e);
        }

        public virtual void MouseUp(short button, short shift, int x, int y)
        {
            _DViewerEvents_MouseUpEvent e = new _DViewerEvents_MouseUpEvent(button, shift, x, y);
            parent.RaiseOnMouseUpEvent(parent, e);
        }

        /// <summary>
        /// backupStatus is forwarded exactly as received.
        /// </summary>
        public virtual void ExportFinished(int backupStatus)
        {
            _DViewerEvents_ExportFinishedEvent e = new _DViewerEvents_ExportFinishedEvent(backupStatus);
            parent.RaiseOnExportFinished(parent, e);
        }
    }
}
