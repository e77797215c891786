using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace LogistreamHost
{
    /// <summary>The host's entities as read from its settings file (settings.json beside the program).</summary>
    public class HostSettings
    {
        public List<CameraEntry> Cameras { get; set; } = new List<CameraEntry>();
        public List<AreaEntry> Areas { get; set; } = new List<AreaEntry>();
        public List<OperatorEntry> Operators { get; set; } = new List<OperatorEntry>();
        public List<ScannerEntry> Scanners { get; set; } = new List<ScannerEntry>();

        public static HostSettings Load(string path) => JsonConvert.DeserializeObject<HostSettings>(File.ReadAllText(path));

        public class CameraEntry
        {
            public Guid Guid { get; set; }
            public string Name { get; set; }
            public string RegistrationString { get; set; }
            public string UnRegistrationString { get; set; }
        }

        public class AreaEntry
        {
            public Guid Guid { get; set; }
            public string Name { get; set; }
            public List<string> RegistrationStrings { get; set; } = new List<string>();
            public List<string> UnRegistrationStrings { get; set; } = new List<string>();
            public List<Guid> CameraList { get; set; } = new List<Guid>();
        }

        public class OperatorEntry
        {
            public Guid Guid { get; set; }
            public string Name { get; set; }
            public Guid Camera { get; set; }
            public string RegistrationString { get; set; }
            public string UnRegistrationString { get; set; }
        }

        /// <summary>A scanner; ProviderPlugin is the Guid of the plug-in that gives its hardware provider,
        /// ProviderGuid the provider entity's Guid (a new one when empty).</summary>
        public class ScannerEntry
        {
            public Guid Guid { get; set; }
            public string Name { get; set; }
            public Guid Area { get; set; }
            public Guid Operator { get; set; }
            public Guid ProviderPlugin { get; set; }
            public Guid ProviderGuid { get; set; }
        }
    }
}
