/*
 * Checks settings that must survive a new login, plus two alarm-list behaviours, against the
 * running program while CmsServer raises and clears alarms. The tests change shared state (the
 * list filter, alarm levels and linkage) and restore it in finally blocks. They use the helpers of
 * RtalarmsTests for the alarm list, linkage and pop-ups. LogInAgain logs out and back in as
 * App.User, so the program reloads its per-user settings before the checks read them back.
 */
using System;
using System.IO;
using System.Linq;
using System.Media;
using System.Reflection;
using System.Windows.Forms;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Proxy.DllImport;
using Xunit;
using static NetView.Tests.RtalarmsTests;

namespace NetView.Tests
{
    /// <summary>
    /// What the alarm and linkage settings keep over a new login (the program reloads the user's settings and
    /// linkage at login), the list's display filter on a cleared alarm, go-to-device, and the sound notifier.
    /// </summary>
    public class Rtalarms2Tests
    {
        [Fact]
        public void ClearedAlarmFollowsTheChosenFilterAndGoToDeviceSelectsTheDevice()
        {
            ListView list = OpenAlarmList();
            // The filter box sits in a tool strip around the list; the search starts two levels
            // up, or one level up if the grandparent is null, and takes the first
            // ToolStripComboBox.
            ToolStripComboBox filter = App.Run(() => All(list.Parent.Parent ?? list.Parent).OfType<ToolStrip>().SelectMany(s => s.Items.OfType<ToolStripComboBox>()).First());
            CmsServer.RaiseAlarm("2001", 2, "7", 3);
            try
            {
                // The raised alarm appears as the row of device 300002 and fault 7, which every
                // later step looks up.
                Assert.True(App.WaitFor(() => Row(list, "300002", "7") != null));
                // 告警清除并确认后消失: the cleared, unacknowledged alarm stays in the list.
                App.Run(() => filter.SelectedIndex = filter.Items.Cast<object>().ToList().FindIndex(b => b.ToString() == Alarms.AlarmListShowFilterService.AllFilter.Single(f => f.ID == "2").Name));
                // Choosing an entry stores it at once as the AlarmListFilter.Mode property,
                // holding the chosen filter's ID.
                Assert.Equal("2", ICSharpCode.Core.PropertyService.Get("AlarmListFilter.Mode", "0"));
                CmsServer.ClearAlarm("2001", 2, "7");
                // The row stays, but its alarm's State now reports Cleaned.
                Assert.True(App.WaitFor(() => ((Alarm)Row(list, "300002", "7").Tag).State.Cleaned));

                ClickAlarmMenu(list, "300002", "7", "GoToDevice");
                // Joins the text of every selected item in the lists of all device-manager views;
                // the result is empty while none is selected.
                Func<string> selected = () => string.Join(";", ICSharpCode.SharpDevelop.Gui.WorkbenchSingleton.Workbench.ViewContentCollection.OfType<TORTAVIA.NetView.AddIn.EntitiesManagerViewContent>()
                    .SelectMany(v => All(v.Control).OfType<ListView>()).SelectMany(l => l.SelectedItems.Cast<ListViewItem>().Select(i => i.Text)));
                // The wait result is ignored; the assertion below reports whatever selection
                // exists.
                App.WaitFor(() => selected() != "", 5);
                Assert.Equal("东区2号云台", App.Run(selected));

                // Acknowledged after the clear, the alarm leaves the list.
                ClickAlarmMenu(list, "300002", "7", "DoAffirm");
                Assert.True(App.WaitFor(() => Row(list, "300002", "7") == null));
            }
            finally
            {
                // Index 0 puts the filter back; the row must then be gone, and the clear is sent
                // again in case the test stopped before it.
                App.Run(() => filter.SelectedIndex = 0);
                Assert.True(App.WaitFor(() => Row(list, "300002", "7") == null));
                CmsServer.ClearAlarm("2001", 2, "7");
                ClosePopups();
            }
        }

        [Fact]
        public void AlarmLevelConfigurationIsKeptWhenTheUserLogsInAgain()
        {
            App.WaitFor(() => ModuleManager.Instance.Context.LoginState == LoginState.Logined);
            // Each call builds a new dialog for device 300001 and reads the level column of the
            // 视频丢失 row, so the value comes from the stored settings, not from a form already open.
            Func<string> level = () => App.Run(() =>
            {
                using (TORTAVIA.NetView.AddIn.Alarms.AlarmLevelConfigForm form = new TORTAVIA.NetView.AddIn.Alarms.AlarmLevelConfigForm())
                {
                    form.SetDevice(ModuleManager.Instance.RootOffice.GetItems<Device>().Single(d => d.ID == "300001"));
                    ListView faults = form.Controls.OfType<ListView>().Single();
                    return faults.Items.Cast<ListViewItem>().Single(i => i.Text == "视频丢失").SubItems[1].Text;
                }
            });
            string before = level();
            // 确定 stores a level for every fault type of the device: the test puts back what was stored before.
            string[] keys = App.Run(() => Alarm.GetFaultTypes(typeof(CameraDevice)).Cast<FaultType>().Select(f => "AlarmLevelConfig.300001." + f.ID).ToArray());
            // Keys with no stored value are read as null.
            string[] saved = App.Run(() => keys.Select(k => ModuleManager.Instance.Context.User.PropertyService.Get<string>(k, null)).ToArray());
            // Handle runs the first action, which shows the dialog modally, and passes the open
            // dialog to the second, whose return value comes back here.
            string shown = App.Handle<TORTAVIA.NetView.AddIn.Alarms.AlarmLevelConfigForm, string>(() =>
            {
                using (TORTAVIA.NetView.AddIn.Alarms.AlarmLevelConfigForm dialog = new TORTAVIA.NetView.AddIn.Alarms.AlarmLevelConfigForm())
                {
                    dialog.SetDevice(ModuleManager.Instance.RootOffice.GetItems<Device>().Single(d => d.ID == "300001"));
                    dialog.ShowDialog();
                }
            }, form =>
            {
                ListView faults = form.Controls.OfType<ListView>().Single();
                ComboBox levels = form.Controls.OfType<ComboBox>().Single();
                foreach (ListViewItem i in faults.Items)
                {
                    // Only the 视频丢失 row stays selected, so the level change applies to it alone.
                    i.Selected = i.Text == "视频丢失";
                }
                // Picks the other level: a stored 高 switches to Low, and anything else switches to
                // High.
                levels.SelectedItem = before == "高" ? AlarmLevel.Low : AlarmLevel.High;
                // Setting SelectedItem from code does not raise SelectionChangeCommitted, which
                // WinForms raises only for a user's choice, so the handler is run by reflection.
                typeof(ComboBox).GetMethod("OnSelectionChangeCommitted", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(levels, new object[] { EventArgs.Empty });
                // The text is read before OK closes the dialog.
                string text = levels.Text;
                form.Controls.OfType<Button>().Single(b => b.Text == "确定").PerformClick();
                return text;
            });
            // The expected text matches the choice made in the dialog: 高 becomes 低, and anything
            // else becomes 高.
            string after = before == "高" ? "低" : "高";
            try
            {
                Assert.Equal(after, shown);
                LogInAgain();
                // Finding the key prefix in the user's Properties.xml shows that the level was
                // written to disk, not only held in memory.
                Assert.Contains("AlarmLevelConfig.300001.", File.ReadAllText(Path.Combine(ModuleManager.Instance.Context.User.PropertyService.ConfigDirectory, "Properties.xml")));
                Assert.Equal(after, level());
            }
            finally
            {
                App.Run(() =>
                {
                    // Every key is written back, including keys that had no value before.
                    for (int i = 0; i < keys.Length; i++)
                    {
                        ModuleManager.Instance.Context.User.PropertyService.Set<string>(keys[i], saved[i]);
                    }
                });
            }
        }

        [Fact]
        public void SoundLinkageIsKeptWhenTheUserLogsInAgainAndPlaysItsFileOnRaiseAndClear()
        {
            string wav = Path.Combine(Path.GetTempPath(), "netview-test-alarm.wav");
            // Writes a minimal PCM WAV file. The RIFF size is 36 + 80, which is the 124-byte file
            // less 8. The 16-byte fmt chunk gives one channel at 8000 Hz, 8000 bytes per second
            // and 1-byte blocks of 8 bits, followed by a data chunk of 80 zero bytes.
            using (BinaryWriter w = new BinaryWriter(File.Create(wav)))
            {
                w.Write(new[] { 'R', 'I', 'F', 'F' }); w.Write(36 + 80); w.Write(new[] { 'W', 'A', 'V', 'E', 'f', 'm', 't', ' ' });
                w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(8000); w.Write(8000); w.Write((short)1); w.Write((short)8);
                w.Write(new[] { 'd', 'a', 't', 'a' }); w.Write(80); w.Write(new byte[80]);
            }
            // Ticks the Speech and Camera notifiers for 视频丢失 on camera 300001 and edits the Speech
            // one: a custom sound file, plus the one checkbox that the checks below read back as
            // IsNotifyAlarmElimination.
            Device camera = ConfigureLinkage("300001", "视频丢失", register => register.StartsWith("Speech") || register.StartsWith("Camera"), "Speech", edit =>
            {
                edit.Controls.OfType<RadioButton>().Single(r => r.Text == "用户自定义").Checked = true;
                edit.Controls.OfType<TextBox>().Single().Text = wav;
                edit.Controls.OfType<CheckBox>().Single().Checked = true;
                edit.Controls.OfType<Button>().Single(b => b.Text == "确定").PerformClick();
            });
            SoundPlayer player = null;
            try
            {
                LogInAgain();
                // The device is looked up again after the new login, and the linkage is read for
                // that instance.
                camera = App.Run(() => ModuleManager.Instance.RootOffice.GetItems<Device>().Single(d => d.ID == "300001"));
                ILinkageNotify[] notifiers = App.Run(() => AlarmLinkageDataModuleManager.Instance.GetDeviceAlarmRelationByDevice(camera)
                    .AlarmRelationCollection.Single(r => r.FaultType.Name == "视频丢失").Processors.ToArray());
                // The Camera notifier is matched by its type name only.
                Assert.Contains(notifiers, n => n.GetType().Name == "CameraLinkageNotify");
                SpeechLinkageNotify.SpeechLinkageNotify sound = notifiers.OfType<SpeechLinkageNotify.SpeechLinkageNotify>().Single();
                Assert.Equal(wav, sound.SoundFile);
                Assert.True(sound.IsNotifyAlarmElimination);

                // The notifier's private m_Player is read by reflection; its SoundLocation shows
                // which file the notifier handed to it.
                player = (SoundPlayer)typeof(SpeechLinkageNotify.SpeechLinkageNotify).GetField("m_Player", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(sound);
                CmsServer.RaiseAlarm("2001", 1, "2", 2);
                Assert.True(App.WaitFor(() => player.SoundLocation == wav, 30));
                // It is emptied so that the wait after the clear passes only if the clear sets the
                // file again.
                player.SoundLocation = "";
                CmsServer.ClearAlarm("2001", 1, "2");
                Assert.True(App.WaitFor(() => player.SoundLocation == wav, 30));
            }
            finally
            {
                player?.Stop();
                CmsServer.ClearAlarm("2001", 1, "2");
                RemoveLinkage(camera);
                // The video views are copied with ToArray before any of them closes, then closed
                // one by one.
                foreach (ICSharpCode.SharpDevelop.Gui.IViewContent video in App.Run(() => ICSharpCode.SharpDevelop.Gui.WorkbenchSingleton.Workbench.ViewContentCollection.Where(v => v.GetType().Name == "VideoViewContent").ToArray()))
                {
                    App.Run(() => video.WorkbenchWindow.CloseWindow(true));
                }
                ClosePopups();
            }
        }

        /// <summary>Logs out and in again as admin: the program reloads the user's settings and linkage at login.</summary>
        static void LogInAgain()
        {
            // Logout and Login run as separate App.Run calls, and only the final state is awaited.
            App.Run(() => ModuleManager.Instance.Logout());
            App.Run(() => ModuleManager.Instance.Login(App.User, App.Password));
            Assert.True(App.WaitFor(() => ModuleManager.Instance.Context.LoginState == LoginState.Logined));
        }
    }
}
