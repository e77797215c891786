/*
 * Stand-in for the vendor's viewer ActiveX control as wrapped by aximp (AxViewerLib.AxViewer) and
 * for its event-argument classes. The real OCX cannot be had here, so AxViewer is a plain WinForms
 * control: like the OCX it fires the _DViewerEvents of the user's clicks and mouse actions (VB
 * button and shift codes) into its sink, the AxViewerEventMulticaster, which hands them back
 * through the Raise… methods as the .NET events of the wrapper.
 */
using System;
using System.Windows.Forms;

namespace AxViewerLib
{
    public delegate void _DViewerEvents_MouseDownEventHandler(object sender, _DViewerEvents_MouseDownEvent e);

    public delegate void _DViewerEvents_MouseMoveEventHandler(object sender, _DViewerEvents_MouseMoveEvent e);

    public delegate void _DViewerEvents_MouseUpEventHandler(object sender, _DViewerEvents_MouseUpEvent e);

    public delegate void _DViewerEvents_ExportFinishedEventHandler(object sender, _DViewerEvents_ExportFinishedEvent e);

    public class _DViewerEvents_MouseDownEvent
    {
        public short button;
        public short shift;
        public int x;
        public int y;

        public _DViewerEvents_MouseDownEvent(short button, short shift, int x, int y)
        {
            this.button = button;
            this.shift = shift;
            this.x = x;
            this.y = y;
        }
    }

    public class _DViewerEvents_MouseMoveEvent
    {
        public short button;
        public short shift;
        public int x;
        public int y;

        public _DViewerEvents_MouseMoveEvent(short button, short shift, int x, int y)
        {
            this.button = button;
            this.shift = shift;
            this.x = x;
            this.y = y;
        }
    }

    public class _DViewerEvents_MouseUpEvent
    {
        public short button;
        public short shift;
        public int x;
        public int y;

        public _DViewerEvents_MouseUpEvent(short button, short shift, int x, int y)
        {
            this.button = button;
            this.shift = shift;
            this.x = x;
            this.y = y;
        }
    }

    public class _DViewerEvents_ExportFinishedEvent
    {
        public int backupStatus;

        public _DViewerEvents_ExportFinishedEvent(int backupStatus)
        {
            this.backupStatus = backupStatus;
        }
    }

    public class AxViewer : Control
    {
        private readonly ViewerLib._DViewerEvents _sink;

        public AxViewer()
        {
            _sink = new AxViewerEventMulticaster(this);
        }

        public event EventHandler ClickEvent;
        public event EventHandler DblClick;
        public event _DViewerEvents_MouseDownEventHandler MouseDownEvent;
        public event _DViewerEvents_MouseMoveEventHandler MouseMoveEvent;
        public event _DViewerEvents_MouseUpEventHandler MouseUpEvent;
        public event _DViewerEvents_ExportFinishedEventHandler ExportFinished;

        internal void RaiseOnClickEvent(object sender, EventArgs e)
        {
            ClickEvent?.Invoke(sender, e);
        }

        internal void RaiseOnDblClick(object sender, EventArgs e)
        {
            DblClick?.Invoke(sender, e);
        }

        internal void RaiseOnMouseDownEvent(object sender, _DViewerEvents_MouseDownEvent e)
        {
            MouseDownEvent?.Invoke(sender, e);
        }

        internal void RaiseOnMouseMoveEvent(object sender, _DViewerEvents_MouseMoveEvent e)
        {
            MouseMoveEvent?.Invoke(sender, e);
        }

        internal void RaiseOnMouseUpEvent(object sender, _DViewerEvents_MouseUpEvent e)
        {
            MouseUpEvent?.Invoke(sender, e);
        }

        internal void RaiseOnExportFinished(object sender, _DViewerEvents_ExportFinishedEvent e)
        {
            ExportFinished?.Invoke(sender, e);
        }

        // The control's own input, fired into the sink as the OCX does.
        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            _sink.Click();
        }

        protected override void OnDoubleClick(EventArgs e)
        {
            base.OnDoubleClick(e);
            _sink.DblClick();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            _sink.MouseDown(VbButton(e.Button), VbShift(), e.X, e.Y);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            _sink.MouseMove(VbButton(e.Button), VbShift(), e.X, e.Y);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            _sink.MouseUp(VbButton(e.Button), VbShift(), e.X, e.Y);
        }

        private static short VbButton(MouseButtons buttons)
        {
            return (short)(((buttons & MouseButtons.Left) != 0 ? 1 : 0)
                           | ((buttons & MouseButtons.Right) != 0 ? 2 : 0)
                           | ((buttons & MouseButtons.Middle) != 0 ? 4 : 0));
        }

        private static short VbShift()
        {
            Keys keys = ModifierKeys;
            return (short)(((keys & Keys.Shift) != 0 ? 1 : 0)
                           | ((keys & Keys.Control) != 0 ? 2 : 0)
                           | ((keys & Keys.Alt) != 0 ? 4 : 0));
        }
    }
}
