/*
 * Stands in for the setup registry of the video-management vendor's client SDK: nodes with named
 * values and sub nodes, read from the stand-in server's setup (media channels and event
 * definitions with their start actions and default tasks).
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace ALVEZO.Ellevia.Wrapper.DBI
{
    public class GngRegistryReadRequest
    {
        public GngRegistryReadRequest(string path, int depth)
        {
        }
    }

    public class GngEventSettings : IDisposable
    {
        internal GngEventSettings(Guid defaultTask)
        {
            this.DefaultTask = defaultTask;
        }

        public Guid DefaultTask { get; }

        public void Dispose()
        {
        }
    }

    public class GngRegVariantValue
    {
        public string WideStringValue { get; internal set; }

        public int Int32Value { get; internal set; }
    }

    public class GngRegVariant : IDisposable
    {
        public GngNodeType ValueType { get; internal set; } = GngNodeType.Empty;

        public GngRegVariantValue Value { get; } = new GngRegVariantValue();

        public void Dispose()
        {
        }
    }

    public class GngRegNode : IDisposable
    {
        internal GngRegNode(Guid id, string name)
        {
            this.ID = id;
            this.Name = name;
        }

        public Guid ID { get; }

        public string Name { get; }

        internal Dictionary<string, object> Values { get; } = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        internal List<GngRegNode> SubNodes { get; } = new List<GngRegNode>();

        internal string Xml { get; set; }

        /// <summary>
        /// Fills the variant with the named value; returns false where the node has no such value.
        /// </summary>
        public bool GetValueInfoByName(string name, ref GngRegVariant variant)
        {
            if (variant == null)
            {
                variant = new GngRegVariant();
            }
            if (!this.Values.TryGetValue(name, out object value))
            {
                variant.ValueType = GngNodeType.Empty;
                return false;
            }
            if (value is int i)
            {
                variant.ValueType = GngNodeType.Int32;
                variant.Value.Int32Value = i;
            }
            else
            {
                variant.ValueType = GngNodeType.NameWString;
                variant.Value.WideStringValue = (string)value;
            }
            return true;
        }

        public GngRegNode SubNodeByIndex(int index)
        {
            return index >= 0 && index < this.SubNodes.Count ? this.SubNodes[index] : null;
        }

        public string AsGscXML()
        {
            return this.Xml;
        }

        public void Dispose()
        {
        }
    }

    public class GngRegistry : IDisposable
    {
        private readonly GngServer _server;
        private Dictionary<Guid, GngRegNode> _nodes = new Dictionary<Guid, GngRegNode>();
        private List<GngStandInServer.EventDefinition> _events = new List<GngStandInServer.EventDefinition>();

        internal GngRegistry(GngServer server)
        {
            this._server = server;
        }

        public bool ReadNodes(GngRegistryReadRequest[] requests)
        {
            if (!this._server.IsConnected)
            {
                return false;
            }
            this._nodes = this._server.StandIn.BuildRegistry(out this._events);
            return true;
        }

        public GngRegistryMacroResult GetEvents(out ArrayList events)
        {
            events = new ArrayList();
            foreach (GngStandInServer.EventDefinition definition in this._events)
            {
                events.Add(definition.ID);
            }
            return GngRegistryMacroResult.Ok;
        }

        public GngRegistryMacroResult GetEventSettings(Guid eventID, out GngEventSettings settings, out string image, out string attributes, out string comment)
        {
            GngStandInServer.EventDefinition definition = this._events.Find(e => e.ID == eventID);
            image = string.Empty;
            attributes = string.Empty;
            comment = definition?.Name ?? string.Empty;
            settings = new GngEventSettings(definition?.DefaultTaskID ?? Guid.Empty);
            return definition == null ? GngRegistryMacroResult.NotFound : GngRegistryMacroResult.Ok;
        }

        public GngRegistryMacroResult GetEventStartByActions(Guid eventID, out List<Guid> actions)
        {
            GngStandInServer.EventDefinition definition = this._events.Find(e => e.ID == eventID);
            actions = new List<Guid>();
            if (definition == null)
            {
                return GngRegistryMacroResult.NotFound;
            }
            actions.Add(definition.StartActionID);
            return GngRegistryMacroResult.Ok;
        }

        public GngRegNode FindNode(Guid id)
        {
            return this._nodes.TryGetValue(id, out GngRegNode node) ? node : null;
        }

        public void Dispose()
        {
            this._nodes = new Dictionary<Guid, GngRegNode>();
        }
    }
}
