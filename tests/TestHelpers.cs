using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Logistream.Integration.MobileCam;
using Newtonsoft.Json.Linq;
using PhoneStandIn;
using Xunit;

namespace Tests
{
    /// <summary>Helpers the test classes share</summary>
    internal static class TestHelpers
    {
        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public static bool WaitFor(Func<bool> condition, int timeoutMs = 5000)
        {
            var watch = Stopwatch.StartNew();
            while (!condition())
            {
                if (watch.ElapsedMilliseconds > timeoutMs) return false;
                Thread.Sleep(20);
            }
            return true;
        }

        public static T Take<T>(BlockingCollection<T> items, Func<T, bool> match, int timeoutMs = 5000) where T : class
        {
            var watch = Stopwatch.StartNew();
            while (items.TryTake(out var item, Math.Max(0, timeoutMs - (int)watch.ElapsedMilliseconds)))
                if (match(item)) return item;
            return null;
        }

        /// <summary>Ends a phone's login and waits until the host's phone server has let it go</summary>
        public static void LogOut(Phone phone)
        {
            phone.SendControl("{\"command\":\"end\"}");
            Assert.True(WaitFor(() => MobileCamIntegration.Instance.MobileCamIntegrationServer.ConnectedDevices.GetConnection(phone.DeviceId) == null));
            phone.Dispose();
        }

        /// <summary>Takes each line written (a JSON message of the data-transfer driver) as a JObject</summary>
        public class LineWriter : TextWriter
        {
            private readonly BlockingCollection<JObject> _lines;
            public LineWriter(BlockingCollection<JObject> lines) { _lines = lines; }
            public override Encoding Encoding => Encoding.UTF8;
            public override void WriteLine(string value) => _lines.Add(JObject.Parse(value));
        }
    }
}
