/*
 * Observable, disposable plugin registry that returns every plugin, or only the scanner hardware
 * provider plugins or the external system integration plugins. Each of these two kinds can also be
 * looked up singly by name or by Guid.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Logistream.Common.Plugins;

namespace Logistream.Common.Interfaces
{
    public interface IPluginManager : INotifyPropertyChanged, IDisposable
    {
        ReadOnlyCollection<IPlugin> GetPlugins();
        ReadOnlyCollection<IPlugin> GetScannerHardwareProviderPlugins();
        IPlugin GetScannerHardwareProviderPlugin(string name);
        IPlugin GetScannerHardwareProviderPlugin(Guid guid);
        ReadOnlyCollection<IPlugin> GetExternalSystemIntegrationPlugins();
        IPlugin GetExternalSystemIntegrationPlugin(string name);
        IPlugin GetExternalSystemIntegrationPlugin(Guid guid);
    }
}
