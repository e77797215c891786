using System;
using System.Collections.Generic;
using System.Xml;
using Flekosoft.Common.Logging;
using Flekosoft.Common.Serialization.Xml;

namespace Logistream.Plugin.ExternalSystem.Alvezo.Server
{
    internal sealed class ExternalSystemAlvezoSerializerXml : SerializerXml<ExternalSystemAlvezo>
    {
        public ExternalSystemAlvezoSerializerXml(ExternalSystemAlvezo serialisableObject, string path) : base(serialisableObject, "ExternalSystemAlvezo", path, "ExternalSystemAlvezo")
        {
            Deserialize();
            if (!CheckFileExist()) Serialize();
        }

        public override void InternalSerialize()
        {
            XmlElement element = XmlDocument.CreateElement("Name");
            element.InnerText = SerializableObject.Name ?? string.Empty;
            XmlRoot.AppendChild(element);

            element = XmlDocument.CreateElement("Comment");
            element.InnerText = SerializableObject.Comment ?? string.Empty;
            XmlRoot.AppendChild(element);

            element = XmlDocument.CreateElement("IsEnabled");
            element.InnerText = SerializableObject.IsEnabled.ToString();
            XmlRoot.AppendChild(element);
        }

        public override void InternalDeserialize()
        {
            var logLevel = SerializableObject.LogLevel;
            SerializableObject.IsNotifyPropertyChangedEnabled = false;
            SerializableObject.LogLevel = LogRecordLevel.Off;
            foreach (XmlElement childNode in XmlRoot.ChildNodes)
            {
                if (childNode.Name == nameof(SerializableObject.Name))
                {
                    SerializableObject.Name = childNode.InnerText;
                }
                if (childNode.Name == nameof(SerializableObject.Comment))
                {
                    SerializableObject.Comment = childNode.InnerText;
                }
                if (childNode.Name == nameof(SerializableObject.IsEnabled))
                {
                    if (bool.TryParse(childNode.InnerText, out bool isEnabled))
                        SerializableObject.IsEnabled = isEnabled;
                    else
                        Logger.Instance.AppendLog(new LogRecord(DateTime.Now, new List<string>() { $"Can't load value of {SerializableObject}.{nameof(SerializableObject.IsEnabled)}" }, LogRecordLevel.Error));
                }
            }

            SerializableObject.IsNotifyPropertyChangedEnabled = true;
            SerializableObject.LogLevel = logLevel;
        }
    }
}
