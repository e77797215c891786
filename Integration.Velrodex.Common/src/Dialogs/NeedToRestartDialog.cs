/*
 * Shows an information message box owned by the given window, telling the user a restart is
 * needed, with only an OK button.
 */
using System.Windows.Forms;
using Integration.Velrodex.Localization.Strings;

namespace Integration.Velrodex.Common.Dialogs
{
    public static class NeedToRestartDialog
    {
        public static void NeededToRestart(IWin32Window owner)
        {
            MessageBox.Show(owner, CommonString.NeedToRestartDialogText, CommonString.NeedToRestartDialogCaption, MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
        }
    }
}
