// Stand-in for the maker's base library Flekosoft.Common (not available from any registry),
// written from its callers in this repository.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Flekosoft.Common.Logging;

namespace Flekosoft.Common.Serialization.Xml
{
    /// <summary>
    /// Saves an object to, and loads it from, the XML file "fileName.xml" in the folder "path"
    /// (with or without a trailing separator). The derived class writes and reads the elements
    /// under XmlRoot in InternalSerialize and InternalDeserialize.
    /// </summary>
    public abstract class SerializerXml<T> : ISerializer
    {
        private readonly string _rootName;
        private readonly object _syncObject = new object();

        protected SerializerXml(T serializableObject, string rootName, string path, string fileName)
        {
            SerializableObject = serializableObject;
            _rootName = rootName;
            if (!fileName.EndsWith(".xml", StringComparison.OrdinalIgnoreCase))
            {
                fileName += ".xml";
            }
            FilePath = Path.Combine(path ?? string.Empty, fileName);
            XmlDocument = new XmlDocument();
            XmlRoot = XmlDocument.CreateElement(rootName);
            XmlDocument.AppendChild(XmlRoot);
        }

        protected T SerializableObject { get; }

        public string FilePath { get; }

        public XmlDocument XmlDocument { get; private set; }

        public XmlElement XmlRoot { get; private set; }

        public bool CheckFileExist()
        {
            return File.Exists(FilePath);
        }

        /// <summary>Writes the object to the file, creating its folder when needed.</summary>
        public void Serialize()
        {
            lock (_syncObject)
            {
                try
                {
                    XmlDocument = new XmlDocument();
                    XmlDocument.AppendChild(XmlDocument.CreateXmlDeclaration("1.0", "utf-8", null));
                    XmlRoot = XmlDocument.CreateElement(_rootName);
                    XmlDocument.AppendChild(XmlRoot);
                    InternalSerialize();

                    var directory = Path.GetDirectoryName(FilePath);
                    if (!string.IsNullOrEmpty(directory))
                    {
                        Directory.CreateDirectory(directory);
                    }
                    var tmpPath = FilePath + ".tmp";
                    XmlDocument.Save(tmpPath);
                    if (File.Exists(FilePath))
                    {
                        File.Delete(FilePath);
                    }
                    File.Move(tmpPath, FilePath);
                }
                catch (Exception e)
                {
                    Logger.Instance.AppendLog(new LogRecord(DateTime.Now, new List<string> { $"Can't save {SerializableObject} to {FilePath}: {e.Message}" }, LogRecordLevel.Error));
                }
            }
        }

        /// <summary>Loads the object from the file; does nothing when there is no file.</summary>
        public void Deserialize()
        {
            lock (_syncObject)
            {
                if (!CheckFileExist())
                {
                    return;
                }
                try
                {
                    var document = new XmlDocument();
                    document.Load(FilePath);
                    if (document.DocumentElement == null || document.DocumentElement.Name != _rootName)
                    {
                        Logger.Instance.AppendLog(new LogRecord(DateTime.Now, new List<string> { $"Can't load {SerializableObject}: {FilePath} has no {_rootName} element" }, LogRecordLevel.Error));
                        return;
                    }
                    XmlDocument = document;
                    XmlRoot = document.DocumentElement;
                    InternalDeserialize();
                }
                catch (Exception e)
                {
                    Logger.Instance.AppendLog(new LogRecord(DateTime.Now, new List<string> { $"Can't load {SerializableObject} from {FilePath}: {e.Message}" }, LogRecordLevel.Error));
                }
            }
        }

        public abstract void InternalSerialize();

        public abstract void InternalDeserialize();
    }
}
