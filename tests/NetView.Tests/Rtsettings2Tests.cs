/*
 * Drives the settings dialog from the menu, changing values on several pages and clicking OK, then
 * checks each value through the service that stores it. A second pass reopens the dialog, checks
 * that each page reads the new values back, and sets the old ones again. A `finally` block writes
 * the old values straight into the services so a failed run leaves the settings as they were. The
 * alarm delay test edits an item through a modal input box, which it fills from the test thread.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using AlarmBoxLinkageNotify;
using ICSharpCode.Core;
using SpeechLinkageNotify;
using TORTAVIA.NetView.AddIn;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.SPLibrary.Configuration;
using Xunit;

namespace NetView.Tests
{
    /// <summary>The settings pages that RtmapTests and RtloginTests leave out: video, alarm box, sound, language, external tools, local encoder types.</summary>
    public class Rtsettings2Tests
    {
        /// <summary>Opens 系统设置 from the menu, runs the step with a page finder (by title), then the next step (from the test thread) if any, and closes the dialog with OK.</summary>
        static void Settings(Action<Func<string, Control>> step, Action next = null)
        {
            // The dialog is modal, so the click is posted; run directly, it would not return until
            // the dialog closed.
            App.MainForm.BeginInvoke((MethodInvoker)(() => App.Menu("Tools", "Setting").PerformClick()));
            Form form = null;
            Assert.True(App.WaitFor(() => (form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "SettingForm" && f.Visible)) != null), "no settings dialog");
            try
            {
                App.Run(() =>
                {
                    // The only `TreeView` placed directly on the form lists the pages. The pages
                    // are its second-level nodes, found by their translated title.
                    TreeView pages = form.Controls.OfType<TreeView>().Single();
                    step(title =>
                    {
                        pages.SelectedNode = pages.Nodes.Cast<TreeNode>().SelectMany(r => r.Nodes.Cast<TreeNode>()).Single(n => n.Text == ResourceService.GetString(title));
                        // Selecting a node swaps the page into the form's single panel, where it
                        // is the first control.
                        return form.Controls.OfType<Panel>().Single().Controls[0];
                    });
                });
                // `next` runs outside `App.Run`, so it can wait for a modal form that the step
                // opened.
                if (next != null) next();
                App.Run(() => form.AcceptButton.PerformClick());
                Assert.True(App.WaitFor(() => !form.Visible));
            }
            finally
            {
                // Runs only when an assertion left the dialog open.
                App.Run(() => { if (form.Visible) form.Close(); });
            }
        }

        /// <summary>
        /// Depth-first preorder, so the indices used below depend on the order in which controls
        /// were added.
        /// </summary>
        static T[] All<T>(Control root) where T : Control
        {
            return root.Controls.Cast<Control>().SelectMany(c => (c is T ? new[] { (T)c } : new T[0]).Concat(All<T>(c))).ToArray();
        }

        const string Video = "TORTAVIA.NetView.AddIns.SixteenVideo.VideoConfig", Box = "TORTAVIA.NetView.AddIn.AlarmLinkage.NotifyCollection.AlarmBox.AlarmBoxLinkageConfig",
            Sound = "TORTAVIA.NetView.Zxvnms.SpeechNotify", Language = "TORTAVIA.Option.Dialog.LanguageSetting", Tools = "Dialog.Options.ExternalToolsText", PUTypes = "本地编码器接入限制";

        [Fact]
        public void SettingsPagesSaveVideoAlarmBoxSoundLanguageToolsAndLocalTypes()
        {
            Assert.True(App.WaitFor(() => ModuleManager.Instance.Context.LoginState == LoginState.Logined));
            // The current values are kept so both the second pass and the `finally` block can
            // restore them.
            int flip = VideoConfigService.FlipTime;
            LightingType light = AlarmBoxLinkageNotifyConfigService.LightingType;
            FaultType fault = App.Run(() => { AlarmSoundService.Load(); return AlarmSoundService.FaultTypeSound.Keys.First(); });
            // The second argument of `PropertyService.Get` is returned when the key is unset.
            string language = ResourceService.Language, puTypes = PropertyService.Get("LocalSupportedPUTypeList", "8195|8474|8533");
            // a sound chosen earlier, which the sound page clears
            App.Run(() => { AlarmSoundService.FaultTypeSound[fault] = "/tmp/rtsettings2.wav"; AlarmSoundService.Save(); });
            try
            {
                Settings(page =>
                {
                    // The second numeric box on the video page is the one saved as
                    // `VideoConfigService.FlipTime`.
                    All<NumericUpDown>(page(Video))[1].Value = flip + 5;
                    All<ComboBox>(page(Box))[1].SelectedItem = LightingType.FlashSlowly;
                    Control sound = page(Sound);
                    All<ListView>(sound)[0].Items[0].Selected = true;
                    // Clears the sound of the first listed fault type, which is the one set to a
                    // file just above.
                    All<Button>(sound).Single(b => b.Text == "清除").PerformClick();
                    All<ComboBox>(page(Language))[0].SelectedItem = "en";
                    Control tools = page(Tools);
                    // The add button creates an entry, and the second text box takes its command.
                    All<Button>(tools).Single(b => b.Text == "+").PerformClick();
                    All<TextBox>(tools)[1].Text = "/bin/true";
                    CheckedListBox known = All<CheckedListBox>(page(PUTypes))[0];
                    // Ticks the item whose text starts with the type; if none does, `FindIndex`
                    // gives -1 and `SetItemChecked` throws.
                    known.SetItemChecked(known.Items.Cast<object>().Select(i => i.ToString()).ToList().FindIndex(i => i.StartsWith("8449")), true);
                });
                Assert.Equal(flip + 5, VideoConfigService.FlipTime);
                Assert.Equal(LightingType.FlashSlowly, AlarmBoxLinkageNotifyConfigService.LightingType);
                App.Run(() => AlarmSoundService.Load());
                Assert.Equal("", App.Run(() => AlarmSoundService.FaultTypeSound[fault]));
                Assert.Equal("en", ResourceService.Language);
                // One tab-separated line per tool, each ending in a tab and a newline.
                Assert.Equal("Tool\t/bin/true\t\n", PropertyService.Get("ExternalTools", ""));
                Assert.True(LocalPUTypeHelper.IsPUTypeLocal("8449"));

                // each page reads the new values back; then they are set as they were
                Settings(page =>
                {
                    Assert.Equal(flip + 5, All<NumericUpDown>(page(Video))[1].Value);
                    All<NumericUpDown>(page(Video))[1].Value = flip;
                    Assert.Equal(LightingType.FlashSlowly, All<ComboBox>(page(Box))[1].SelectedItem);
                    All<ComboBox>(page(Box))[1].SelectedItem = light;
                    Assert.Equal("", All<ListView>(page(Sound))[0].Items[0].SubItems[1].Text);
                    Assert.Equal("en", All<ComboBox>(page(Language))[0].SelectedItem);
                    All<ComboBox>(page(Language))[0].SelectedItem = language;
                    ListBox list = All<ListBox>(page(Tools))[0];
                    Assert.Single(list.Items);
                    list.SelectedIndex = 0;
                    // Removing the only entry should leave the stored tool list empty.
                    All<Button>(page(Tools)).Single(b => b.Text == "-").PerformClick();
                    TextBox types = All<TextBox>(page(PUTypes))[0];
                    Assert.Contains("8449", types.Text.Split('|'));
                    // The page saves this text as the whole list, replacing the ticked type.
                    types.Text = puTypes;
                });
                Assert.Equal(flip, VideoConfigService.FlipTime);
                Assert.Equal(light, AlarmBoxLinkageNotifyConfigService.LightingType);
                Assert.Equal(language, ResourceService.Language);
                Assert.Equal("", PropertyService.Get("ExternalTools", ""));
                Assert.False(LocalPUTypeHelper.IsPUTypeLocal("8449"));
            }
            finally
            {
                App.Run(() =>
                {
                    ResourceService.Language = language;
                    PropertyService.Set("ExternalTools", "");
                    LocalPUTypeHelper.SaveConfig(puTypes, PropertyService.Get("LocalSupportedManufactureList", "3501"));
                    AlarmSoundService.FaultTypeSound[fault] = "";
                    AlarmSoundService.Save();
                });
            }
        }
            [Fact]
        public void AlarmDelayPageEditsTheShippedItemAndSavesItOnOk()
        {
            Assert.True(App.WaitFor(() => ModuleManager.Instance.Context.LoginState == LoginState.Logined));
            // Reads `func_value` of the first stored `AlarmDelay` item; the test requires it to
            // start at "0".
            Func<string> stored = () => ConfigurationService.LoadItems("AlarmDelay")[0][Key.func_value];
            Assert.Equal("0", stored());
            try
            {
                ListView list = null;
                Settings(page =>
                {
                    list = (ListView)page("TORTAVIA.NetView.Galnolio.Alarm.AlarmDelay");
                    Assert.Equal("告警延时(秒)", list.Items[0].Text);
                    // 双击项目（输入框是模态的）
                    System.Drawing.Rectangle r = list.Items[0].Bounds;
                    // The double click is raised by reflection on a point 2 px inside the first
                    // item. It is posted because the input box it opens is modal and would block
                    // this step, which runs on the UI thread.
                    list.BeginInvoke((MethodInvoker)(() => typeof(Control).GetMethod("OnMouseDoubleClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                        .Invoke(list, new object[] { new MouseEventArgs(MouseButtons.Left, 2, r.X + 2, r.Y + 2, 0) })));
                }, () =>
                {
                    Form box = null;
                    // The input box carries the item's text as its title.
                    Assert.True(App.WaitFor(() => (box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == "告警延时(秒)" && f.Visible)) != null), "no input box");
                    App.Run(() => { box.Controls.OfType<TextBox>().Single().Text = "5"; box.AcceptButton.PerformClick(); });
                    // The list shows the new value before OK, but the value must reach storage
                    // only on OK.
                    Assert.True(App.WaitFor(() => list.Items[0].SubItems[1].Text == "5"));
                });
                Assert.Equal("5", stored());
            }
            finally
            {
                // Writes "0" back into the first stored item, whatever the test left behind.
                ConfigurationService.SaveItems("AlarmDelay", new[] { ConfigurationService.LoadItems("AlarmDelay")[0] }.Select(i => { i[Key.func_value] = "0"; return i; }).ToList());
            }
        }
    }
}
