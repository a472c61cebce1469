/*
 * Settings page with two checked lists: fault types, and device types whose alarms are hidden. The
 * constructor ticks entries from the AlarmsFilter held by ModuleManager. SaveConfig replaces the
 * filter's two sets with exactly the ticked entries and saves them. Each entry is wrapped in Item,
 * so the list shows a name but gives back the FaultType or Type.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Utility.Base.DefaultUIInfo;

namespace TORTAVIA.NetView.Controls
{
    /// <summary>
    /// 告警过滤设置页：勾选不显示的告警类型和设备类型，SaveConfig 写回当前用户的告警过滤器。
    /// </summary>
    public class AlarmFilterConfigControl : UserControl
    {
        private CheckedListBox clbFaults;
        private CheckedListBox clbDevices;

        public AlarmFilterConfigControl()
        {
            Label lbFaults = new Label();
            Label lbDevices = new Label();
            this.clbFaults = new CheckedListBox();
            this.clbDevices = new CheckedListBox();
            lbFaults.Text = "不显示的告警类型:";
            lbFaults.Location = new Point(8, 8);
            lbFaults.AutoSize = true;
            this.clbFaults.Location = new Point(8, 28);
            this.clbFaults.Size = new Size(200, 240);
            this.clbFaults.CheckOnClick = true;
            lbDevices.Text = "不显示告警的设备类型:";
            lbDevices.Location = new Point(220, 8);
            lbDevices.AutoSize = true;
            this.clbDevices.Location = new Point(220, 28);
            this.clbDevices.Size = new Size(200, 240);
            this.clbDevices.CheckOnClick = true;
            this.Controls.AddRange(new Control[] { lbFaults, this.clbFaults, lbDevices, this.clbDevices });
            this.Size = new Size(430, 280);
            // Loaded once, at construction. The page shows the filter as it was when the control
            // was created.
            this.LoadConfig();
        }

        private AlarmsFilter Filter
        {
            // Read fresh on every use. If the current filter is not an AlarmsFilter, as gives
            // null. LoadConfig then leaves everything unticked and SaveConfig does nothing.
            get { return ModuleManager.Instance.Alarms.Filter as AlarmsFilter; }
        }

        private void LoadConfig()
        {
            AlarmsFilter filter = this.Filter;
            foreach (FaultType ft in Alarm.Faults)
            {
                // The second argument sets the initial tick: checked only when a filter exists and
                // already contains this fault type.
                this.clbFaults.Items.Add(new Item(ft, ft.Name), filter != null && filter.FaultTypes.Contains(ft));
            }
            foreach (Type t in Office.SubItemTypes)
            {
                // 与 AlarmsFilter 的 Load/Save 一致：Device 及其派生类，DODevice 除外。
                if ((t == typeof(Device) || t.IsSubclassOf(typeof(Device))) && t != typeof(DODevice))
                {
                    this.clbDevices.Items.Add(new Item(t, UIInfo.GetUIInfo(t).TypeName), filter != null && filter.DevicesType.Contains(t));
                }
            }
        }

        /// <summary>
        /// 把勾选写入告警过滤器并保存。
        /// </summary>
        public void SaveConfig()
        {
            AlarmsFilter filter = this.Filter;
            if (filter == null)
            {
                return;
            }
            // Clearing before re-adding means an entry that was unticked is removed from the
            // filter, not merely left in place.
            filter.FaultTypes.Clear();
            foreach (Item item in this.clbFaults.CheckedItems)
            {
                filter.FaultTypes.Add((FaultType)item.Value);
            }
            filter.DevicesType.Clear();
            foreach (Item item in this.clbDevices.CheckedItems)
            {
                // Values in clbDevices are always Types and those in clbFaults always FaultTypes,
                // because LoadConfig created them that way. Both casts rely on this.
                filter.DevicesType.Add((Type)item.Value);
            }
            filter.Save();
        }

        /// <summary>
        /// Display wrapper for the checked lists. CheckedListBox shows ToString, so m_Text is what
        /// the user sees, while Value carries the object written back to the filter.
        /// </summary>
        private class Item
        {
            public readonly object Value;
            private readonly string m_Text;

            public Item(object value, string text)
            {
                this.Value = value;
                this.m_Text = text;
            }

            public override string ToString()
            {
                return this.m_Text;
            }
        }
    }
}
