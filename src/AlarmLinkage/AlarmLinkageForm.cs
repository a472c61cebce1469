/*
 * Edits which linkage notifications fire for each fault type of one device, then applies that
 * setup to the device alone, to same-type devices under its encoder, or to same-type devices in
 * its office. The constructor copies the device's relation out of AlarmLinkageDataModuleManager
 * into m_Relation, so checking, editing and removing change only this copy until Apply hands it to
 * the manager and saves. The upper list holds the device's fault types. The lower list holds the
 * registers usable for this device, each checked when the first selected fault type has a
 * notification from it. Actions apply to every selected fault type, but the lower list always
 * shows the first one.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using ICSharpCode.Core;
using TORTAVIA.NetView.AddIn;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Module.Entity;

namespace AlarmLinkage
{
    /// <summary>
    /// 告警联动配置窗口：为一个设备的各告警类型选择联动方式（/Zxvnms/AlarmLinkage/Register中的注册器）并编辑其参数，
    /// 然后应用到当前设备、当前编码器或当前局站下所有的同类设备，保存到AlarmLinkage.xml。
    /// </summary>
    public class AlarmLinkageForm : Form
    {
        private Device m_Device;
        //编辑中的联动关系，应用时替换AlarmLinkageDataModuleManager中的关系
        private DeviceAlarmRelation m_Relation;
        //可用于此设备的注册器
        private List<ILinkageNotifyRegister> m_Registers = new List<ILinkageNotifyRegister>();
        //注册器的联动在默认参数下的说明
        private Dictionary<ILinkageNotifyRegister, string> m_Descriptions = new Dictionary<ILinkageNotifyRegister, string>();
        /// <summary>
        /// True while UpdateNotifyList sets checkboxes in code, so Notify_ItemChecked ignores those
        /// changes.
        /// </summary>
        private bool m_Updating;

        private ListView m_AlarmTypeListView = new ListView();
        private ListView m_NotifyListView = new ListView();
        private Button m_Edit = new Button();
        private Button m_Remove = new Button();
        private Button m_SaveDevice = new Button();
        private Button m_SaveEncoder = new Button();
        private Button m_SaveOffice = new Button();
        private Button m_Close = new Button();

        public AlarmLinkageForm(Device device)
        {
            m_Device = device;
            // m_Device is assigned first because InitializeComponent reads its name, type and
            // office.
            InitializeComponent();

            AlarmLinkageDataModuleManager manager = AlarmLinkageDataModuleManager.Instance;
            // Linkage data is read only when the manager holds none yet.
            if (!manager.IsHaveData)
            {
                manager.Read();
            }
            // A copy, so closing the form without applying leaves the manager's relation
            // untouched.
            m_Relation = CopyRelation(manager.GetDeviceAlarmRelationByDevice(device), device);

            ImageList images = new ImageList();
            images.ColorDepth = ColorDepth.Depth32Bit;
            m_NotifyListView.SmallImageList = images;
            foreach (ILinkageNotifyRegister register in AlarmLinkageService.Registers)
            {
                // A throwaway notification from each register is used to test the device filter
                // and to get the default description and icon.
                ILinkageNotify notify = register.GetLinkageNotify();
                if (!IsForDevice(notify.GetType(), device))
                {
                    continue;
                }
                m_Registers.Add(register);
                m_Descriptions[register] = notify.ToString();
                Image image = DefaultNotifyEditor.GetUIInfo(notify).Image;
                // A register without an image still gets a blank bitmap, so each row's image
                // index, Count - 1, matches its own entry in the image list.
                images.Images.Add(image == null ? new Bitmap(16, 16) : image);
                ListViewItem item = new ListViewItem(register.Name, images.Images.Count - 1);
                item.SubItems.Add(notify.ToString());
                item.Tag = register;
                m_NotifyListView.Items.Add(item);
            }

            foreach (FaultType faultType in Alarm.GetFaultTypes(device.GetType()))
            {
                ListViewItem item = new ListViewItem(faultType.Name);
                item.SubItems.Add("");
                item.Tag = faultType;
                m_AlarmTypeListView.Items.Add(item);
                UpdateAlarmTypeItem(item);
            }
            // Selecting the first fault type gives the lower list something to show;
            // UpdateNotifyList is then called directly so the checkboxes are set whether or not
            // the selection raised the event.
            if (m_AlarmTypeListView.Items.Count > 0)
            {
                m_AlarmTypeListView.Items[0].Selected = true;
            }
            UpdateNotifyList();
        }

        /// <summary>
        /// Encoder saving is enabled only for encoder child devices and office saving only when the
        /// device has an office; double-clicking a register row runs the same handler as the Edit
        /// button, and Esc closes through the Cancel button.
        /// </summary>
        private void InitializeComponent()
        {
            this.Text = ResourceStrings.ViewContentName + " - " + m_Device.Name;
            this.StartPosition = FormStartPosition.CenterParent;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.ClientSize = new Size(600, 470);

            m_AlarmTypeListView.View = View.Details;
            m_AlarmTypeListView.FullRowSelect = true;
            m_AlarmTypeListView.HideSelection = false;
            m_AlarmTypeListView.Location = new Point(5, 5);
            m_AlarmTypeListView.Size = new Size(590, 220);
            m_AlarmTypeListView.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;
            m_AlarmTypeListView.Columns.Add("告警类型", 200);
            m_AlarmTypeListView.Columns.Add("联动方式", 370);
            m_AlarmTypeListView.SelectedIndexChanged += new EventHandler(AlarmType_SelectedIndexChanged);

            m_NotifyListView.View = View.Details;
            m_NotifyListView.CheckBoxes = true;
            m_NotifyListView.FullRowSelect = true;
            m_NotifyListView.HideSelection = false;
            m_NotifyListView.Location = new Point(5, 230);
            m_NotifyListView.Size = new Size(500, 195);
            m_NotifyListView.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right | AnchorStyles.Bottom;
            m_NotifyListView.Columns.Add("联动方式", 180);
            m_NotifyListView.Columns.Add("说明", 300);
            m_NotifyListView.ItemChecked += new ItemCheckedEventHandler(Notify_ItemChecked);
            m_NotifyListView.DoubleClick += new EventHandler(Edit_Click);

            SetButton(m_Edit, "编辑参数", 510, 230, 85, AnchorStyles.Top | AnchorStyles.Right);
            m_Edit.Click += new EventHandler(Edit_Click);
            SetButton(m_Remove, "删除", 510, 265, 85, AnchorStyles.Top | AnchorStyles.Right);
            m_Remove.Click += new EventHandler(Remove_Click);
            SetButton(m_SaveDevice, ResourceStrings.SaveSelectedDevice, 5, 435, 100, AnchorStyles.Bottom | AnchorStyles.Left);
            m_SaveDevice.Click += new EventHandler(SaveDevice_Click);
            SetButton(m_SaveEncoder, ResourceStrings.SaveSelectedEncoder + "同类设备", 110, 435, 190, AnchorStyles.Bottom | AnchorStyles.Left);
            m_SaveEncoder.Click += new EventHandler(SaveEncoder_Click);
            m_SaveEncoder.Enabled = m_Device is EncoderChildrenDevice;
            SetButton(m_SaveOffice, ResourceStrings.SaveSelectedOffice + "同类设备", 305, 435, 190, AnchorStyles.Bottom | AnchorStyles.Left);
            m_SaveOffice.Click += new EventHandler(SaveOffice_Click);
            m_SaveOffice.Enabled = m_Device.ParentOffice != null;
            SetButton(m_Close, "关闭", 510, 435, 85, AnchorStyles.Bottom | AnchorStyles.Right);
            m_Close.DialogResult = DialogResult.Cancel;
            this.CancelButton = m_Close;

            this.Controls.AddRange(new Control[] { m_AlarmTypeListView, m_NotifyListView, m_Edit, m_Remove,
                m_SaveDevice, m_SaveEncoder, m_SaveOffice, m_Close });
        }

        private void SetButton(Button button, string text, int left, int top, int width, AnchorStyles anchor)
        {
            button.Text = text;
            button.Location = new Point(left, top);
            button.Size = new Size(width, 25);
            button.Anchor = anchor;
        }

        #region 联动关系

        /// <summary>
        /// 联动类标有LinkageDeviceType时只用于这些类型的设备，否则用于所有设备。
        /// </summary>
        private static bool IsForDevice(Type notifyType, Device device)
        {
            // Inherit is false, so only attributes declared on the notification class itself
            // count.
            object[] attrs = notifyType.GetCustomAttributes(typeof(LinkageDeviceType), false);
            if (attrs.Length == 0)
            {
                return true;
            }
            foreach (LinkageDeviceType attr in attrs)
            {
                // IsInstanceOfType also accepts subclasses: an attribute that names a base device
                // type admits every device derived from it.
                if (attr.DeviceType.IsInstanceOfType(device))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 为设备复制一份联动关系；每个联动都是新的对象，参数（LocalSaved属性）与原来的相同。
        /// </summary>
        private static DeviceAlarmRelation CopyRelation(DeviceAlarmRelation source, Device device)
        {
            // Fault types keep their order, and any state outside LocalSaved properties is
            // whatever GetLinkageNotify gives a new notification.
            DeviceAlarmRelation relation = new DeviceAlarmRelation(device);
            foreach (AlarmNotifyRelation alarmRelation in source.AlarmRelationCollection)
            {
                AlarmNotifyRelation copy = new AlarmNotifyRelation(alarmRelation.FaultType);
                foreach (ILinkageNotify notify in alarmRelation.Processors)
                {
                    copy.Add(CopyNotify(notify));
                }
                relation.AddRelation(copy);
            }
            return relation;
        }

        private static ILinkageNotify CopyNotify(ILinkageNotify notify)
        {
            ILinkageNotify copy = notify.Register.GetLinkageNotify();
            CopyLocalSaved(notify, copy);
            return copy;
        }

        /// <summary>
        /// 复制联动参数：所有标有LocalSaved且可写的属性。
        /// </summary>
        private static void CopyLocalSaved(ILinkageNotify source, ILinkageNotify target)
        {
            foreach (PropertyInfo pinfo in source.GetType().GetProperties())
            {
                // Only public properties are listed, but the setter may be non-public, and
                // properties without any setter are skipped; callers always pair notifications
                // from the same register.
                if (pinfo.GetCustomAttributes(typeof(LocalSaved), false).Length > 0 && pinfo.GetSetMethod(true) != null)
                {
                    pinfo.SetValue(target, pinfo.GetValue(source, null), null);
                }
            }
        }

        /// <summary>
        /// Looks up the fault type in m_Relation; with create true, a missing relation is added
        /// empty so the caller can add notifications to it directly.
        /// </summary>
        private AlarmNotifyRelation GetAlarmRelation(FaultType faultType, bool create)
        {
            foreach (AlarmNotifyRelation alarmRelation in m_Relation.AlarmRelationCollection)
            {
                if (alarmRelation.FaultType == faultType)
                {
                    return alarmRelation;
                }
            }
            if (!create)
            {
                return null;
            }
            AlarmNotifyRelation newRelation = new AlarmNotifyRelation(faultType);
            m_Relation.AddRelation(newRelation);
            return newRelation;
        }

        private static ILinkageNotify GetNotify(AlarmNotifyRelation alarmRelation, ILinkageNotifyRegister register)
        {
            if (alarmRelation == null)
            {
                return null;
            }
            foreach (ILinkageNotify notify in alarmRelation.Processors)
            {
                // Matches by register ID, so a notification without a register never matches.
                if (notify.Register != null && notify.Register.ID == register.ID)
                {
                    return notify;
                }
            }
            return null;
        }

        private List<FaultType> SelectedFaultTypes
        {
            get
            {
                List<FaultType> faultTypes = new List<FaultType>();
                foreach (ListViewItem item in m_AlarmTypeListView.SelectedItems)
                {
                    faultTypes.Add((FaultType)item.Tag);
                }
                return faultTypes;
            }
        }

        #endregion

        #region 界面

        /// <summary>
        /// The second column lists register names joined by ", ": two registers named A and B give
        /// "A, B", and no notifications give an empty cell.
        /// </summary>
        private void UpdateAlarmTypeItem(ListViewItem item)
        {
            AlarmNotifyRelation alarmRelation = GetAlarmRelation((FaultType)item.Tag, false);
            List<string> names = new List<string>();
            if (alarmRelation != null)
            {
                foreach (ILinkageNotify notify in alarmRelation.Processors)
                {
                    names.Add(notify.Register.Name);
                }
            }
            item.SubItems[1].Text = string.Join(", ", names.ToArray());
        }

        /// <summary>
        /// 勾选第一个选中的告警类型已有的联动方式。
        /// </summary>
        private void UpdateNotifyList()
        {
            m_Updating = true;
            List<FaultType> faultTypes = SelectedFaultTypes;
            // With several fault types selected, only the first one's state is shown.
            AlarmNotifyRelation alarmRelation = faultTypes.Count > 0 ? GetAlarmRelation(faultTypes[0], false) : null;
            foreach (ListViewItem item in m_NotifyListView.Items)
            {
                ILinkageNotify notify = GetNotify(alarmRelation, (ILinkageNotifyRegister)item.Tag);
                item.Checked = notify != null;
                // A present notification shows its own ToString, which reflects its edited
                // parameters; otherwise the register's default description is shown.
                item.SubItems[1].Text = notify != null ? notify.ToString() : m_Descriptions[(ILinkageNotifyRegister)item.Tag];
            }
            m_NotifyListView.Enabled = faultTypes.Count > 0;
            m_Updating = false;
        }

        private void AlarmType_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateNotifyList();
        }

        /// <summary>
        /// 勾选时为所有选中的告警类型加入该联动，取消勾选时去掉。
        /// </summary>
        private void Notify_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            if (m_Updating)
            {
                return;
            }
            ILinkageNotifyRegister register = (ILinkageNotifyRegister)e.Item.Tag;
            ILinkageNotify first = null;
            foreach (FaultType faultType in SelectedFaultTypes)
            {
                // Called with create true even when unchecking, so a fault type with no relation
                // gets an empty one.
                AlarmNotifyRelation alarmRelation = GetAlarmRelation(faultType, true);
                ILinkageNotify notify = GetNotify(alarmRelation, register);
                if (e.Item.Checked && notify == null)
                {
                    notify = register.GetLinkageNotify();
                    // Notifications added for later fault types copy the parameters of the first
                    // type's notification, so the selected types end up alike; with A, B and C
                    // selected and none having it, A gets a new notification and B and C get
                    // copies of its parameters.
                    if (first != null)
                    {
                        CopyLocalSaved(first, notify);
                    }
                    alarmRelation.Add(notify);
                }
                else if (!e.Item.Checked && notify != null)
                {
                    alarmRelation.Remove(notify);
                }
                if (first == null)
                {
                    // Records the first fault type's notification; when unchecking, this is the
                    // removed one.
                    first = notify;
                }
            }
            foreach (ListViewItem item in m_AlarmTypeListView.SelectedItems)
            {
                UpdateAlarmTypeItem(item);
            }
        }

        /// <summary>
        /// 用联动的编辑器编辑第一个选中告警类型的联动参数，再复制给其它选中的告警类型。
        /// </summary>
        private void Edit_Click(object sender, EventArgs e)
        {
            // An unchecked row means the first selected fault type has no such notification, so
            // there is nothing to edit.
            if (m_NotifyListView.SelectedItems.Count == 0 || !m_NotifyListView.SelectedItems[0].Checked)
            {
                return;
            }
            ILinkageNotifyRegister register = (ILinkageNotifyRegister)m_NotifyListView.SelectedItems[0].Tag;
            List<FaultType> faultTypes = SelectedFaultTypes;
            if (faultTypes.Count == 0)
            {
                return;
            }
            ILinkageNotify notify = GetNotify(GetAlarmRelation(faultTypes[0], false), register);
            if (notify == null)
            {
                return;
            }
            // The editor changes the first fault type's notification in place, and its parameters
            // are copied only after OK.
            if (DefaultNotifyEditor.Show(notify) == DialogResult.OK)
            {
                for (int i = 1; i < faultTypes.Count; i++)
                {
                    // Fault types that lack this register's notification are left alone; editing
                    // never adds one.
                    ILinkageNotify other = GetNotify(GetAlarmRelation(faultTypes[i], false), register);
                    if (other != null)
                    {
                        CopyLocalSaved(notify, other);
                    }
                }
                // Refreshes the description column with the edited parameters.
                UpdateNotifyList();
            }
        }

        /// <summary>
        /// 删除选中告警类型的所有联动。
        /// </summary>
        private void Remove_Click(object sender, EventArgs e)
        {
            if (m_AlarmTypeListView.SelectedItems.Count == 0
                || MessageBox.Show(this, ResourceStrings.RemoveSelectedItems, ResourceStrings.Question, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
            {
                return;
            }
            foreach (FaultType faultType in SelectedFaultTypes)
            {
                // Drops the whole relation for each type, with all of its notifications at once.
                m_Relation.RemoveRelation(faultType);
            }
            foreach (ListViewItem item in m_AlarmTypeListView.SelectedItems)
            {
                UpdateAlarmTypeItem(item);
            }
            UpdateNotifyList();
        }

        #endregion

        #region 应用

        /// <summary>
        /// 把编辑中的联动关系应用到这些设备（各自一份），保存到文件。
        /// </summary>
        private void Apply(IEnumerable<Device> devices)
        {
            AlarmLinkageDataModuleManager manager = AlarmLinkageDataModuleManager.Instance;
            foreach (Device device in devices)
            {
                manager.RemoveAlarmRelalationByDevice(device);
                // m_Device receives m_Relation itself, while every other device gets its own copy,
                // so no two devices share notification objects.
                manager.AddAlarmRelation(device == m_Device ? m_Relation : CopyRelation(m_Relation, device));
            }
            manager.Save();
            // 没有联动文件时Read不会置IsHaveData，联动也就不执行；保存后重新读入。
            if (!manager.IsHaveData)
            {
                manager.Read();
            }
            // The manager now holds m_Relation, so a fresh copy is taken; further edits in the
            // form then leave the stored relation unchanged until the next Apply.
            m_Relation = CopyRelation(manager.GetDeviceAlarmRelationByDevice(m_Device), m_Device);
            UpdateNotifyList();
        }

        private void SaveDevice_Click(object sender, EventArgs e)
        {
            Apply(new Device[] { m_Device });
        }

        private void SaveEncoder_Click(object sender, EventArgs e)
        {
            EncoderChildrenDevice child = m_Device as EncoderChildrenDevice;
            if (child == null || child.EncoderDevice == null)
            {
                return;
            }
            List<Device> devices = new List<Device>();
            devices.Add(m_Device);
            // Adds the encoder's sub-devices for m_Device's type; nulls are skipped, and Contains
            // stops m_Device or any repeat from being applied twice.
            foreach (Device device in child.EncoderDevice.GetSubDevices<Device>(m_Device.GetType()))
            {
                if (device != null && !devices.Contains(device))
                {
                    devices.Add(device);
                }
            }
            Apply(devices);
        }

        private void SaveOffice_Click(object sender, EventArgs e)
        {
            List<Device> devices = new List<Device>();
            devices.Add(m_Device);
            foreach (Device device in m_Device.ParentOffice.Items.GetItems<Device>())
            {
                // Uses exact type equality, so devices of a derived or base class in the same
                // office are not included.
                if (device.GetType() == m_Device.GetType() && !devices.Contains(device))
                {
                    devices.Add(device);
                }
            }
            Apply(devices);
        }

        #endregion
    }
}
