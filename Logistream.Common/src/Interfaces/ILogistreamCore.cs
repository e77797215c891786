/*
 * Root object of the system. It exposes the license and plugin managers, the scanner, area, camera
 * and operator collections, and a collections holder, and is both observable and disposable.
 */
using System;
using System.ComponentModel;

namespace Logistream.Common.Interfaces
{
    public interface ILogistreamCore : INotifyPropertyChanged, IDisposable
    {
        ILicenseManager LicenseManager { get; }
        IPluginManager PluginManager { get; }
        EntityCollection<IScanner> ScannerCollection { get; }
        EntityCollection<IArea> AreaCollection { get; }
        EntityCollection<ICamera> CameraCollection { get; }
        EntityCollection<IOperator> OperatorCollection { get; }
        CollectionsHolder CollectionsHolder { get; }
    }
}
