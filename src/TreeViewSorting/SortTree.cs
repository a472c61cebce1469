/*
 * Lets the user reorder the devices of the local route and store that order. The constructor
 * builds the controls and fills the list once, sorted by the saved sequence. The up and down
 * buttons move the selected entry by one place, and OK passes the list's IDs in display order to
 * DeviceSequence.Save, which numbers them from 1. The initial order comes from DeviceSequence's
 * in-memory map, so it reflects the last Init or Save.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Utility.Base;

namespace TreeViewSorting
{
    /// <summary>
    /// 编辑自定义设备顺序：本地路由的设备按当前顺序列出，用上移、下移调整，确定后保存到 DeviceSequence。
    /// </summary>
    public class SortTree : Form
    {
        private ListBox lbDevices;
        private Button btnUp;
        private Button btnDown;
        private Button btnOK;
        private Button btnCancel;

        public SortTree()
        {
            this.lbDevices = new ListBox();
            this.btnUp = new Button();
            this.btnDown = new Button();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.lbDevices.Location = new Point(8, 8);
            this.lbDevices.Size = new Size(260, 320);
            this.lbDevices.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.btnUp.Text = "上移";
            this.btnUp.Location = new Point(276, 8);
            this.btnUp.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnUp.Click += delegate { this.Move(-1); };
            this.btnDown.Text = "下移";
            this.btnDown.Location = new Point(276, 40);
            this.btnDown.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnDown.Click += delegate { this.Move(1); };
            this.btnOK.Text = "确定";
            this.btnOK.Location = new Point(276, 272);
            this.btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnOK.Click += new EventHandler(btnOK_Click);
            this.btnCancel.Text = "取消";
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(276, 304);
            this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.ClientSize = new Size(360, 336);
            this.Controls.AddRange(new Control[] { this.lbDevices, this.btnUp, this.btnDown, this.btnOK, this.btnCancel });
            this.CancelButton = this.btnCancel;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ShowInTaskbar = false;
            this.MinimizeBox = false;
            this.Text = ICSharpCode.Core.ResourceService.GetString("TORTAVIA.NetView.Zxvnms.SixteenVideo.CustomerSorting");
            this.FillList();
        }

        private void FillList()
        {
            List<Device> devices = new List<Device>();
            foreach (Device d in ModuleManagerHelper.GetItems<Device>())
            {
                // Devices with no route are treated as local and included.
                if (d.IncludedRoute == null || d.IncludedRoute == ModuleManager.Instance.LocalRoute)
                {
                    devices.Add(d);
                }
            }
            // Devices with a numeric saved sequence come first, in numeric order, and devices
            // without one follow, sorted by name. For example, sequences "2", "10" and none sort
            // as 2, then 10, then the unnumbered devices by name; comparing as ints keeps "10"
            // from coming before "2".
            devices.Sort(delegate(Device x, Device y)
            {
                string xs = DeviceSequence.Instance.GetSeqByID(x.ID);
                string ys = DeviceSequence.Instance.GetSeqByID(y.ID);
                int xi, yi;
                bool xh = int.TryParse(xs, out xi);
                bool yh = int.TryParse(ys, out yi);
                if (xh && yh)
                {
                    return xi.CompareTo(yi);
                }
                if (xh != yh)
                {
                    return xh ? -1 : 1;
                }
                return string.Compare(x.Name, y.Name);
            });
            foreach (Device d in devices)
            {
                this.lbDevices.Items.Add(new DeviceItem(d));
            }
        }

        private void Move(int step)
        {
            int i = this.lbDevices.SelectedIndex;
            int j = i + step;
            // The press is ignored when nothing is selected or the move would leave the list; for
            // example, Up at index 0 gives j = -1.
            if (i < 0 || j < 0 || j >= this.lbDevices.Items.Count)
            {
                return;
            }
            object item = this.lbDevices.Items[i];
            // For Down from index 2, removing the item shifts the next one to 2, and inserting at
            // 3 puts this item after it, which is a single swap; the selection follows to j so
            // repeated presses keep moving the same entry.
            this.lbDevices.Items.RemoveAt(i);
            this.lbDevices.Items.Insert(j, item);
            this.lbDevices.SelectedIndex = j;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            List<string> ids = new List<string>();
            foreach (DeviceItem item in this.lbDevices.Items)
            {
                ids.Add(item.Device.ID);
            }
            try
            {
                // If saving throws, the error is shown and the dialog stays open with the list
                // unchanged, so the user can retry or cancel.
                DeviceSequence.Instance.Save(ids);
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
            catch (Exception ex)
            {
                ICSharpCode.Core.MessageService.ShowError(ex.Message);
            }
        }

        private class DeviceItem
        {
            public readonly Device Device;

            public DeviceItem(Device d)
            {
                this.Device = d;
            }

            public override string ToString()
            {
                // The list shows both name and ID, so devices with the same name can be told
                // apart.
                return this.Device.Name + " (" + this.Device.ID + ")";
            }
        }
    }
}
