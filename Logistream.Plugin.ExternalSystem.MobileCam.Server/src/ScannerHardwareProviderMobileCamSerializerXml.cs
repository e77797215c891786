/*
 * Saves and loads a ScannerHardwareProviderMobileCam's IsEnabled flag and DeviceId as XML child
 * elements, passing the parent scanner's Guid string to the SerializerXml base.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Flekosoft.Common;
using Flekosoft.Common.Logging;
using Flekosoft.Common.Serialization.Xml;


namespace Logistream.Plugin.ExternalSystem.MobileCam.Server
{
    internal sealed class ScannerHardwareProviderMobileCamSerializerXml : SerializerXml<ScannerHardwareProviderMobileCam>
    {
        public ScannerHardwareProviderMobileCamSerializerXml(ScannerHardwareProviderMobileCam serialisableObject, string path) : base(serialisableObject, "ScannerHardwareProviderMobileCam", path, serialisableObject.ParentScanner.Guid.ToString())
        {
            // Existing values are loaded first, and a file is written only when none exists yet,
            // so the current values are saved on first run and an existing file is not overwritten
            // here.
            Deserialize();
            if (!CheckFileExist()) Serialize();
        }

        public override void InternalSerialize()
        {
            XmlElement element = XmlDocument.CreateElement("IsEnabled");
            element.InnerText = SerializableObject.IsEnabled.ToString();
            XmlRoot.AppendChild(element);

            element = XmlDocument.CreateElement("DeviceId");
            // A null DeviceId is written as an empty element and therefore comes back as an empty
            // string, not null.
            element.InnerText = SerializableObject.DeviceId ?? string.Empty;
            XmlRoot.AppendChild(element);
        }

        public override void InternalDeserialize()
        {
            var oldLevel = SerializableObject.LogLevel;
            // Change notifications and logging are switched off while properties are restored, so
            // loading does not fire handlers or log entries, and both are put back afterwards.
            SerializableObject.IsNotifyPropertyChangedEnabled = false;
            SerializableObject.LogLevel = LogRecordLevel.Off;
            foreach (XmlElement childNode in XmlRoot.ChildNodes)
            {
                // Element names come from nameof, so they match the names written in
                // InternalSerialize; other elements are ignored.
                if (childNode.Name == nameof(SerializableObject.IsEnabled))
                {
                    // Text that is not a valid boolean leaves IsEnabled unchanged and logs an
                    // error instead.
                    if (bool.TryParse(childNode.InnerText, out bool isEnabled))
                        SerializableObject.IsEnabled = isEnabled;
                    else
                        Logger.Instance.AppendLog(new LogRecord(DateTime.Now, new List<string>() { $"Can't load value of {SerializableObject}.{nameof(SerializableObject.IsEnabled)}" }, LogRecordLevel.Error));
                }
                if (childNode.Name == nameof(SerializableObject.DeviceId))
                {
                    SerializableObject.DeviceId = childNode.InnerText;
                }

            }

            SerializableObject.IsNotifyPropertyChangedEnabled = true;
            SerializableObject.LogLevel = oldLevel;
        }
    }
}
