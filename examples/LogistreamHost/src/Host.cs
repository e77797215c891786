using System;
using System.Collections.Generic;
using System.Linq;
using Logistream.Common;
using Logistream.Common.Interfaces;
using Logistream.Common.Plugins;
using Logistream.Interaction;

namespace LogistreamHost
{
    /// <summary>The plug-in host's part: the entity collections built from the settings, the server plug-ins and
    /// the instances taken from them (external systems with the collections and the driver; scanner hardware
    /// providers for each scanner that names the plug-in, handed on to that scanner).</summary>
    public sealed class Host : IDisposable
    {
        private readonly HostSettings _settings;
        private readonly IServerSideDataTransferDriver _driver;

        /// <summary>The server plug-ins the host loads; a new plug-in is one more entry here.</summary>
        public static List<Plugin> CreatePlugins() => new List<Plugin>
        {
            new Logistream.Plugin.ExternalSystem.MobileCam.Server.ExternalSystemMobileCamPlugin(),
            new Logistream.Plugin.ExternalSystem.MobileCam.Server.ScannerHardwareProviderMobileCamPlugin(),
            new Logistream.Plugin.ScannerHardwareProvider.Emulator.Server.ScannerHardwareProviderEmulatorPlugin(),
            new Logistream.Plugin.ExternalSystem.Alvezo.Server.ExternalSystemAlvezoPlugin(),
        };

        public Host(HostSettings settings, IServerSideDataTransferDriver driver, IEnumerable<Plugin> plugins)
        {
            _settings = settings;
            _driver = driver;
            Plugins = plugins.ToList();
            Cameras = new HostEntityCollection<ICamera>("Cameras", (g, c) => new HostCamera(g, c));
            Areas = new HostEntityCollection<IArea>("Areas", (g, c) => new HostArea(g, c));
            Operators = new HostEntityCollection<IOperator>("Operators", (g, c) => new HostOperator(g, c));
            Scanners = new HostEntityCollection<IScanner>("Scanners", (g, c) => new HostScanner(g, c));
            CollectionsHolder = new CollectionsHolder(Scanners, Areas, Cameras, Operators);

            foreach (var entry in settings.Cameras)
                Cameras.Add(entry.Guid, new HostCamera(entry.Guid, Cameras) { Name = entry.Name, RegistrationString = entry.RegistrationString, UnRegistrationString = entry.UnRegistrationString });
            foreach (var entry in settings.Areas)
            {
                var area = new HostArea(entry.Guid, Areas) { Name = entry.Name };
                entry.RegistrationStrings.ForEach(area.RegistrationStrings.Add);
                entry.UnRegistrationStrings.ForEach(area.UnRegistrationStrings.Add);
                entry.CameraList.ForEach(area.CameraList.Add);
                Areas.Add(entry.Guid, area);
            }
            foreach (var entry in settings.Operators)
                AddOperator(entry);
            foreach (var entry in settings.Scanners)
            {
                var scanner = new HostScanner(entry.Guid, Scanners) { Name = entry.Name };
                scanner.Area.CurrentEntity = scanner.Area.DefaultEntity = entry.Area;
                scanner.Operator.CurrentEntity = scanner.Operator.DefaultEntity = entry.Operator;
                Scanners.Add(entry.Guid, scanner);
            }
        }

        public HostEntityCollection<ICamera> Cameras { get; }
        public HostEntityCollection<IArea> Areas { get; }
        public HostEntityCollection<IOperator> Operators { get; }
        public HostEntityCollection<IScanner> Scanners { get; }
        public CollectionsHolder CollectionsHolder { get; }
        public List<Plugin> Plugins { get; }
        public List<IEntityFromPlugin> Instances { get; } = new List<IEntityFromPlugin>();

        public HostOperator AddOperator(HostSettings.OperatorEntry entry)
        {
            var oper = new HostOperator(entry.Guid, Operators) { Name = entry.Name, RegistrationString = entry.RegistrationString, UnRegistrationString = entry.UnRegistrationString };
            oper.Camera.CurrentEntity = oper.Camera.DefaultEntity = entry.Camera;
            Operators.Add(entry.Guid, oper);
            return oper;
        }

        /// <summary>Takes the instances of the plug-ins and has each send its state.</summary>
        public void Start()
        {
            foreach (var plugin in Plugins.Where(p => !p.IsClientSide))
            {
                if (typeof(IExternalSystemIntegration).IsAssignableFrom(plugin.EntityType))
                {
                    Instances.Add((IEntityFromPlugin)plugin.GetInstance(new List<object> { CollectionsHolder, _driver }.AsReadOnly()));
                }
                else if (typeof(IScannerHardwareProvider).IsAssignableFrom(plugin.EntityType))
                {
                    foreach (var entry in _settings.Scanners.Where(s => s.ProviderPlugin == plugin.Guid))
                    {
                        var scanner = Scanners[entry.Guid];
                        var provider = (IScannerHardwareProvider)plugin.GetInstance(new List<object> { scanner, _driver, entry.ProviderGuid }.AsReadOnly());
                        scanner.HardwareProvider = provider;
                        Instances.Add(provider);
                    }
                }
            }

            foreach (var instance in Instances)
                instance.SendState();
        }

        public void Dispose()
        {
            foreach (var instance in Instances) instance.Dispose();
            foreach (var plugin in Plugins) plugin.Dispose();
            Scanners.Dispose();
            Operators.Dispose();
            Areas.Dispose();
            Cameras.Dispose();
        }
    }
}
