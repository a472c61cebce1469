/*
 * Lets the user pick a level for each fault type of one device and saves the choices as per-user
 * integer properties keyed by device and fault IDs. SetDevice must run first: it adds one row per
 * fault type and keeps the fault type and the working level in the row's Tag. Selecting rows shows
 * their level in the combo box, and choosing a level writes it to every selected row. Only OK
 * saves: it stores every row and then reapplies levels to the device's current alarms. The alarm
 * list also calls the static ApplyLevel on each refresh.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Module.Entity;

namespace TORTAVIA.NetView.AddIn.Alarms
{
    /// <summary>
    /// 告警级别配置窗口：为一个设备的每种告警类型选择告警级别。
    /// 配置保存在当前用户的属性中，并应用到该设备当前的告警和以后列出的告警上。
    /// </summary>
    public class AlarmLevelConfigForm : Form
    {
        private const string KeyPrefix = "AlarmLevelConfig.";

        private Device m_Device;
        private ListView m_FaultListView = new ListView();
        private ComboBox m_LevelComboBox = new ComboBox();
        private Button m_OkButton = new Button();
        private Button m_CancelButton = new Button();

        public AlarmLevelConfigForm()
        {
            this.Text = "告警级别配置";
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterParent;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.ClientSize = new Size(400, 330);

            m_FaultListView.View = View.Details;
            m_FaultListView.FullRowSelect = true;
            // Keeps the selection visible while focus is in the combo box, which is where the
            // level of the selected rows is changed.
            m_FaultListView.HideSelection = false;
            m_FaultListView.Location = new Point(10, 10);
            m_FaultListView.Size = new Size(380, 240);
            m_FaultListView.Columns.Add("告警类型", 250);
            m_FaultListView.Columns.Add("告警级别", 100);
            m_FaultListView.SelectedIndexChanged += new EventHandler(FaultListView_SelectedIndexChanged);

            Label label = new Label();
            label.Text = "告警级别:";
            label.AutoSize = true;
            label.Location = new Point(10, 263);
            m_LevelComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            m_LevelComboBox.FormattingEnabled = true;
            m_LevelComboBox.Location = new Point(80, 260);
            m_LevelComboBox.Width = 120;
            m_LevelComboBox.Items.AddRange(new object[] { AlarmLevel.High, AlarmLevel.Middle, AlarmLevel.Low });
            m_LevelComboBox.Format += new ListControlConvertEventHandler(LevelComboBox_Format);
            // SelectionChangeCommitted fires only when the user picks an item, not when
            // FaultListView_SelectedIndexChanged sets SelectedItem. Viewing a row therefore never
            // changes its level.
            m_LevelComboBox.SelectionChangeCommitted += new EventHandler(LevelComboBox_SelectionChangeCommitted);

            m_OkButton.Text = "确定";
            m_OkButton.Location = new Point(234, 295);
            m_OkButton.Click += new EventHandler(OkButton_Click);
            m_CancelButton.Text = "取消";
            m_CancelButton.Location = new Point(315, 295);
            m_CancelButton.DialogResult = DialogResult.Cancel;

            this.Controls.AddRange(new Control[] { m_FaultListView, label, m_LevelComboBox, m_OkButton, m_CancelButton });
            this.AcceptButton = m_OkButton;
            this.CancelButton = m_CancelButton;
        }

        /// <summary>
        /// 设置要配置的设备，列出它的告警类型和各自的级别。
        /// </summary>
        public void SetDevice(Device device)
        {
            m_Device = device;
            // device must not be null: its Name is read here, and OkButton_Click relies on
            // m_Device.
            this.Text = "告警级别配置 - " + device.Name;
            m_FaultListView.Items.Clear();
            foreach (FaultType faultType in Alarm.GetFaultTypes(device.GetType()))
            {
                AlarmLevel level = GetLevel(device, faultType);
                ListViewItem item = new ListViewItem(faultType.Name);
                item.SubItems.Add(ListViewPanel.GetLevelText(level));
                // Index 1 is the working level, edited in place until OK saves it.
                item.Tag = new object[] { faultType, level };
                m_FaultListView.Items.Add(item);
            }
            if (m_FaultListView.Items.Count > 0)
            {
                // Selecting the first row loads its level into the combo box through
                // SelectedIndexChanged.
                m_FaultListView.Items[0].Selected = true;
            }
        }

        private void LevelComboBox_Format(object sender, ListControlConvertEventArgs e)
        {
            e.Value = ListViewPanel.GetLevelText((AlarmLevel)e.ListItem);
        }

        private void FaultListView_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_FaultListView.SelectedItems.Count > 0)
            {
                m_LevelComboBox.SelectedItem = (AlarmLevel)((object[])m_FaultListView.SelectedItems[0].Tag)[1];
            }
        }

        private void LevelComboBox_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // Applies to every selected row, so several fault types can be set at once.
            foreach (ListViewItem item in m_FaultListView.SelectedItems)
            {
                ((object[])item.Tag)[1] = m_LevelComboBox.SelectedItem;
                item.SubItems[1].Text = ListViewPanel.GetLevelText((AlarmLevel)m_LevelComboBox.SelectedItem);
            }
        }

        private void OkButton_Click(object sender, EventArgs e)
        {
            // Every row is saved, changed or not, so after OK each fault type of the device has a
            // stored level.
            foreach (ListViewItem item in m_FaultListView.Items)
            {
                object[] tag = (object[])item.Tag;
                FaultType faultType = (FaultType)tag[0];
                ModuleManager.Instance.Context.User.PropertyService.Set<int>(GetKey(m_Device, faultType), (int)(AlarmLevel)tag[1]);
            }
            foreach (Alarm alarm in m_Device.Alarms)
            {
                ApplyLevel(alarm);
            }
            // Setting DialogResult closes the modal dialog. Cancel saves nothing.
            this.DialogResult = DialogResult.OK;
        }

        private static string GetKey(Device device, FaultType faultType)
        {
            // For example, device ID 12 and fault type ID 3 give "AlarmLevelConfig.12.3".
            return KeyPrefix + device.ID + "." + faultType.ID;
        }

        /// <summary>
        /// 设备某告警类型配置的级别；没有配置时取该设备当前同类告警的级别，再没有则为低。
        /// </summary>
        private static AlarmLevel GetLevel(Device device, FaultType faultType)
        {
            AlarmLevel level = AlarmLevel.Low;
            // If several current alarms share this fault type, the last one's level becomes the
            // fallback.
            foreach (Alarm alarm in device.Alarms)
            {
                if (alarm.Fault == faultType)
                {
                    level = alarm.Level;
                }
            }
            return (AlarmLevel)ModuleManager.Instance.Context.User.PropertyService.Get<int>(GetKey(device, faultType), (int)level);
        }

        /// <summary>
        /// 把配置的级别应用到告警上；没有配置时告警保持服务器给出的级别。
        /// </summary>
        public static void ApplyLevel(Alarm alarm)
        {
            // Without a device, a fault or a logged-in user there is nothing to look up, so the
            // alarm keeps its level.
            if (alarm.Device == null || alarm.Fault == null || ModuleManager.Instance.Context.User == null)
            {
                return;
            }
            // -1 means nothing is stored. Only a stored value of 0 or more replaces the alarm's
            // level.
            int level = ModuleManager.Instance.Context.User.PropertyService.Get<int>(GetKey(alarm.Device, alarm.Fault), -1);
            if (level >= 0)
            {
                alarm.Level = (AlarmLevel)level;
            }
        }
    }
}
