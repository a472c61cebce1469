/*
 * Drives alarms end to end. CmsServer raises and clears alarms and also pushes device states,
 * annunciations and a forced logout. The tests read the results in the alarm list, pop-ups and
 * video views, and in the two log files written for the alarm box and the SMS sender. Linkage
 * tests configure notifiers through ConfigureLinkage, which walks the device pad's menu and the
 * linkage dialogs; they undo the linkage with RemoveLinkage and restore global settings in
 * finally. The helpers are shared with Rtalarms2Tests through using static.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using TORTAVIA.NetView.Controls;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Proxy.DllImport;
using TORTAVIA.NetView.UI;
using Xunit;

namespace NetView.Tests
{
    /// <summary>
    /// Alarms, server notifications, alarm linkage and its notifiers, driven from the
    /// menus of the running program with the CMS stand-in pushing alarms as the server.
    /// </summary>
    public class RtalarmsTests
    {
        // What the native stand-ins were told (stubs/native: alarmbox.log, sms.log in the working directory).
        static readonly string BoxLog = Path.Combine(Environment.CurrentDirectory, "alarmbox.log");
        /// <summary>
        /// SmsSent counts the SMSSend lines of this file; a missing file counts as none sent.
        /// </summary>
        static readonly string SmsLog = Path.Combine(Environment.CurrentDirectory, "sms.log");

        [Fact]
        public void NewAlarmPopsUpAndIsAcknowledgedAndClearedInTheAlarmList()
        {
            ListView list = OpenAlarmList();
            CmsServer.RaiseAlarm("2001", 2, "7", 3);
            Assert.True(App.WaitFor(() => Row(list, "300002", "7") != null));
            // The newest MessageNotifier is taken as this alarm's pop-up.
            MessageNotifier popup = (MessageNotifier)App.OpenForms("MessageNotifier").Last();
            ToolStripItem view = App.Run(() => popup.OptionsMenu.Items.Cast<ToolStripItem>().Single(i => i.Name == "ViewAlarm"));
            try
            {
                // A short display time would soon close the pop-up, which gives meaning to the
                // check that it stays up while the dialog is open.
                App.Run(() => popup.DisplayTime = 200);
                // Handle clicks ViewAlarm in the pop-up's menu and returns the AlarmInfoForm it
                // opens.
                Form info = App.Handle<TORTAVIA.NetView.AddIn.Alarms.AlarmInfoForm, Form>(() => view.PerformClick(), f => f);
                Assert.Equal("东区2号云台", App.Run(() => ((TORTAVIA.NetView.AddIn.Alarms.AlarmInfoForm)info).Alarm.Device.Name));
                // The pop-up stays while the dialog its menu opened is up, and closes by itself once that is closed.
                Assert.False(App.WaitFor(() => !App.OpenForms("MessageNotifier").Contains(popup), 1));
                App.Run(() => info.Close());
                Assert.True(App.WaitFor(() => !App.OpenForms("MessageNotifier").Contains(popup), 5));

                ClickAlarmMenu(list, "300002", "7", "DoAffirm");
                // Column 4 holds the state text and column 5 holds the user who acknowledged the
                // alarm.
                Assert.True(App.WaitFor(() => Row(list, "300002", "7").SubItems[4].Text == "已确认"));
                Assert.Equal(App.User, App.Run(() => Row(list, "300002", "7").SubItems[5].Text));

                CmsServer.ClearAlarm("2001", 2, "7");
                // Once acknowledged and then cleared, the alarm leaves the list.
                Assert.True(App.WaitFor(() => Row(list, "300002", "7") == null));
            }
            finally
            {
                CmsServer.ClearAlarm("2001", 2, "7");
                App.Run(() => Alarms.AlarmsViewContent.Instance.ShowAlarms(null));
                ClosePopups();
            }
        }

        [Fact]
        public void PrintFromTheAlarmListSendsAJobToTheDefaultPrinter()
        {
            // Needs the print queue of stubs/print/start.sh (the command prints with no dialog).
            Func<int> jobs = () =>
            {
                // lpstat -W all -o lists every job, finished ones included, one per line, so the
                // count rises only when a job is added.
                using (System.Diagnostics.Process lpstat = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("lpstat", "-W all -o") { UseShellExecute = false, RedirectStandardOutput = true }))
                {
                    // Empty lines are dropped so that a trailing newline adds no job.
                    return lpstat.StandardOutput.ReadToEnd().Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries).Length;
                }
            };
            ListView list = OpenAlarmList();
            int before = jobs();
            ToolStripItem print = App.Run(() =>
            {
                ContextMenuStrip menu = list.ContextMenuStrip;
                // The menu is shown and closed only to reach its Print item, which is clicked
                // later outside App.Run.
                menu.Show(App.MainForm, 0, 0);
                ToolStripItem item = menu.Items.Cast<ToolStripItem>().Single(i => i.Name == "Print");
                menu.Close();
                return item;
            });
            // The click is queued so that a dialog or a slow print does not hold up the test
            // thread; the job count is then polled.
            App.MainForm.BeginInvoke((Action)(() => print.PerformClick()));
            try
            {
                Assert.True(App.WaitFor(() => jobs() == before + 1, 30));
                // A print with no error shows no message box.
                Assert.Empty(App.OpenForms("MessageBoxForm"));
            }
            finally
            {
                foreach (Form box in App.OpenForms("MessageBoxForm"))
                {
                    App.Run(() => box.Close());
                }
            }
        }

        [Fact]
        public void ServerPushesDeviceStateAnnunciationsAndForcedLogout()
        {
            App.WaitFor(() => ModuleManager.Instance.Context.LoginState == LoginState.Logined);
            // Encoder device 2002 is read through IConnectionState so the test can follow its
            // online state.
            IConnectionState recorder = App.Run(() => (IConnectionState)ModuleManager.Instance.RootOffice.GetItems<EncoderDevice>().Single(d => d.ID == "2002"));
            CmsServer.SetDeviceOnline("2002", false);
            Assert.True(App.WaitFor(() => recorder.ConnectionState == ConnectionState.DisConnection));
            CmsServer.SetDeviceOnline("2002", true);
            Assert.True(App.WaitFor(() => recorder.ConnectionState == ConnectionState.Connected));

            int annunciations = App.Run(() => ModuleManager.Instance.AnnunciateList.Count);
            CmsServer.RaiseAnnunciation("8201", "2", 1);
            // Raising the annunciation adds one list entry and a pop-up whose title ends with
            // AnnunciateReport; sending the same one with 0 takes the entry back out.
            Assert.True(App.WaitFor(() => ModuleManager.Instance.AnnunciateList.Count == annunciations + 1));
            Assert.Contains(App.OpenForms("MessageNotifier"), f => ((MessageNotifier)f).TitleText.EndsWith("AnnunciateReport"));
            CmsServer.RaiseAnnunciation("8201", "2", 0);
            Assert.True(App.WaitFor(() => ModuleManager.Instance.AnnunciateList.Count == annunciations));
            ClosePopups();

            // The server ends the session: the program drops to Logout and reports this in a
            // message box.
            CmsServer.ForceLogout();
            try
            {
                Assert.True(App.WaitFor(() => ModuleManager.Instance.Context.LoginState == LoginState.Logout));
                Assert.True(App.WaitFor(() => App.OpenForms("MessageBoxForm").Length > 0));
            }
            finally
            {
                foreach (Form box in App.OpenForms("MessageBoxForm"))
                {
                    App.Run(() => box.Close());
                }
                // Boxes are closed first, then the login runs again as App.User, even when an
                // assertion failed.
                App.Run(() => ModuleManager.Instance.Login(App.User, App.Password));
            }
            Assert.True(App.WaitFor(() => ModuleManager.Instance.Context.LoginState == LoginState.Logined));
        }

        [Fact]
        public void LinkageConfiguredFromTheDeviceMenuFiresTheAlarmBoxAndPlaysTheVideoUntilTheAlarmIsCleared()
        {
            // Views are matched by type name; the Manager below is read only while a video view is
            // open.
            Func<bool> videoOpen = () => ICSharpCode.SharpDevelop.Gui.WorkbenchSingleton.Workbench.ViewContentCollection.Any(v => v.GetType().Name == "VideoViewContent");
            // True when a playing window of the video view shows camera 300001.
            Func<bool> playing = () => videoOpen() && SixteenVideo.SixteenVideoViewContentHelper.Manager.Items.OfType<ControlViewPlay>()
                .Any(w => w.IsPlaying && (w.Player as IViewPlay)?.CameraDevice?.ID == "300001");
            // Ticks the AlarmBox and Camera notifiers for 视频丢失 on camera 300001 and sets the
            // Camera one to open video on the alarm, close it on the clear and take a snapshot.
            Device camera = ConfigureLinkage("300001", "视频丢失", register => register.StartsWith("AlarmBox") || register.StartsWith("Camera"), "Camera", edit =>
            {
                All(edit).OfType<CheckBox>().Single(c => c.Text.EndsWith("PopupVideoWindowWhenAlarmOccurs")).Checked = true;
                All(edit).OfType<CheckBox>().Single(c => c.Text.EndsWith("CloseVideoWindowWhenAlarmIsEliminated")).Checked = true;
                All(edit).OfType<CheckBox>().Single(c => c.Text.EndsWith("CaptureWhenAlarmOccurs")).Checked = true;
                All(edit).OfType<Button>().Single(b => b.Text.EndsWith(".Ok")).PerformClick();
            });
            // Recorded so that the finally block closes the video view only if this test opened
            // it.
            bool wasOpen = App.Run(videoOpen);
            string pictures = App.Run(() => TORTAVIA.NetView.AddIn.VideoConfigService.AlarmPictureSavePath);
            // Pictures already present are set aside, so the snapshot is the first new *AlarmPic*
            // file.
            string[] taken = Directory.GetFiles(pictures, "*AlarmPic*");
            // The global sound-stop rule is saved here and put back in finally.
            IIDName stop = AlarmBoxLinkageNotify.AlarmBoxLinkageNotifyConfigService.SoundStopType;
            try
            {
                // The saved linkage file must already hold the alarm box notifier.
                Assert.Contains("<AlarmBoxLinkageNotify", File.ReadAllText(AlarmLinkageDataModuleManager.Instance.FileName));
                // The rule with ID 0 from /AlarmBoxSoundStopSetting is set for this test; by the
                // comment further on, it stops the box on the clear.
                AlarmBoxLinkageNotify.AlarmBoxLinkageNotifyConfigService.SoundStopType = ICSharpCode.Core.AddInTree
                    .BuildItems<IIDName>("/AlarmBoxSoundStopSetting", null, false).Single(s => s.ID == "0");
                // The baseline comes from the program's held counts, since the log may still hold
                // lines from before the current login.
                int[] before = BoxCounts(false);
                CmsServer.RaiseAlarm("2001", 1, "2", 2);
                // The raise adds one at index 1, the middle alarm count; the clear later adds one
                // at index 4, the middle confirm count.
                Assert.True(App.WaitFor(() => BoxCounts()[1] == before[1] + 1, 30));
                Assert.True(App.WaitFor(playing, 30));
                // The snapshot taken when the window opens shows the camera's picture, not the idle player.
                string picture = null;
                Assert.True(App.WaitFor(() => (picture = Directory.GetFiles(pictures, "*AlarmPic*").Except(taken).FirstOrDefault()) != null, 10));
                using (System.Drawing.Bitmap b = new System.Drawing.Bitmap(picture))
                {
                    // One pixel at the horizontal centre, a quarter of the way down, must not be
                    // black.
                    Assert.NotEqual(System.Drawing.Color.Black.ToArgb(), b.GetPixel(b.Width / 2, b.Height / 4).ToArgb());
                }
                // Both notifiers take the clear: the box stops (rule: after the clear), the camera stops its video.
                CmsServer.ClearAlarm("2001", 1, "2");
                Assert.True(App.WaitFor(() => BoxCounts()[4] == before[4] + 1, 30));
                Assert.True(App.WaitFor(() => !playing(), 30));
            }
            finally
            {
                AlarmBoxLinkageNotify.AlarmBoxLinkageNotifyConfigService.SoundStopType = stop;
                CmsServer.ClearAlarm("2001", 1, "2");
                RemoveLinkage(camera);
                if (!wasOpen)
                {
                    // Closes the first open VideoViewContent.
                    App.Run(() => ICSharpCode.SharpDevelop.Gui.WorkbenchSingleton.Workbench.ViewContentCollection.First(v => v.GetType().Name == "VideoViewContent").WorkbenchWindow.CloseWindow(true));
                }
            }
        }

        [Fact]
        public void AcknowledgeStopsTheAlarmBoxButSendsNoSmsNorDoesAClearUnlessChosen()
        {
            ListView list = OpenAlarmList();
            IIDName stop = AlarmBoxLinkageNotify.AlarmBoxLinkageNotifyConfigService.SoundStopType;
            // Ticks AlarmBox and MessageLinkage for 视频遮挡 on camera 300002, enters the number and
            // leaves SMS on clear unticked.
            Device camera = ConfigureLinkage("300002", "视频遮挡", register => register.StartsWith("AlarmBox") || register.StartsWith("MessageLinkage"), "MessageLinkage", edit =>
            {
                edit.Controls.OfType<TextBox>().First().Text = "13800000000";
                edit.Controls.OfType<CheckBox>().Single(c => c.Text == "告警清除时也发送短信").Checked = false;
                edit.Controls.OfType<Button>().First(b => b.Text == "确定").PerformClick();
            });
            try
            {
                // Rule 1 is set for this test; by the checks below, acknowledging the alarm then
                // stops the box.
                AlarmBoxLinkageNotify.AlarmBoxLinkageNotifyConfigService.SoundStopType = ICSharpCode.Core.AddInTree
                    .BuildItems<IIDName>("/AlarmBoxSoundStopSetting", null, false).Single(s => s.ID == "1");
                int sent = SmsSent();
                int[] before = BoxCounts(false);
                CmsServer.RaiseAlarm("2001", 2, "7", 2);
                // Both the SMS count and the box's middle alarm count must rise by one for the
                // same raise.
                Assert.True(App.WaitFor(() => SmsSent() == sent + 1 && BoxCounts()[1] == before[1] + 1, 30));
                Assert.True(App.WaitFor(() => Row(list, "300002", "7") != null));

                ClickAlarmMenu(list, "300002", "7", "DoAffirm");
                // The acknowledgement raises the middle confirm count by one, while the SMS count
                // stays where it was.
                Assert.True(App.WaitFor(() => BoxCounts()[4] == before[4] + 1, 30));
                Assert.Equal(sent + 1, SmsSent());

                // The SMS notifier was set not to take clears: none goes when the alarm is cleared.
                CmsServer.ClearAlarm("2001", 2, "7");
                Assert.True(App.WaitFor(() => Row(list, "300002", "7") == null));
                // WaitFor returning false after 2 shows that the SMS count stayed at sent + 1
                // throughout.
                Assert.False(App.WaitFor(() => SmsSent() != sent + 1, 2));
            }
            finally
            {
                AlarmBoxLinkageNotify.AlarmBoxLinkageNotifyConfigService.SoundStopType = stop;
                CmsServer.ClearAlarm("2001", 2, "7");
                RemoveLinkage(camera);
                ClosePopups();
            }
        }

        [Fact]
        public void DiLinkageOfACustomerPopsUpTheLinkedCamera()
        {
            App.WaitFor(() => ModuleManager.Instance.Context.LoginState == LoginState.Logined);
            App.Run(() => ModuleManager.Instance.Logout());
            // Logs in as customer with the tests' password.
            App.Run(() => ModuleManager.Instance.Login("customer", App.Password));
            try
            {
                // The DI linkage register loads only for customers and enterprise administrators.
                Device di = ConfigureLinkage("4002", "开关量报警", register => register.StartsWith("DILinkage"), "DILinkage", edit =>
                {
                    // The DI edit dialog has one camera list; every row is selected by hand and
                    // SelectAll is clicked as well.
                    ListView cameras = All(edit).OfType<ListView>().Single();
                    foreach (ListViewItem i in cameras.Items)
                    {
                        i.Selected = true;
                    }
                    ContextMenuStrip menu = cameras.ContextMenuStrip;
                    menu.Show(App.MainForm, 0, 0);
                    ToolStripItem selectAll = menu.Items.Cast<ToolStripItem>().Single(i => i.Name == "SelectAll");
                    menu.Close();
                    selectAll.PerformClick();
                    All(edit).OfType<Button>().First(b => b.Text.EndsWith(".Ok")).PerformClick();
                });
                // The pop-up setting is stored inside an attribute value and XML-escaped there,
                // hence &quot; in the file text.
                Assert.Contains("CameraID=&quot;300003&quot; IsPopupWindow=&quot;True&quot;", File.ReadAllText(AlarmLinkageDataModuleManager.Instance.FileName));
                CmsServer.RaiseAlarm("2002", 1, "1", 2);
                Assert.True(App.WaitFor(() => ICSharpCode.SharpDevelop.Gui.WorkbenchSingleton.Workbench.ViewContentCollection.Any(v => v.GetType().Name == "VideoViewContent"), 30));
                // A customer's screen lists the alarm in its pop-up window; acknowledging it takes it out and the window closes.
                Form popup = App.OpenForms("AlarmPopupForm").Single();
                // The first row of the pop-up's list names the DI device.
                Assert.Equal("西区门磁", App.Run(() => App.Find<ListView>(popup).Items[0].Text));
                ClickAlarmMenu(OpenAlarmList(), "4002", "1", "DoAffirm");
                // Acknowledging the alarm from the alarm list disposes the pop-up.
                Assert.True(App.WaitFor(() => popup.IsDisposed));
                RemoveLinkage(di);
            }
            finally
            {
                // Whatever happened, the alarm is cleared and the session goes back to App.User.
                CmsServer.ClearAlarm("2002", 1, "1");
                App.Run(() => ModuleManager.Instance.Logout());
                App.Run(() => ModuleManager.Instance.Login(App.User, App.Password));
            }
            Assert.True(App.WaitFor(() => ModuleManager.Instance.Context.LoginState == LoginState.Logined));
        }

        #region helpers

        internal static ListView OpenAlarmList()
        {
            // The result is ignored; if the session is not logged in, the later steps fail.
            App.WaitFor(() => ModuleManager.Instance.Context.LoginState == LoginState.Logined);
            App.Run(() => App.Menu("View", "Alarms").PerformClick());
            ListView list = App.Run(() => Alarms.AlarmsViewContent.Instance.ListView);
            // Waits up to 5 for rows to appear; once the wait ends, the list is returned even if
            // it is empty.
            App.WaitFor(() => list.Items.Count > 0, 5);
            return list;
        }

        internal static ListViewItem Row(ListView list, string deviceId, string faultId)
        {
            // Every row's Tag must be an Alarm; returns null when no row matches.
            return list.Items.Cast<ListViewItem>().FirstOrDefault(i => ((Alarm)i.Tag).Device.ID == deviceId && ((Alarm)i.Tag).Fault.ID == faultId);
        }

        /// <summary>Selects the alarm's row and clicks an item of the list's context menu.</summary>
        internal static void ClickAlarmMenu(ListView list, string deviceId, string faultId, string id)
        {
            App.Run(() =>
            {
                foreach (ListViewItem i in list.Items)
                {
                    // Only the matching row ends up selected; when none matches, no row is
                    // selected.
                    i.Selected = i == Row(list, deviceId, faultId);
                }
                ContextMenuStrip menu = list.ContextMenuStrip;
                // The menu is shown and closed before the click; Single throws when no item has
                // the given name.
                menu.Show(App.MainForm, 0, 0);
                ToolStripItem item = menu.Items.Cast<ToolStripItem>().Single(i => i.Name == id);
                menu.Close();
                item.PerformClick();
            });
        }

        /// <summary>
        /// Opens 告警联动配置 from the device pad's context menu on the device, ticks the notifiers whose register
        /// class matches for the fault type, edits the one of the named register with the given step and applies
        /// it to the device.
        /// </summary>
        internal static Device ConfigureLinkage(string deviceId, string fault, Func<string, bool> notifier, string edited, Action<Form> edit)
        {
            TORTAVIA.NetView.AddIn.DeviceExplorerPad pad = App.Run(() => TORTAVIA.NetView.AddIn.DeviceExplorerPad.Instance);
            // Waits until the device's node appears in the pad's tree.
            Assert.True(App.WaitFor(() => Find(pad.TreeView.Nodes, deviceId) != null));
            ToolStripItem config = App.Run(() =>
            {
                pad.TreeView.SelectedNode = Find(pad.TreeView.Nodes, deviceId);
                ContextMenuStrip menu = pad.TreeView.ContextMenuStrip;
                menu.Show(App.MainForm, 0, 0);
                ToolStripItem item = menu.Items.Cast<ToolStripItem>().Single(i => i.Name == "AlarmLinkageConfig");
                menu.Close();
                return item;
            });
            AlarmLinkage.AlarmLinkageForm form = App.Handle<AlarmLinkage.AlarmLinkageForm, AlarmLinkage.AlarmLinkageForm>(() => config.PerformClick(), f => f);
            try
            {
                Button editButton = App.Run(() =>
                {
                    // The first ListView lists fault types, and the second lists the notifiers,
                    // with their register objects in Tag.
                    ListView[] lists = All(form).OfType<ListView>().ToArray();
                    foreach (ListViewItem i in lists[0].Items)
                    {
                        i.Selected = i.Text == fault;
                    }
                    foreach (ListViewItem i in lists[1].Items)
                    {
                        // A notifier is ticked when the predicate accepts its register's type
                        // name, and the one whose name starts with edited is selected for 编辑参数.
                        i.Checked = notifier(i.Tag.GetType().Name);
                        i.Selected = i.Tag.GetType().Name.StartsWith(edited);
                    }
                    return All(form).OfType<Button>().Single(b => b.Text == "编辑参数");
                });
                // The forms open now are noted, so the editor is found as the first visible form
                // not among them.
                List<Form> open = App.Run(() => Application.OpenForms.Cast<Form>().ToList());
                // Queued because the editor is modal and would otherwise hold App.Run.
                App.MainForm.BeginInvoke((Action)(() => editButton.PerformClick()));
                Form editor = null;
                Assert.True(App.WaitFor(() => (editor = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && !open.Contains(f))) != null));
                // The edit step gets the editor form; 应用到当前 then writes the linkage for the
                // selected device.
                App.Run(() => edit(editor));
                App.Run(() => All(form).OfType<Button>().Single(b => b.Text == "应用到当前").PerformClick());
                // The device is taken from the Tag of the selected pad node.
                return App.Run(() => (Device)pad.TreeView.SelectedNode.Tag);
            }
            finally
            {
                // The linkage dialog is closed even when a step failed.
                App.Run(() => form.Close());
            }
        }

        internal static void RemoveLinkage(Device device)
        {
            App.Run(() =>
            {
                // The linkage is removed and then saved, so the linkage file no longer carries the
                // device.
                AlarmLinkageDataModuleManager.Instance.RemoveAlarmRelalationByDevice(device);
                AlarmLinkageDataModuleManager.Instance.Save();
            });
        }

        /// <summary>
        /// The alarm box's last counts (alarm low, middle, high, then confirm low, middle, high) as the box was
        /// told them, or, before any, as the program holds them (they restart at each login).
        /// </summary>
        static int[] BoxCounts(bool told = true)
        {
            // Only the last DealAlarmEvent line counts; it is null when the log is missing or has
            // no such line.
            string last = File.Exists(BoxLog) ? File.ReadAllLines(BoxLog).LastOrDefault(l => l.StartsWith("DealAlarmEvent")) : null;
            if (!told || last == null)
            {
                // The program's COUNTINFO entries: all alarm counts first, then all confirm
                // counts.
                global::AlarmBoxLinkageNotify.AlarmBox.COUNTINFO[] held = AlarmBoxLinkageNotify.AlarmBoxLinkageNotify.COUNTINFO;
                return held.Select(c => (int)c.alarm).Concat(held.Select(c => (int)c.confirm)).ToArray();
            }
            // For example, DealAlarmEvent alarm=0,1,0 confirm=0,0,0 gives 0,1,0 for alarm and a
            // result of 0,1,0,0,0,0. A key that is missing from the line, or present twice, makes
            // Single throw.
            Func<string, IEnumerable<int>> counts = key => last.Split(' ').Single(p => p.StartsWith(key + "=")).Substring(key.Length + 1).Split(',').Select(int.Parse);
            return counts("alarm").Concat(counts("confirm")).ToArray();
        }

        static int SmsSent()
        {
            // No SMS counts as sent when the log is missing.
            return File.Exists(SmsLog) ? File.ReadAllLines(SmsLog).Count(l => l.StartsWith("SMSSend")) : 0;
        }

        internal static void ClosePopups()
        {
            foreach (Form f in App.OpenForms("MessageNotifier"))
            {
                // Each notifier pop-up is closed in its own App.Run.
                App.Run(() => f.Close());
            }
        }

        static TreeNode Find(TreeNodeCollection nodes, string id)
        {
            foreach (TreeNode n in nodes)
            {
                // Depth-first: a node matches when its Tag is a SubItem with this ID; otherwise
                // its children are searched.
                TreeNode found = n.Tag is SubItem && ((SubItem)n.Tag).ID == id ? n : Find(n.Nodes, id);
                if (found != null)
                {
                    return found;
                }
            }
            // Returns null when no node at any level matches.
            return null;
        }

        internal static IEnumerable<Control> All(Control parent)
        {
            foreach (Control c in parent.Controls)
            {
                // Pre-order and lazy: each control is yielded before its own children, through all
                // levels.
                yield return c;
                foreach (Control d in All(c))
                {
                    yield return d;
                }
            }
        }

        #endregion
    }
}
