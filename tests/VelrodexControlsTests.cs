using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using AxViewerLib;
using Integration.Velrodex.Common;
using Integration.Velrodex.Common.Dialogs;
using Integration.Velrodex.Common.Gng;
using Integration.Velrodex.Common.Helpers;
using Integration.Velrodex.Common.Helpers.Controls;
using Integration.Velrodex.Common.Helpers.Controls.Tree;
using Integration.Velrodex.Localization.Strings;
using Xunit;

namespace Tests
{
    public class VelrodexControlsTests
    {
        // Runs WinForms code on its own STA thread, bounded in time; rethrows what it threw.
        private static void RunUi(Action action)
        {
            Exception error = null;
            var thread = new Thread(() =>
            {
                try { action(); }
                catch (Exception ex) { error = ex; }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            Assert.True(thread.Join(60000), "UI test timed out");
            if (error != null) throw new Exception("UI test failed", error);
        }

        private static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true)[0];
        }

        private static void PressEnter(Control control)
        {
            typeof(Control).GetMethod("OnKeyDown", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(control, new object[] { new KeyEventArgs(Keys.Return) });
        }

        [Fact]
        public void AddDialog_OkOrEnterGivesValues_CancelCancels()
        {
            RunUi(() =>
            {
                using (var dlg = new AddGeViScopeDialog(string.Empty, string.Empty, string.Empty, "sysadmin", "masterkey", GType.Gng))
                {
                    var changes = new List<PropertyType>();
                    dlg.DialogPropertyChanged += (s, e) => changes.Add(e.Property);
                    dlg.Show();
                    Find<TextBox>(dlg, "HostTb").Text = "127.0.0.1";
                    Find<ComboBox>(dlg, "ServerTypeCb").SelectedItem = GType.Gsc;
                    Find<Button>(dlg, "OkBtn").PerformClick();

                    Assert.Equal(DialogResult.OK, dlg.DialogResult);
                    Assert.Equal(new object[] { "127.0.0.1", "sysadmin", "masterkey", GType.Gsc }, new object[] { dlg.Host, dlg.UserName, dlg.Password, dlg.GType });
                    Assert.Equal(new[] { PropertyType.Server, PropertyType.Type }, changes.ToArray());
                }

                using (var dlg = new AddGeViScopeDialog(string.Empty, "operator", string.Empty, "sysadmin", "masterkey", GType.None))
                {
                    dlg.Show();
                    PressEnter(Find<MaskedTextBox>(dlg, "PasswordMTB"));
                    Assert.Equal(DialogResult.OK, dlg.DialogResult);
                    Assert.Equal(new object[] { "localhost", "operator", "masterkey", GType.Gng }, new object[] { dlg.Host, dlg.UserName, dlg.Password, dlg.GType });
                }

                using (var dlg = new AddGeViScopeDialog("server1", string.Empty, string.Empty, "sysadmin", "masterkey", GType.Gng))
                {
                    dlg.Show();
                    Find<Button>(dlg, "CancelBtn").PerformClick();
                    Assert.Equal(DialogResult.Cancel, dlg.DialogResult);
                }
            });
        }

        [Fact]
        public void Multicaster_PassesViewerEventsOnToTheAxViewer()
        {
            using (var viewer = new AxViewer())
            {
                var seen = new List<string>();
                viewer.ClickEvent += (s, e) => seen.Add("click " + (s == viewer));
                viewer.DblClick += (s, e) => seen.Add("dblclick " + (s == viewer));
                viewer.MouseDownEvent += (s, e) => seen.Add($"down {e.button} {e.shift} {e.x} {e.y}");
                viewer.MouseMoveEvent += (s, e) => seen.Add($"move {e.button} {e.shift} {e.x} {e.y}");
                viewer.MouseUpEvent += (s, e) => seen.Add($"up {e.button} {e.shift} {e.x} {e.y}");
                viewer.ExportFinished += (s, e) => seen.Add("export " + e.backupStatus);

                ViewerLib._DViewerEvents sink = new AxViewerEventMulticaster(viewer);
                sink.Click();
                sink.DblClick();
                sink.MouseDown(1, 2, 10, 20);
                sink.MouseMove(0, 0, 11, 21);
                sink.MouseUp(2, 1, 12, 22);
                sink.ExportFinished(3);

                Assert.Equal(new[] { "click True", "dblclick True", "down 1 2 10 20", "move 0 0 11 21", "up 2 1 12 22", "export 3" }, seen.ToArray());
            }
        }

        private static void WaitFor(Func<bool> condition, string what)
        {
            DateTime end = DateTime.Now.AddSeconds(20);
            while (!condition())
            {
                Assert.True(DateTime.Now < end, "timed out waiting for " + what);
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        // Answers the modal windows (dialog, message boxes) the control opens, one action per window.
        private static System.Windows.Forms.Timer Answer(Form owner, Queue<Action<Form>> answers)
        {
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms)
                {
                    if (f != owner && f.Visible && answers.Count > 0)
                    {
                        answers.Dequeue()(f);
                        return;
                    }
                }
            };
            timer.Start();
            return timer;
        }

        [Fact]
        public void ServersConnection_AddsRefusesDuplicateTogglesAndRemoves()
        {
            string dir = Path.Combine(Path.GetTempPath(), "h5-" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(dir);
            try
            {
                RunUi(() =>
                {
                    using (var servers = new GServerCollection(IntPtr.Zero, 32, dir))
                    using (var form = new Form { Width = 500, Height = 300 })
                    {
                        var connection = new GServersConnection { Dock = DockStyle.Fill };
                        form.Controls.Add(connection);
                        connection.SetCollection(servers);
                        form.Show();
                        var tools = Find<ToolStrip>(connection, "toolStrip1");
                        var grid = Find<DataGridView>(connection, "GServersTable");
                        var captions = new List<string>();
                        var answers = new Queue<Action<Form>>(new Action<Form>[]
                        {
                            f => { Find<TextBox>(f, "HostTb").Text = "127.0.0.1"; Find<Button>(f, "OkBtn").PerformClick(); },
                            f => { Find<TextBox>(f, "HostTb").Text = "127.0.0.1"; Find<Button>(f, "OkBtn").PerformClick(); },
                            f => { captions.Add(f.Text); f.DialogResult = DialogResult.OK; },
                            f => Find<Button>(f, "CancelBtn").PerformClick(),
                            f => { captions.Add(f.Text); f.DialogResult = DialogResult.Yes; },
                        });
                        using (Answer(form, answers))
                        {
                            tools.Items["AddGeViScopeTsb"].PerformClick();
                            GServer server = servers.Find("127.0.0.1");
                            Assert.IsType<GngGCoreServer>(server);
                            Assert.Equal(new object[] { GType.Gng, "127.0.0.1", CommonString.Disabled, CommonString.Enable },
                                new[] { grid.Rows[0].Cells[2].Value, grid.Rows[0].Cells[3].Value, grid.Rows[0].Cells[4].Value, grid.Rows[0].Cells[1].Value });

                            // the same host again is refused with a message, then the dialog is cancelled
                            tools.Items["AddGeViScopeTsb"].PerformClick();
                            Assert.Single(servers.AsArray());

                            // the row's button starts the server; the row follows its connection
                            typeof(DataGridView).GetMethod("OnCellClick", BindingFlags.Instance | BindingFlags.NonPublic)
                                .Invoke(grid, new object[] { new DataGridViewCellEventArgs(1, 0) });
                            Assert.True(server.Started);
                            WaitFor(() => CommonString.Connected.Equals(grid.Rows[0].Cells[4].Value), "the row to show Connected");

                            grid.Rows[0].Selected = true;
                            tools.Items["RemoveGeViScopeTsb"].PerformClick();
                            Assert.Empty(servers.AsArray());
                            Assert.Equal(0, grid.Rows.Count);
                            Assert.True(server.Disposed);
                        }
                        Assert.Equal(new[] { CommonString.Error, CommonString.Remove }, captions.ToArray());
                    }
                });
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void ServerTree_FollowsTheServer_ChannelViewerShowsFrames()
        {
            RunUi(() =>
            {
                using (var server = new GngGCoreServer(IntPtr.Zero, "127.0.0.1", "sysadmin", "masterkey"))
                using (var form = new Form { Width = 800, Height = 400 })
                {
                    var tree = new TreeView { Dock = DockStyle.Left, Width = 250, ImageList = Images.ImageList };
                    form.Controls.Add(tree);
                    form.Show();
                    var node = new GServerNode(tree, server);
                    tree.Nodes.Add(node);
                    node.UpdateNode();
                    Assert.Equal(1, node.ImageIndex);
                    Assert.Equal(0, node.Nodes.Count);

                    server.Started = true;
                    WaitFor(() => node.ImageIndex == 0 && node.Nodes.Count > 0, "the channel nodes");
                    Assert.Equal(server.MediaChannels.Count, node.Nodes.Count);

                    var channelNode = (GMediaChannelNode)node.Nodes[0];
                    var viewer = channelNode.Viewer;
                    viewer.Dock = DockStyle.Fill;
                    form.Controls.Add(viewer);
                    viewer.BringToFront();
                    WaitFor(() => viewer.FrameRate > 0, "frames in the viewer");
                    Assert.True(viewer.Viewer.IsStarted);
                    Assert.Equal(Find<PictureBox>(viewer, "pbViewer").ClientSize.Width, viewer.CurrentFrameSize.Width);
                    Assert.NotEqual(string.Empty, Find<Label>(viewer, "FrameRateValueLbl").Text);
                    using (var frame = viewer.NewFrameEventArgs.GetBitmap())
                    {
                        // the stand-in's pattern is grey: every pixel opaque with equal colour bytes
                        var colours = new HashSet<int>();
                        for (int x = 0; x < frame.Width; x += 3)
                        {
                            var c = frame.GetPixel(x, frame.Height / 2);
                            Assert.True(c.A == 255 && c.R == c.G && c.G == c.B, "pixel " + c);
                            colours.Add(c.R);
                        }
                        Assert.True(colours.Count > 1);
                    }
                    Find<CheckBox>(viewer, "UseFrameTimeCb").Checked = true;
                    Assert.True(viewer.Viewer.UseFrmeTimeForAverange);

                    form.Controls.Remove(viewer);
                    server.Started = false;
                    WaitFor(() => node.ImageIndex == 1 && node.Nodes.Count == 0, "the channel nodes to go");
                    Assert.True(viewer.IsDisposed);
                    tree.Nodes.Remove(node);
                    node.Dispose();

                    // a removed and disposed node no longer follows the server
                    bool connected = false;
                    server.ConnectedEvent += (s, e) => connected = true;
                    server.Started = true;
                    WaitFor(() => connected, "the server to connect again");
                    Application.DoEvents();
                    Assert.Empty(node.Nodes);
                }
            });
        }

        private class HeldFrame : DecompressedFrameEventArg
        {
            public HeldFrame(EventWaitHandle frameReadyToUseWh) : base(new object(), frameReadyToUseWh, 1) { }
            public override Bitmap GetBitmap() => new Bitmap(4, 4);
        }

        [Fact]
        public void ChannelViewer_CheckboxBeforeAChannel_PaintLeavesABusyBufferBusy()
        {
            RunUi(() =>
            {
                using (var server = new GngGCoreServer(IntPtr.Zero, "127.0.0.1", "sysadmin", "masterkey"))
                using (var viewer = new GServerChannelViewerControl())
                {
                    Find<CheckBox>(viewer, "UseFrameTimeCb").Checked = true;
                    viewer.SetChannel(new GMediaChannel(GType.Gng, server, 1, 1, "Camera 1", "Dock 1", null));
                    Assert.True(viewer.Viewer.UseFrmeTimeForAverange);

                    // the decoder still holds the frame's buffer: the paint gives up and leaves it held
                    using (var busy = new ManualResetEvent(false))
                    using (var bmp = new Bitmap(10, 10))
                    using (var g = Graphics.FromImage(bmp))
                    {
                        viewer.NewFrameEventArgs = new HeldFrame(busy);
                        viewer.NewFrameEventReceived = true;
                        typeof(GServerChannelViewerControl).GetMethod("pbViewer_Paint", BindingFlags.Instance | BindingFlags.NonPublic)
                            .Invoke(viewer, new object[] { null, new PaintEventArgs(g, new Rectangle(0, 0, 10, 10)) });
                        Assert.False(busy.WaitOne(0));
                    }
                }
            });
        }
    }
}
