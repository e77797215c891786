/*
 * Accepts new scanned data and holds a settable scanner hardware provider.
 */
namespace Logistream.Common.Interfaces
{
    public interface IScannedDataProvider
    {
        IScannerHardwareProvider HardwareProvider { get; set; }
        void NewScannedData(ScannedDataEventArgs scannedDataEventArgs);
    }
}
