/*
 * Stand-in for the vendor's viewer ActiveX type library (the tlbimp'd ViewerLib): the event
 * interface _DViewerEvents that the viewer control fires into its sink
 * (AxViewerLib.AxViewerEventMulticaster).
 */
using System.Runtime.InteropServices;

namespace ViewerLib
{
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _DViewerEvents
    {
        void Click();

        void DblClick();

        void MouseDown(short button, short shift, int x, int y);

        void MouseMove(short button, short shift, int x, int y);

        void MouseUp(short button, short shift, int x, int y);

        void ExportFinished(int backupStatus);
    }
}
