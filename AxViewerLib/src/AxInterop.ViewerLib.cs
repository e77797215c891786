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
            parent.RaiseOnClickEvent(parent, new EventArgs());
        }

        public virtual void DblClick()
        {
            parent.RaiseOnDblClick(parent, new EventArgs());
        }

        /// <summary>
        /// Button, shift and coordinates pass through unchanged, as in MouseMove and MouseUp.
        /// </summary>
        public virtual void MouseDown(short button, short shift, int x, int y)
        {
            parent.RaiseOnMouseDownEvent(parent, new _DViewerEvents_MouseDownEvent(button, shift, x, y));
        }

        public virtual void MouseMove(short button, short shift, int x, int y)
        {
            parent.RaiseOnMouseMoveEvent(parent, new _DViewerEvents_MouseMoveEvent(button, shift, x, y));
        }

        public virtual void MouseUp(short button, short shift, int x, int y)
        {
            parent.RaiseOnMouseUpEvent(parent, new _DViewerEvents_MouseUpEvent(button, shift, x, y));
        }

        /// <summary>
        /// backupStatus is forwarded exactly as received.
        /// </summary>
        public virtual void ExportFinished(int backupStatus)
        {
            parent.RaiseOnExportFinished(parent, new _DViewerEvents_ExportFinishedEvent(backupStatus));
        }
    }
}
