/*
 * The list of video-management servers of a program. It keeps the servers in the order they were
 * added, saves the list (type, address, user, password, started) to GServerCollection.xml in its
 * data folder on every Add, Remove and Started change, and LoadCollection restores it from there.
 * CollectionChanged tells of added and removed servers, ItemPropertyChanged passes on the
 * PropertyChanged of each server (sender is the server).
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Xml;
using Integration.Velrodex.Common.Gng;
using Integration.Velrodex.Common.Gsc;

namespace Integration.Velrodex.Common.Helpers
{
    public class GServerCollection : IEnumerable<GServer>, IDisposable
    {
        private const string FileName = "GServerCollection.xml";
        private readonly IntPtr _appHandle;
        private readonly string _dataDirectory;
        private readonly List<GServer> _servers;
        private readonly object _sync = new object();

        public GServerCollection(IntPtr appHandle, int capacity, string dataDirectory)
        {
            _appHandle = appHandle;
            _dataDirectory = dataDirectory;
            _servers = new List<GServer>(capacity);
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public event PropertyChangedEventHandler ItemPropertyChanged;

        private string FilePath => Path.Combine(_dataDirectory, FileName);

        public void LoadCollection()
        {
            if (!File.Exists(FilePath))
            {
                return;
            }

            XmlDocument doc = new XmlDocument();
            doc.Load(FilePath);
            foreach (XmlElement element in doc.DocumentElement.ChildNodes.OfType<XmlElement>())
            {
                string address = element.GetAttribute("Address");
                if (Contains(address))
                {
                    continue;
                }

                string userName = element.GetAttribute("UserName");
                string password = element.GetAttribute("Password");
                GServer server;
                switch ((GType)Enum.Parse(typeof(GType), element.GetAttribute("Type")))
                {
                    case GType.Gng:
                        server = new GngGCoreServer(_appHandle, address, userName, password);
                        break;
                    case GType.Gsc:
                        server = new GscGeViScopeServer(_appHandle, address, userName, password);
                        break;
                    default:
                        continue;
                }

                server.Started = bool.Parse(element.GetAttribute("Started"));
                Add(server);
            }
        }

        private void SaveCollection()
        {
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("GServers");
            doc.AppendChild(root);
            foreach (GServer server in AsArray())
            {
                XmlElement element = doc.CreateElement("GServer");
                element.SetAttribute("Type", server.GType.ToString());
                element.SetAttribute("Address", server.Address);
                element.SetAttribute("UserName", server.UserName);
                element.SetAttribute("Password", server.Password);
                element.SetAttribute("Started", server.Started.ToString());
                root.AppendChild(element);
            }

            lock (_sync)
            {
                Directory.CreateDirectory(_dataDirectory);
                doc.Save(FilePath);
            }
        }

        public GServer[] AsArray()
        {
            lock (_sync)
            {
                return _servers.ToArray();
            }
        }

        public GServer Find(string address)
        {
            return AsArray().FirstOrDefault(s => string.Equals(s.Address, address, StringComparison.OrdinalIgnoreCase));
        }

        public bool Contains(string address)
        {
            return Find(address) != null;
        }

        public void Add(GServer server)
        {
            lock (_sync)
            {
                _servers.Add(server);
            }
            server.PropertyChanged += Server_PropertyChanged;
            SaveCollection();
            CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, server));
        }

        public void Remove(GServer server)
        {
            int index;
            lock (_sync)
            {
                index = _servers.IndexOf(server);
                if (index < 0)
                {
                    return;
                }
                _servers.RemoveAt(index);
            }
            server.PropertyChanged -= Server_PropertyChanged;
            SaveCollection();
            CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, server, index));
        }

        public void SendActionToAll(string action)
        {
            foreach (GServer server in AsArray())
            {
                server.SendAction(action);
            }
        }

        private void Server_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(GServer.Started))
            {
                SaveCollection();
            }
            ItemPropertyChanged?.Invoke(sender, e);
        }

        public IEnumerator<GServer> GetEnumerator()
        {
            return ((IEnumerable<GServer>)AsArray()).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void Dispose()
        {
            GServer[] servers;
            lock (_sync)
            {
                servers = _servers.ToArray();
                _servers.Clear();
            }
            foreach (GServer server in servers)
            {
                server.PropertyChanged -= Server_PropertyChanged;
                server.Dispose();
            }
            CollectionChanged = null;
            ItemPropertyChanged = null;
        }
    }
}
