/*
 * Dialog listing every type in Office.SubItemTypes as a checkable entry, labelled with its UIInfo
 * type name. The Filter setter checks entries whose types are in the given set, and the getter
 * builds a new TypeSet from the checked entries. Callers therefore set Filter, show the dialog,
 * and read Filter back after OK. Select All checks everything, and OK and Cancel only set
 * DialogResult.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Module.Collection;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Utility.Base.DefaultUIInfo;

namespace TORTAVIA.NetView.AddIn
{
    /// <summary>
    /// 类型过滤对话框：勾选资源管理器列表中要显示的对象类型。Filter 读出的是新的类型集合。
    /// </summary>
    public class DeviceFilter : Form
    {
        private CheckedListBox clbTypes;
        private Button btnAll;
        private Button btnOK;
        private Button btnCancel;

        public DeviceFilter()
        {
            this.clbTypes = new CheckedListBox();
            this.btnAll = new Button();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            // A single click toggles the check box instead of first selecting the row.
            this.clbTypes.CheckOnClick = true;
            this.clbTypes.Location = new Point(8, 8);
            this.clbTypes.Size = new Size(264, 300);
            // Anchored on all sides so resizing the tool window grows the list, while the buttons
            // stay at the bottom.
            this.clbTypes.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.btnAll.Text = "全选";
            this.btnAll.Location = new Point(8, 316);
            this.btnAll.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.btnAll.Click += new EventHandler(btnAll_Click);
            this.btnOK.Text = "确定";
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnOK.Location = new Point(116, 316);
            this.btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnCancel.Text = "取消";
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(197, 316);
            this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.Controls.AddRange(new Control[] { this.clbTypes, this.btnAll, this.btnOK, this.btnCancel });
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(280, 348);
            this.FormBorderStyle = FormBorderStyle.SizableToolWindow;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ShowInTaskbar = false;
            this.Text = ICSharpCode.Core.ResourceService.GetString("ResourceEditor.ResourceEdit.TypeColumn");
            // Entries are built once here; the set of types shown does not change afterwards.
            foreach (Type t in Office.SubItemTypes)
            {
                this.clbTypes.Items.Add(new TypeItem(t));
            }
        }

        /// <summary>
        /// 勾选的类型。赋值时按给出的集合勾选，读出时返回新建的集合。
        /// </summary>
        public TypeSet Filter
        {
            get
            {
                TypeSet ts = new TypeSet();
                // CheckedItems holds the TypeItem wrappers, so the Type is read back from each
                // wrapper.
                foreach (TypeItem item in this.clbTypes.CheckedItems)
                {
                    ts.Add(item.Type);
                }
                return ts;
            }
            set
            {
                for (int i = 0; i < this.clbTypes.Items.Count; i++)
                {
                    // A null value unchecks everything. Types in value that have no entry are
                    // ignored.
                    this.clbTypes.SetItemChecked(i, value != null && value.Contains(((TypeItem)this.clbTypes.Items[i]).Type));
                }
            }
        }

        private void btnAll_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < this.clbTypes.Items.Count; i++)
            {
                this.clbTypes.SetItemChecked(i, true);
            }
        }

        /// <summary>
        /// Wraps a Type so the CheckedListBox shows the UIInfo name through ToString.
        /// </summary>
        private class TypeItem
        {
            public readonly Type Type;

            public TypeItem(Type t)
            {
                this.Type = t;
            }

            public override string ToString()
            {
                return UIInfo.GetUIInfo(this.Type).TypeName;
            }
        }
    }
}
