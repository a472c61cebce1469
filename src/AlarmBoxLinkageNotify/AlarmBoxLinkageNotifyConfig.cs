/*
 * Builds a settings panel for a sound-and-light alarm box: a serial port from COM1 to COM16, a
 * lighting mode, a sound for each of three alarm levels and a sound stop condition. Each drop-down
 * holds raw values (ints, enum members, IIDName objects), and only its Format handler turns them
 * into display text, so SelectedItem can be cast straight back when saving. InitAlarmBoxParams
 * copies values from AlarmBoxLinkageNotifyConfigService into the boxes. SaveAlarmBoxParamsAndInit
 * copies them back, saves them and can restart the alarm box module. The Test button runs that
 * save with a restart and then configures the box.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ICSharpCode.Core;
using TORTAVIA.NetView.Module;

namespace AlarmBoxLinkageNotify
{
    /// <summary>
    /// 声光告警箱配置控件：所连串口、灯光类型、各级告警的声音和声音停止条件。
    /// 数值来自AlarmBoxLinkageNotifyConfigService，保存时写回ZXM10.INI。
    /// </summary>
    public class AlarmBoxLinkageNotifyConfig : UserControl
    {
        /// <summary>
        /// Items are the ints 1 to 16, not strings; saving casts the selected item back to int.
        /// </summary>
        private ComboBox m_SerialPort = new ComboBox();
        private ComboBox m_LightingType = new ComboBox();
        private ComboBox m_SoundForCommon = new ComboBox();
        private ComboBox m_SoundForImportant = new ComboBox();
        private ComboBox m_SoundForUrgent = new ComboBox();
        /// <summary>
        /// Holds the IIDName entries from SoundStopConfig.AllConfigs; each entry's Name is its
        /// display text.
        /// </summary>
        private ComboBox m_SoundStop = new ComboBox();
        private Button m_Test = new Button();

        public AlarmBoxLinkageNotifyConfig()
        {
            this.Size = new Size(420, 330);

            GroupBox basicInfo = new GroupBox();
            basicInfo.Text = AlarmBoxLinkageNotifyString.BasicInfo;
            basicInfo.Location = new Point(5, 5);
            basicInfo.Size = new Size(410, 85);
            for (int i = 1; i <= 16; i++)
            {
                m_SerialPort.Items.Add(i);
            }
            // Formatting only changes the shown text: item 5 displays as "COM5" while SelectedItem
            // stays the boxed int 5.
            m_SerialPort.Format += delegate(object sender, ListControlConvertEventArgs e) { e.Value = "COM" + e.ListItem; };
            AddRow(basicInfo, AlarmBoxLinkageNotifyString.SerialPort, m_SerialPort, 20);
            m_LightingType.Items.AddRange(new object[] { LightingType.AlwaysOn, LightingType.FlashQuickly,
                LightingType.FlashNormally, LightingType.FlashSlowly, LightingType.FlashVerySlowly });
            m_LightingType.Format += delegate(object sender, ListControlConvertEventArgs e) { e.Value = GetLightingText((LightingType)e.ListItem); };
            AddRow(basicInfo, AlarmBoxLinkageNotifyString.LightingType, m_LightingType, 50);

            GroupBox alarmSound = new GroupBox();
            alarmSound.Text = AlarmBoxLinkageNotifyString.AlarmSound;
            alarmSound.Location = new Point(5, 95);
            alarmSound.Size = new Size(410, 180);
            Label levelHeader = new Label();
            levelHeader.Text = AlarmBoxLinkageNotifyString.AlarmLevel;
            levelHeader.Location = new Point(10, 20);
            levelHeader.AutoSize = true;
            Label soundHeader = new Label();
            soundHeader.Text = AlarmBoxLinkageNotifyString.SoundType;
            soundHeader.Location = new Point(150, 20);
            soundHeader.AutoSize = true;
            alarmSound.Controls.Add(levelHeader);
            alarmSound.Controls.Add(soundHeader);
            // The three level boxes get identical item lists and each its own Format handler, so
            // any level can pick any sound, including Silence.
            foreach (ComboBox sound in new ComboBox[] { m_SoundForCommon, m_SoundForImportant, m_SoundForUrgent })
            {
                sound.Items.AddRange(new object[] { SoundType.Silence, SoundType.PoliceWagon, SoundType.Ambulance,
                    SoundType.ToyGun, SoundType.AirRaidAlarm, SoundType.Hooter });
                sound.Format += delegate(object sender, ListControlConvertEventArgs e) { e.Value = GetSoundText((SoundType)e.ListItem); };
            }
            AddRow(alarmSound, AlarmBoxLinkageNotifyString.Common, m_SoundForCommon, 45);
            AddRow(alarmSound, AlarmBoxLinkageNotifyString.Important, m_SoundForImportant, 75);
            AddRow(alarmSound, AlarmBoxLinkageNotifyString.Urgent, m_SoundForUrgent, 105);
            foreach (IIDName stopType in SoundStopConfig.AllConfigs)
            {
                m_SoundStop.Items.Add(stopType);
            }
            m_SoundStop.Format += delegate(object sender, ListControlConvertEventArgs e) { e.Value = ((IIDName)e.ListItem).Name; };
            AddRow(alarmSound, "声音停止条件", m_SoundStop, 140);

            m_Test.Text = AlarmBoxLinkageNotifyString.Test;
            m_Test.Location = new Point(330, 285);
            m_Test.Click += new EventHandler(Test_Click);

            this.Controls.Add(basicInfo);
            this.Controls.Add(alarmSound);
            this.Controls.Add(m_Test);
        }

        /// <summary>
        /// Adds a caption label at the left and the combo box at x 150 on the same row; the label
        /// sits 3 pixels lower so its text lines up with the text in the box.
        /// </summary>
        private static void AddRow(Control parent, string text, ComboBox comboBox, int top)
        {
            Label label = new Label();
            label.Text = text;
            label.Location = new Point(10, top + 3);
            label.Size = new Size(135, 20);
            // DropDownList blocks typed text, so SelectedItem is always one of the added items or
            // null.
            comboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            // The Format handlers wired in the constructor are raised only while FormattingEnabled
            // is true.
            comboBox.FormattingEnabled = true;
            comboBox.Location = new Point(150, top);
            comboBox.Width = 240;
            parent.Controls.Add(label);
            parent.Controls.Add(comboBox);
        }

        /// <summary>
        /// Maps a lighting mode to its display string; AlwaysOn and any value not listed fall
        /// through to the AlwaysOn text.
        /// </summary>
        private static string GetLightingText(LightingType type)
        {
            switch (type)
            {
                case LightingType.FlashQuickly: return AlarmBoxLinkageNotifyString.FlashQuickly;
                case LightingType.FlashNormally: return AlarmBoxLinkageNotifyString.FlashNormally;
                case LightingType.FlashSlowly: return AlarmBoxLinkageNotifyString.FlashSlowly;
                case LightingType.FlashVerySlowly: return AlarmBoxLinkageNotifyString.FlashVerySlowly;
                default: return AlarmBoxLinkageNotifyString.AlwaysOn;
            }
        }

        /// <summary>
        /// Maps a sound to its display string; Silence and any value not listed fall through to the
        /// Silence text.
        /// </summary>
        private static string GetSoundText(SoundType type)
        {
            switch (type)
            {
                case SoundType.PoliceWagon: return AlarmBoxLinkageNotifyString.PoliceWagon;
                case SoundType.Ambulance: return AlarmBoxLinkageNotifyString.Ambulance;
                case SoundType.ToyGun: return AlarmBoxLinkageNotifyString.ToyGun;
                case SoundType.AirRaidAlarm: return AlarmBoxLinkageNotifyString.AirRaidAlarm;
                case SoundType.Hooter: return AlarmBoxLinkageNotifyString.Hooter;
                default: return AlarmBoxLinkageNotifyString.Silence;
            }
        }

        /// <summary>
        /// 用配置服务中的数值填充控件。
        /// </summary>
        public void InitAlarmBoxParams()
        {
            // Service values are matched against the list items by value; the serial port is
            // compared as an int, so a stored 3 selects the entry shown as COM3.
            m_SerialPort.SelectedItem = AlarmBoxLinkageNotifyConfigService.SerialPort;
            m_LightingType.SelectedItem = AlarmBoxLinkageNotifyConfigService.LightingType;
            m_SoundForCommon.SelectedItem = AlarmBoxLinkageNotifyConfigService.SoundTypeForCommonAlarm;
            m_SoundForImportant.SelectedItem = AlarmBoxLinkageNotifyConfigService.SoundTypeForImportantAlarm;
            m_SoundForUrgent.SelectedItem = AlarmBoxLinkageNotifyConfigService.SoundTypeForUrgentAlarm;
            m_SoundStop.SelectedItem = AlarmBoxLinkageNotifyConfigService.SoundStopType;
        }

        /// <summary>
        /// 把控件中的数值写回配置服务并保存到ZXM10.INI；isInit为true时再重新初始化告警箱，使它读取新配置。
        /// </summary>
        public void SaveAlarmBoxParamsAndInit(bool isInit)
        {
            // Each value is written back only when its box has a selection, so an empty box leaves
            // the service's current value in place.
            if (m_SerialPort.SelectedItem != null)
            {
                AlarmBoxLinkageNotifyConfigService.SerialPort = (int)m_SerialPort.SelectedItem;
            }
            if (m_LightingType.SelectedItem != null)
            {
                AlarmBoxLinkageNotifyConfigService.LightingType = (LightingType)m_LightingType.SelectedItem;
            }
            if (m_SoundForCommon.SelectedItem != null)
            {
                AlarmBoxLinkageNotifyConfigService.SoundTypeForCommonAlarm = (SoundType)m_SoundForCommon.SelectedItem;
            }
            if (m_SoundForImportant.SelectedItem != null)
            {
                AlarmBoxLinkageNotifyConfigService.SoundTypeForImportantAlarm = (SoundType)m_SoundForImportant.SelectedItem;
            }
            if (m_SoundForUrgent.SelectedItem != null)
            {
                AlarmBoxLinkageNotifyConfigService.SoundTypeForUrgentAlarm = (SoundType)m_SoundForUrgent.SelectedItem;
            }
            if (m_SoundStop.SelectedItem != null)
            {
                AlarmBoxLinkageNotifyConfigService.SoundStopType = (IIDName)m_SoundStop.SelectedItem;
            }
            // Saving comes after all six assignments, so it persists the complete set.
            AlarmBoxLinkageNotifyConfigService.SaveAlarmBoxParams();

            if (isInit)
            {
                // A module that is already running is exited and its flag cleared first, so
                // InitAlarmBox starts from a stopped module and picks up the new settings.
                if (AlarmBoxInit.IsAlarmBoxInited)
                {
                    AlarmBox.ExitModule();
                    AlarmBoxInit.IsAlarmBoxInited = false;
                }
                AlarmBoxInit.InitAlarmBox();
            }
        }

        /// <summary>
        /// 测试：保存配置，重新初始化告警箱，成功后让告警箱按新配置动作。
        /// </summary>
        private void Test_Click(object sender, EventArgs e)
        {
            try
            {
                SaveAlarmBoxParamsAndInit(true);
                // InitAlarmBox reports failure through IsAlarmBoxInited; while it stays false,
                // neither ConfigModule nor the success message runs.
                if (AlarmBoxInit.IsAlarmBoxInited)
                {
                    AlarmBox.ConfigModule();
                    MessageService.ShowMessage(AlarmBoxLinkageNotifyString.InitSuccessfully);
                }
            }
            catch (Exception ex)
            {
                // Any exception from saving, restarting or configuring is shown to the user
                // instead of escaping the click handler.
                MessageService.ShowError(ex);
            }
        }
    }
}
