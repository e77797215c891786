using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using Flekosoft.Common;
using Flekosoft.Common.Logging;

namespace Logistream.Integration.MobileCam
{
    /// <summary>
    /// Process-wide owner of the SmartphoneConnect server: the plug-ins of one process share it
    /// </summary>
    public class MobileCamIntegration : PropertyChangedErrorNotifyDisposableBase
    {
        private bool _isEnabled = true;
        private int _eventSyncTimeoutMs;

        public static MobileCamIntegration Instance { get; } = new MobileCamIntegration();

        private MobileCamIntegration() : base("SmartphoneConnect")
        {
            X509Certificate serverCertificate = null;
            string serverCertificatePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "cert.pfx");
            if (File.Exists(serverCertificatePath))
            {
                serverCertificate = new X509Certificate2(File.ReadAllBytes(serverCertificatePath), "CERTIFICATE_PASSWORD");
            }
            else
            {
                AppendLogMessage(new LogRecord(DateTime.Now, new List<string> { $"{this}: Server certificate {serverCertificatePath} not found, the servers can't start with encryption." }, LogRecordLevel.Error));
            }

            MobileCamIntegrationServer = new MobileCamIntegrationServer(serverCertificate);
        }

        public MobileCamIntegrationServer MobileCamIntegrationServer { get; }

        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                if (_isEnabled != value)
                {
                    _isEnabled = value;
                    OnPropertyChanged(nameof(IsEnabled));
                }
            }
        }

        public int EventSyncTimeoutMs
        {
            get { return _eventSyncTimeoutMs; }
            set
            {
                if (_eventSyncTimeoutMs != value)
                {
                    _eventSyncTimeoutMs = value;
                    OnPropertyChanged(nameof(EventSyncTimeoutMs));
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                MobileCamIntegrationServer.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
