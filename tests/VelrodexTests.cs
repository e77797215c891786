using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using ALVEZO.Ellevia.Wrapper.DBI;
using Integration.Velrodex.Common;
using Integration.Velrodex.Common.Gng;
using Integration.Velrodex.Common.Gsc;
using Integration.Velrodex.Common.Helpers;
using Xunit;

namespace Tests
{
    public class VelrodexTests
    {
        private static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);

        private static void Until(Func<bool> condition, string what)
        {
            var end = DateTime.Now + Wait;
            while (!condition())
            {
                if (DateTime.Now > end) throw new TimeoutException(what);
                Thread.Sleep(20);
            }
        }

        private static GngGCoreServer Connect(string password = "masterkey")
        {
            var server = new GngGCoreServer(IntPtr.Zero, "localhost", "sysadmin", password) { Started = true };
            Until(() => server.Connected, "connect");
            return server;
        }

        private static string StandInLog => Path.Combine(Path.GetDirectoryName(new Uri(typeof(ALVEZO.Ellevia.Wrapper.DBI.GngServer).Assembly.CodeBase).LocalPath), "GngStandInServer.log");

        [Fact]
        public void Server_ConnectsListsActiveChannelsAndDisconnects()
        {
            using (var server = new GngGCoreServer(IntPtr.Zero, "localhost", "sysadmin", "masterkey"))
            {
                var connected = new ManualResetEventSlim();
                var disconnected = new ManualResetEventSlim();
                server.ConnectedEvent += (s, e) => connected.Set();
                server.DisconnectedEvent += (s, e) => disconnected.Set();
                server.Started = true;
                Assert.True(connected.Wait(Wait));
                Assert.Equal(GConnectResult.Ok, server.ConnectionResult);
                Assert.Equal(new long[] { 1, 2 }, server.MediaChannels.Select(c => c.GlobalNumber));
                Assert.Equal("Camera 1", server.MediaChannels[0].Name);
                server.Started = false;
                Assert.True(disconnected.Wait(Wait));
                Assert.False(server.Connected);
            }
        }

        [Theory]
        [InlineData("localhost", "wrong", GConnectResult.RemoteUnknownUser)]
        [InlineData("nohost.invalid", "masterkey", GConnectResult.RemoteTcpError)]
        public void Server_ConnectFailureIsReportedAndRetried(string address, string password, GConnectResult expected)
        {
            using (var server = new GngGCoreServer(IntPtr.Zero, address, "sysadmin", password))
            {
                var fails = new BlockingCollection<GConnectResult>();
                int reconnects = 0;
                server.ConnectionFailEvent += (s, e) => fails.Add(e.ConnectionResult);
                server.ReconnectingEvent += (s, e) => Interlocked.Increment(ref reconnects);
                server.Started = true;
                Assert.True(fails.TryTake(out var first, Wait));
                Assert.True(fails.TryTake(out var second, Wait));
                Assert.Equal(expected, first);
                Assert.Equal(expected, second);
                Assert.Equal(expected, server.ConnectionResult);
                Assert.True(reconnects >= 2);
                Assert.False(server.Connected);
                server.Started = false;
            }
        }

        private class IdleServer : GServer
        {
            public IdleServer() : base(GType.Gng, "localhost", "sysadmin", "masterkey") { }
            protected override bool ConnectToServer(string address, string userName, string password) => false;
            protected override void DisconnectFromServer() { }
            protected override void FillMediaChannelsList() { }
            public override bool SendAction(string action) => false;
            public override bool SendAction_SensorVideoAlarm(GMediaChannel channel, int left, int bottom, int right, int top, int objId, int maxX, int maxY, int adCell) => false;
            public override bool SendAction_VideoResult(DateTime dateTime, Color color, GMediaChannel channel, string cameraPid, string personName) => false;
            public override System.Collections.ObjectModel.ReadOnlyCollection<GDataBaseData> GetDataBaseData(string sqlRequest, int maxDataRecords) => null;
            public override int FindEventChannelGlobalNumByAction(string action) => -1;
        }

        [Fact]
        public void Server_WhoseLoopNeverRan_Disposes()
        {
            var server = new IdleServer();
            var dispose = new Thread(server.Dispose) { IsBackground = true };
            dispose.Start();
            Assert.True(dispose.Join(Wait));
            Assert.True(server.Disposed);
        }

        [Fact]
        public void Server_SendsActions()
        {
            using (var server = Connect())
            {
                var tag = Guid.NewGuid().ToString("N");
                var channel = server.MediaChannels[1];
                Assert.True(server.SendAction($"PrePosCallUp (Camera: {{0, 2, \"virtual\"}}, Position: 3)"));
                Assert.True(server.SendAction_ViewerTextOutput(3, "text " + tag));
                Assert.True(server.SendAction_CameraRAWOutput(4, "raw " + tag));
                Assert.True(server.SendAction_SensorVideoAlarm(channel, 10, 20, 30, 40, 0, 100, 100, 1));
                Assert.True(server.SendAction_VideoResult(new DateTime(2024, 5, 6, 7, 8, 9), Color.Red, channel, "pid " + tag, "person " + tag));
                Assert.False(server.SendAction("no action"));
                var log = File.ReadAllLines(StandInLog);
                var tail = log.Skip(Array.FindLastIndex(log, l => l.Contains("PrePosCallUp"))).ToArray();
                Assert.Contains(tail, l => l.Contains("ViewerTextOutput") && l.Contains("text " + tag));
                Assert.Contains(tail, l => l.Contains("CameraRawOutput") && l.Contains("raw " + tag));
                Assert.Contains(tail, l => l.Contains("SensorVideoAlarm") && l.Contains("Channel: 2"));
                Assert.Contains(tail, l => l.Contains("VideoResult (Channel: 2, TimeStamp: \"2024-05-06 07:08:09.000\"") && l.Contains("pid " + tag) && l.Contains("person " + tag));
            }
        }

        [Fact]
        public void Server_NotificationsReachEvents_AndQueriesAnswer()
        {
            using (var server = Connect())
            {
                var custom = new BlockingCollection<CustomActionReceivedEventArgs>();
                var barcodes = new BlockingCollection<LogBarcodeDataReceivedEventArgs>();
                var started = new BlockingCollection<EventStartedEventArgs>();
                var setup = new ManualResetEventSlim();
                server.CustomActionReceivedEvent += (s, e) => custom.Add(e);
                server.LogBarcodeDataReceivedEvent += (s, e) => barcodes.Add(e);
                server.EventStartedEvent += (s, e) => started.Add(e);
                server.SetupChanged += (s, e) => setup.Set();

                Assert.True(server.SendAction("CustomAction (7, \"hello\")"));
                Assert.True(custom.TryTake(out var c, Wait));
                Assert.Equal(("hello", 7L), (c.StringPar, c.IntPar));

                Assert.True(server.SendAction("LogBarcodeData (Barcode: \"4711\", Scanner: \"S1\", AreaID: 5, AreaName: \"Dock\", Channel: {1, 1, \"Camera 1\"}, Shipment: \"SH\", Order: \"O\")"));
                Assert.True(barcodes.TryTake(out var b, Wait));
                Assert.Equal("4711", b.Barcode);
                Assert.Same(server.MediaChannels[0], b.Channel);

                var id = Guid.NewGuid().ToString("N");
                Assert.True(server.SendAction($"LogBarcodeID (ID: \"{id}\", ID2: \"cam\", Type: \"scan\", Channel: {{0, 2, \"virtual\"}}, TimeStamp: \"2024/05/06 07:08:09,000 GMT+00:00\", AreaID: 77, Scanner: \"phone-1\", Item: \"Op\")"));
                Assert.True(started.TryTake(out var ev, Wait));
                var data = ev.Data.Single().AsEventData();
                Assert.Equal(("phone-1", 77L, id), (data.Eventstring_d, data.Eventint64_b, data.Eventstring_a));

                var events = server.GetDataBaseData("select * from Events", 1).Single().AsEvents();
                Assert.Equal(data.Eventid, events.Eventid);
                Assert.Equal(data.Eventid, server.GetLastVerifiedEventId("cam", id, 77));
                Assert.Equal(-1, server.GetLastVerifiedEventId("cam", "unknown", 77));
                Assert.True(server.GetDateTimeAndChannelIdByEventId(data.Eventid, out long channel, out DateTimeOffset start));
                Assert.Equal(events.Mediachannels[0], channel);
                Assert.Equal(events.Starttime, start);
                Assert.Equal(2, server.FindEventChannelGlobalNumByAction("CustomAction (1, \"Gate opened\")"));
                Assert.Equal(-1, server.FindEventChannelGlobalNumByAction("CustomAction (9, \"none\")"));

                var before = server.MediaChannels[0];
                Assert.True(server.SendAction("SetupChanged (User: \"sysadmin\", Host: \"localhost\")"));
                Assert.True(setup.Wait(Wait));
                Assert.Equal(2, server.MediaChannels.Count);
                Assert.NotSame(before, server.MediaChannels[0]);
            }
        }

        [Fact]
        public void LiveStreamAndOffScreenViewer_DeliverFrames()
        {
            using (var server = Connect())
            {
                var channel = server.MediaChannels[0];
                var images = new BlockingCollection<(Size, int[])>();
                // channel 1's picture has a white bar at x 16..23 in every row
                channel.LiveStream.DecompressedImage += (s, e) => images.Add((e.Bitmap.Size, Enumerable.Range(14, 12).Select(x => e.Bitmap.GetPixel(x, 100).ToArgb()).ToArray()));
                channel.LiveStream.StartStream(channel, server);
                Assert.True(images.TryTake(out var image, Wait));
                Assert.Equal(new Size(320, 240), image.Item1);
                Assert.Equal(Enumerable.Range(14, 12).Select(x => x >= 16 && x < 24), image.Item2.Select(c => c == Color.White.ToArgb()));
                channel.LiveStream.StopStream();
                Until(() => !channel.LiveStream.Started, "stream stopped");

                using (var viewer = new GngOffScreenViewer { FrameRate = 5 })
                {
                    int frames = 0;
                    var formats = new BlockingCollection<PixelFormat>();
                    viewer.DecompressedFrame += (s, e) =>
                    {
                        lock (e.GlobalLockObject)
                        using (var bmp = e.GetBitmap())
                            formats.Add(bmp.PixelFormat);
                        Interlocked.Increment(ref frames);
                    };
                    viewer.SetViewerSize(160, 120, true);
                    viewer.Start(channel);
                    Assert.True(viewer.IsStarted);
                    Assert.True(formats.TryTake(out var format, Wait));
                    Assert.Equal(PixelFormat.Format24bppRgb, format);
                    Thread.Sleep(1000);
                    Interlocked.Exchange(ref frames, 0);
                    Thread.Sleep(2000);
                    viewer.Stop();
                    Assert.InRange(frames, 5, 12);
                    Assert.Equal(new FrameSize(160, 120), viewer.CurrentFrameSize);
                    Assert.True(viewer.DecompressAverageTimeMs >= 0);
                    Assert.InRange(viewer.AverageTimeBetweenFramesMs, 100, 400);
                }
            }
        }

        [Fact]
        public void LiveStream_StopReturnsWhenOpeningTheStreamFails()
        {
            using (var server = Connect())
            using (var stream = new GngLiveStream())
            {
                // channel 3 of the stand-in is not active, so opening its stream fails
                var channel = new GMediaChannel(GType.Gng, server, 3, 3, "Camera 3", "Spare, not active", stream);
                var stopped = new ManualResetEventSlim();
                stream.ErrorEvent += (s, e) =>
                {
                    new Thread(() => { stream.StopStream(); stopped.Set(); }) { IsBackground = true }.Start();
                    Thread.Sleep(500);
                };
                stream.StartStream(channel, server);
                Assert.True(stopped.Wait(Wait));
            }
        }

        [Fact]
        public void MediaHeader_WithoutNativeHeaderReadsZero_SubClassReachesTheNativeHeader()
        {
            using (var empty = new GngMediaDesc(IntPtr.Zero, 0, IntPtr.Zero, IntPtr.Zero))
                Assert.Equal((0L, 0L, 0), (empty.MediaHdr.Checksum, empty.MediaHdr.DataSize, empty.MediaHdr.DataOfs));
            var native = Marshal.AllocHGlobal(16);
            try
            {
                for (int i = 0; i < 16; i++) Marshal.WriteByte(native, i, 0);
                using (var desc = new GngMediaDesc(IntPtr.Zero, 0, native, IntPtr.Zero))
                {
                    desc.MediaHdr.SubClass = 5;
                    Assert.Equal(5, Marshal.ReadByte(native, 9));
                }
            }
            finally
            {
                Marshal.FreeHGlobal(native);
            }
        }

        private class PacedViewer : GOffScreenViewer
        {
            public PacedViewer() : base(GType.Gng) { }
            public bool Check() => Frequency.CheckFrame();
            public override void Start(GMediaChannel mediaChannel) { }
            public override void Stop() { }
            public override void SetViewerSize(long width, long height, bool scaleToSize) { }
        }

        [Fact]
        public void FrameRateMeasure_KeepsEveryFrameOfASourceAtTheTargetRate()
        {
            using (var viewer = new PacedViewer { FrameRate = 25 })
            {
                var watch = System.Diagnostics.Stopwatch.StartNew();
                int kept = 0;
                long next = 0;
                for (int i = 0; i < 60; i++)
                {
                    while (watch.ElapsedTicks < next) { }
                    next = watch.ElapsedTicks + System.Diagnostics.Stopwatch.Frequency / 25;
                    if (viewer.Check()) kept++;
                }
                Assert.Equal(60, kept);
            }
        }

        [Fact]
        public void ServerCollection_SavesRestoresFindsAndPassesEventsOn()
        {
            var dir = Path.Combine(Path.GetTempPath(), "velrodex-" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            try
            {
                var changes = new List<NotifyCollectionChangedEventArgs>();
                var properties = new List<string>();
                using (var servers = new GServerCollection(IntPtr.Zero, 32, dir))
                {
                    servers.LoadCollection();
                    Assert.Empty(servers);
                    servers.CollectionChanged += (s, e) => changes.Add(e);
                    servers.ItemPropertyChanged += (s, e) => properties.Add(((GServer)s).Address + "." + e.PropertyName);
                    var gng = new GngGCoreServer(IntPtr.Zero, "localhost", "sysadmin", "masterkey");
                    var gsc = new GscGeViScopeServer(IntPtr.Zero, "127.0.0.1", "sysadmin", "masterkey");
                    var gone = new GngGCoreServer(IntPtr.Zero, "::1", "sysadmin", "masterkey");
                    servers.Add(gng);
                    servers.Add(gsc);
                    servers.Add(gone);
                    gng.Started = true;
                    gsc.Started = true;
                    Assert.True(servers.Contains("LOCALHOST"));
                    Assert.Same(gsc, servers.Find("127.0.0.1"));
                    Assert.Null(servers.Find("otherhost"));
                    servers.Remove(gone);
                    gone.Dispose();
                    Assert.Equal(new[] { NotifyCollectionChangedAction.Add, NotifyCollectionChangedAction.Add, NotifyCollectionChangedAction.Add, NotifyCollectionChangedAction.Remove },
                        changes.Select(c => c.Action).ToArray());
                    Assert.Same(gone, changes[3].OldItems[0]);
                    Assert.Contains("localhost.Started", properties);

                    Until(() => gng.Connected && gsc.Connected, "both connected");
                    var received = new BlockingCollection<GServer>();
                    foreach (var server in servers)
                        server.CustomActionReceivedEvent += (s, e) => { if (e.StringPar == "to all") received.Add((GServer)s); };
                    servers.SendActionToAll("CustomAction (5, \"to all\")");
                    var got = new HashSet<GServer>();
                    while (got.Count < 2 && received.TryTake(out var r, Wait)) got.Add(r);
                    Assert.Equal(new HashSet<GServer> { gng, gsc }, got);
                }

                using (var restored = new GServerCollection(IntPtr.Zero, 32, dir))
                {
                    restored.LoadCollection();
                    var list = restored.AsArray();
                    Assert.Equal(new[] { "localhost", "127.0.0.1" }, list.Select(s => s.Address));
                    Assert.IsType<GngGCoreServer>(list[0]);
                    Assert.IsType<GscGeViScopeServer>(list[1]);
                    Assert.Equal(GType.Gsc, list[1].GType);
                    Assert.True(list.All(s => s.Started && s.UserName == "sysadmin" && s.Password == "masterkey"));
                    foreach (var s in list) s.Started = false;
                }
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }
    }
}
