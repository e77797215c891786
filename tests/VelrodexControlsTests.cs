using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using AxViewerLib;
using Integration.Velrodex.Common;
using Integration.Velrodex.Common.Dialogs;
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
    }
}
