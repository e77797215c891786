using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Xml;
using Flekosoft.Common;
using Flekosoft.Common.Logging;
using Flekosoft.Common.Serialization.Xml;


namespace Logistream.Plugin.ExternalSystem.MobileCam.Server
{
    internal sealed class ExternalSystemMobileCamSerializerXml : SerializerXml<ExternalSystemMobileCam>
    {
        /// <summary>The saved properties; each is written as an element of its own name.</summary>
        private static readonly string[] PropertyNames =
        {
            nameof(ExternalSystemMobileCam.Name),
            nameof(ExternalSystemMobileCam.Comment),
            nameof(ExternalSystemMobileCam.IsEnabled),
            nameof(ExternalSystemMobileCam.VideoServerAddress),
            nameof(ExternalSystemMobileCam.VideoServerPort),
            nameof(ExternalSystemMobileCam.VideoServerPollWaitTimeoutMs),
            nameof(ExternalSystemMobileCam.VideoServerPollFailLimit),
            nameof(ExternalSystemMobileCam.MobileCamControlProtocolAddress),
            nameof(ExternalSystemMobileCam.MobileCamMediaProtocolAddress),
            nameof(ExternalSystemMobileCam.MobileCamUseControlAddressAsMediaAddress),
            nameof(ExternalSystemMobileCam.ControlProtocolPort),
            nameof(ExternalSystemMobileCam.MediaProtocolPort),
            nameof(ExternalSystemMobileCam.ControlProtocolPollWaitTimeoutMs),
            nameof(ExternalSystemMobileCam.MediaProtocolPollWaitTimeoutMs),
            nameof(ExternalSystemMobileCam.ControlProtocolPollFailLimit),
            nameof(ExternalSystemMobileCam.MediaProtocolPollFailLimit),
            nameof(ExternalSystemMobileCam.EventSyncTimeoutMs),
            nameof(ExternalSystemMobileCam.MobileCamUseEncryption),
            nameof(ExternalSystemMobileCam.VideoServerUseEncryption),
        };

        public ExternalSystemMobileCamSerializerXml(ExternalSystemMobileCam serialisableObject, string path) : base(serialisableObject, "ExternalSystemMobileCam", path, serialisableObject.Guid.ToString())
        {
            Deserialize();
            if (!CheckFileExist()) Serialize();
        }

        public override void InternalSerialize()
        {
            foreach (string propertyName in PropertyNames)
            {
                XmlElement element = XmlDocument.CreateElement(propertyName);
                element.InnerText = Convert.ToString(typeof(ExternalSystemMobileCam).GetProperty(propertyName).GetValue(SerializableObject), CultureInfo.InvariantCulture) ?? string.Empty;
                XmlRoot.AppendChild(element);
            }
        }

        public override void InternalDeserialize()
        {
            var oldLevel = SerializableObject.LogLevel;
            SerializableObject.IsNotifyPropertyChangedEnabled = false;
            SerializableObject.LogLevel = LogRecordLevel.Off;
            foreach (XmlElement childNode in XmlRoot.ChildNodes)
            {
                if (Array.IndexOf(PropertyNames, childNode.Name) < 0) continue;

                var propertyInfo = typeof(ExternalSystemMobileCam).GetProperty(childNode.Name);
                try
                {
                    propertyInfo.SetValue(SerializableObject, TypeDescriptor.GetConverter(propertyInfo.PropertyType).ConvertFromInvariantString(childNode.InnerText));
                }
                catch (Exception)
                {
                    Logger.Instance.AppendLog(new LogRecord(DateTime.Now, new List<string>() { $"Can't load value of {SerializableObject}.{childNode.Name}" }, LogRecordLevel.Error));
                }
            }

            SerializableObject.IsNotifyPropertyChangedEnabled = true;
            SerializableObject.LogLevel = oldLevel;
        }
    }
}
