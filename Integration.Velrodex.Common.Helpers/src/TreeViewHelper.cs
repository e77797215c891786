using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Integration.Velrodex.Common.Helpers.Controls
{
    public static class TreeViewHelper
    {
        private const int TVIF_STATE = 0x8;
        private const int TVIS_STATEIMAGEMASK = 0xF000;
        private const int TV_FIRST = 0x1100;
        private const int TVM_SETITEM = TV_FIRST + 63;

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        private struct TVITEM
        {
            public int mask;
            public IntPtr hItem;
            public int state;
            public int stateMask;
            [MarshalAs(UnmanagedType.LPTStr)]
            public string lpszText;
            public int cchTextMax;
            public int iImage;
            public int iSelectedImage;
            public int cChildren;
            public IntPtr lParam;
        }

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, ref TVITEM lParam);

        /// <summary>
        /// Hides the check box of one node of a TreeView with CheckBoxes on, by clearing the node's
        /// state image (Win32 tree view). Other platforms draw no per-node state images, so there is
        /// nothing to hide there.
        /// </summary>
        public static void HideCheckBox(TreeView treeView, TreeNode node)
        {
            if (treeView == null || node == null || !treeView.CheckBoxes || !treeView.IsHandleCreated)
            {
                return;
            }

            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
            {
                return;
            }

            TVITEM item = new TVITEM
            {
                hItem = node.Handle,
                mask = TVIF_STATE,
                stateMask = TVIS_STATEIMAGEMASK,
                state = 0
            };
            SendMessage(treeView.Handle, TVM_SETITEM, IntPtr.Zero, ref item);
        }
    }
}
