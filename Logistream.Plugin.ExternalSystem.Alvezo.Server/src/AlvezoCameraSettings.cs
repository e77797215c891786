using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Flekosoft.Common;
using Flekosoft.Common.Logging;
using Flekosoft.Common.Serialization.Xml;
using Logistream.Common.Interfaces;

namespace Logistream.Plugin.ExternalSystem.Alvezo.Server
{
    /// <summary>The video-management channel and PTZ preset of one host camera, saved in its own XML file.</summary>
    public class AlvezoCameraSettings : PropertyChangedErrorNotifyDisposableBase
    {
        private bool _isPtz;
        private int _cameraGlobalNum;
        private int _ptzCameraPreposition;

        public AlvezoCameraSettings(ICamera camera) : base($"Alvezo camera settings of {camera}")
        {
            Camera = camera.Guid;

            string path = AppDomain.CurrentDomain.BaseDirectory;
            if (path.ToLower().Contains("test"))
            {
                path = Path.GetTempPath();
            }
            path = Path.Combine(path, "Data", "AlvezoIntegration", "Cameras") + Path.DirectorySeparatorChar;
            Serializers.Add(new AlvezoCameraSettingsSerializerXml(this, path));
        }

        public Guid Camera { get; }

        public bool IsPtz
        {
            get { return _isPtz; }
            set
            {
                if (_isPtz != value)
                {
                    _isPtz = value;
                    OnPropertyChanged(nameof(IsPtz));
                }
            }
        }

        public int CameraGlobalNum
        {
            get { return _cameraGlobalNum; }
            set
            {
                if (_cameraGlobalNum != value)
                {
                    _cameraGlobalNum = value;
                    OnPropertyChanged(nameof(CameraGlobalNum));
                }
            }
        }

        public int PtzCameraPreposition
        {
            get { return _ptzCameraPreposition; }
            set
            {
                if (_ptzCameraPreposition != value)
                {
                    _ptzCameraPreposition = value;
                    OnPropertyChanged(nameof(PtzCameraPreposition));
                }
            }
        }

        private sealed class AlvezoCameraSettingsSerializerXml : SerializerXml<AlvezoCameraSettings>
        {
            public AlvezoCameraSettingsSerializerXml(AlvezoCameraSettings serialisableObject, string path) : base(serialisableObject, "AlvezoCameraSettings", path, serialisableObject.Camera.ToString())
            {
                Deserialize();
                if (!CheckFileExist()) Serialize();
            }

            public override void InternalSerialize()
            {
                XmlElement element = XmlDocument.CreateElement(nameof(IsPtz));
                element.InnerText = SerializableObject.IsPtz.ToString();
                XmlRoot.AppendChild(element);

                element = XmlDocument.CreateElement(nameof(CameraGlobalNum));
                element.InnerText = SerializableObject.CameraGlobalNum.ToString();
                XmlRoot.AppendChild(element);

                element = XmlDocument.CreateElement(nameof(PtzCameraPreposition));
                element.InnerText = SerializableObject.PtzCameraPreposition.ToString();
                XmlRoot.AppendChild(element);
            }

            public override void InternalDeserialize()
            {
                SerializableObject.IsNotifyPropertyChangedEnabled = false;
                foreach (XmlElement childNode in XmlRoot.ChildNodes)
                {
                    bool parsed = true;
                    if (childNode.Name == nameof(IsPtz))
                        parsed = bool.TryParse(childNode.InnerText, out SerializableObject._isPtz);
                    if (childNode.Name == nameof(CameraGlobalNum))
                        parsed = int.TryParse(childNode.InnerText, out SerializableObject._cameraGlobalNum);
                    if (childNode.Name == nameof(PtzCameraPreposition))
                        parsed = int.TryParse(childNode.InnerText, out SerializableObject._ptzCameraPreposition);
                    if (!parsed)
                        Logger.Instance.AppendLog(new LogRecord(DateTime.Now, new List<string>() { $"Can't load value of {SerializableObject}.{childNode.Name}" }, LogRecordLevel.Error));
                }
                SerializableObject.IsNotifyPropertyChangedEnabled = true;
            }
        }
    }
}
