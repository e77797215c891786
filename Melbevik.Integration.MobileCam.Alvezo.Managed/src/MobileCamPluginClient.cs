/*
 * Wraps a MobileCamVideoClient that authenticates with a client certificate, and keeps its frame
 * stream in the state requested through StartStream and StopStream. A background thread, started
 * in the constructor, wakes once a second. While the video client is started, it either restarts
 * the stream for DeviceId if the client reports it stopped, or stops it when no stream is wanted.
 * That thread and the public start/stop methods both take _lockObject, so a request and a check
 * never interleave. Dispose cancels the thread and waits for it to finish before releasing the
 * certificate and the client.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using Flekosoft.Common;
using Logistream.Integration.MobileCam.VideoClient;

namespace Melbevik.Integration.MobileCam.Alvezo.Managed
{
    public class MobileCamPluginClient : PropertyChangedErrorNotifyDisposableBase
    {
        public MobileCamPluginClient()
        {
            // The certificate file is looked up in the application's base directory, not the
            // current working directory. File.ReadAllBytes throws if it is missing, so
            // construction fails before the client or the thread exist.
            string clientCertificatePath = AppDomain.CurrentDomain.BaseDirectory;
            clientCertificatePath = Path.Combine(clientCertificatePath, "cert.pfx");

            _clientCertificate = new X509Certificate2(File.ReadAllBytes(clientCertificatePath), "CERTIFICATE_PASSWORD");

            MobileCamVideoClient = new MobileCamVideoClient(_clientCertificate);
            MobileCamVideoClient.ClientName = $"SmartphoneConnect Alvezo Plugin v. {Assembly.GetExecutingAssembly().GetName().Version}";

            _startVideoStreamThread = new Thread(StartVideoStreamFunc);
            // The token is passed as the thread argument and unboxed in StartVideoStreamFunc.
            _startVideoStreamThread.Start(_cancellationTokenSource.Token);
        }

        private void StartVideoStreamFunc(object o)
        {
            CancellationToken cancellationToken = (CancellationToken)o;
            bool isStarted = false;

            while (true)
            {
                try
                {
                    // Sleeping before the cancellation check means Dispose can block for up to
                    // about a second, because Thread.Sleep does not observe the token.
                    Thread.Sleep(1000);
                    cancellationToken.ThrowIfCancellationRequested();

                    lock (_lockObject)
                    {
                        // A continue inside the try still returns through the one-second sleep, so
                        // an unstarted client is simply polled again.
                        if (!MobileCamVideoClient.IsStarted) continue;

                        if (IsStreamStarted)
                        {
                            if (MobileCamVideoClient.GetStartedState(DeviceId, out isStarted) != Logistream.Integration.MobileCam.Interaction.ResultCode.Normal)
                            { //If the state could not be queried, don't start the video stream.
                                continue;
                            }

                            //Falls der Video-Client nicht läuft, starte Streaming.
                            if (!isStarted)
                            {
                                MobileCamVideoClient.StartFrameStream(DeviceId);
                            }
                        }
                        else
                        {
                            // Runs on every tick while no stream is wanted, so StopFrameStream is
                            // called repeatedly.
                            MobileCamVideoClient.StopFrameStream();
                        }
                    }
                }
                catch (OperationCanceledException)
                {
                    break;
                }
                catch (ThreadAbortException)
                {
                    break;
                }
                // ReSharper disable once UncatchableException
                catch (Exception ex)
                {
                    // Other failures are reported and the loop keeps going, retrying on the next
                    // tick.
                    OnErrorEvent(ex);
                }
            }

            // Reached only when the loop exits through cancellation or abort; Dispose waits on
            // this signal.
            _threadFinishedWaitHandle.Set();
        }

        public void StartStream()
        {
            lock (_lockObject)
            {
                MobileCamVideoClient.StartFrameStream(DeviceId);
                // The flag records the wanted state, which the background thread then maintains.
                IsStreamStarted = true;
            }
        }

        public void StopStream()
        {
            lock (_lockObject)
            {
                MobileCamVideoClient.StopFrameStream();
                IsStreamStarted = false;
            }
        }
        public MobileCamVideoClient MobileCamVideoClient { get; }
        public string DeviceId { get; set; } = string.Empty;

        public bool CheckAddressAndPort()
        {
            var ipValid = System.Net.IPAddress.TryParse(MobileCamVideoClient.RemoteTcpAddress, out var _);
            // The accepted port range is 0 to 65535 inclusive.
            var portValid = MobileCamVideoClient.RemoteTcpPort >= System.Net.IPEndPoint.MinPort && MobileCamVideoClient.RemoteTcpPort <= System.Net.IPEndPoint.MaxPort;
            return ipValid && portValid;
        }

        public bool IsStreamStarted { get; set; }

        private readonly Thread _startVideoStreamThread;
        private readonly CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();
        private readonly EventWaitHandle _threadFinishedWaitHandle = new EventWaitHandle(false, EventResetMode.ManualReset);
        private readonly object _lockObject = new object();

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_startVideoStreamThread != null && _startVideoStreamThread.IsAlive)
                {
                    _cancellationTokenSource.Cancel();
                    // Waits with no timeout, so disposing blocks until the loop observes
                    // cancellation.
                    _threadFinishedWaitHandle.WaitOne(Timeout.Infinite);
                }
                
                _clientCertificate.Dispose();
                _cancellationTokenSource.Dispose();
                _threadFinishedWaitHandle?.Dispose();
                MobileCamVideoClient.Dispose();
            }

            base.Dispose(disposing);
        }

        private X509Certificate _clientCertificate;
    }
}
