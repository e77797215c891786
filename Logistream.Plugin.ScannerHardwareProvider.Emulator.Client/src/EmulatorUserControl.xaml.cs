/*
 * Forwards the text box contents to the assigned emulator provider on each button click.
 */
using System.Windows;
using System.Windows.Controls;

namespace Logistream.Plugin.ScannerHardwareProvider.Emulator.Client
{
	public partial class EmulatorUserControl : UserControl
	{
		public EmulatorUserControl()
		{
			InitializeComponent();
		}

		public ScannerHardwareProviderEmulator HardwareProvider { get; set; }

		private void Button_Click(object sender, RoutedEventArgs e)
		{
			// Clicks are ignored while no provider is set; otherwise the text is sent as typed,
			// even when empty.
			HardwareProvider?.SendNewScannedData(this.TbScannerData.Text);
		}
	}
}
