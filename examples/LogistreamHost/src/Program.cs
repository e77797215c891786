using System;
using System.IO;
using Logistream.Common.Actions;

namespace LogistreamHost
{
    /// <summary>Runs the host: settings.json beside the program (or the file given as first argument), the state
    /// changes of the plug-ins as JSON lines on standard output, and each line of standard input handed to the
    /// plug-ins as a client's change, until standard input ends. The log goes to standard error.</summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            string settingsPath = args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "settings.json");
            var driver = new ConsoleDataTransferDriver(Console.Out);
            using (var host = new Host(HostSettings.Load(settingsPath), driver, Host.CreatePlugins()))
            {
                host.Start();
                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    if (line.Trim().Length == 0) continue;
                    try
                    {
                        driver.RaisePluginChanged(line);
                    }
                    catch (Exception e)
                    {
                        Console.Error.WriteLine($"Can't apply \"{line}\": {e.Message}");
                    }
                }
            }
            // Stops the process-wide singletons the plug-ins started.
            Logistream.Integration.MobileCam.MobileCamIntegration.Instance.Dispose();
            ActionDispatcher.Instance.Dispose();
            return 0;
        }
    }
}
