/*
 * Lets the current user edit six permission flags for each child office: viewing, changing and
 * creating users and devices. The constructor builds a grid with a read-only name column and six
 * check-box columns. It then loads the flags through a FunctionConfigPropertyBag owned by the
 * user, and each row's Tag keeps the office key. On OK the check boxes are read back into new
 * function records under the same keys and the bag saves them. The form closes only if that whole
 * step does not throw.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ICSharpCode.Core;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Utility.Base;

namespace TORTAVIA.NetView.AddIn
{
    /// <summary>
    /// 下级平台功能配置：当前用户所在网点的每个下级网点可用的用户、设备功能（查看、修改、新建），
    /// 由 FunctionConfigPropertyBag 从服务器读出，确定后保存。
    /// </summary>
    public class OfficeFunctionConfigForm : Form
    {
        /// <summary>
        /// Column order matters: grid column i+1 shows s_Columns[i]. LoadFunctions and btnOK_Click
        /// both rely on cells 1 to 6 being view, modify and new user, then view, modify and new
        /// device.
        /// </summary>
        private static readonly string[] s_Columns = { "查看用户", "修改用户", "新建用户", "查看设备", "修改设备", "新建设备" };
        private DataGridView grid;
        private Button btnOK;
        private Button btnCancel;
        private FunctionConfigPropertyBag m_Bag;

        public OfficeFunctionConfigForm()
        {
            this.grid = new DataGridView();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.grid.Location = new Point(8, 8);
            this.grid.Size = new Size(584, 300);
            this.grid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.grid.AllowUserToAddRows = false;
            this.grid.AllowUserToDeleteRows = false;
            this.grid.RowHeadersVisible = false;
            this.grid.Columns.Add(new DataGridViewTextBoxColumn() { HeaderText = ResourceService.GetString("TORTAVIA.NetView.Zxvnms.Office.Name"), ReadOnly = true, Width = 140 });
            foreach (string c in s_Columns)
            {
                this.grid.Columns.Add(new DataGridViewCheckBoxColumn() { HeaderText = c, Width = 72 });
            }
            this.btnOK.Text = "确定";
            this.btnOK.Location = new Point(436, 316);
            this.btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnOK.Click += new EventHandler(btnOK_Click);
            this.btnCancel.Text = "取消";
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(517, 316);
            this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.Controls.AddRange(new Control[] { this.grid, this.btnOK, this.btnCancel });
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(600, 348);
            this.StartPosition = FormStartPosition.CenterParent;
            this.ShowInTaskbar = false;
            this.Text = "下级平台功能配置";
            // Loading runs last, so the grid columns and the OK button already exist when rows are
            // added or OK is disabled.
            this.LoadFunctions();
        }

        private void LoadFunctions()
        {
            // If the logged-in user's ID does not resolve to a PlatformUser, OK is disabled and
            // m_Bag stays null, so the form can only be cancelled.
            PlatformUser user = ModuleManagerHelper.SingleOf(ModuleManager.Instance.Context.User.ID) as PlatformUser;
            if (user == null)
            {
                this.btnOK.Enabled = false;
                return;
            }
            this.m_Bag = new FunctionConfigPropertyBag();
            this.m_Bag.Owner = user;
            // The owner is set before Initialize, and RefreshChildOfficeFunction fills
            // ChildOfficeFunction before the loop below enumerates it.
            this.m_Bag.Initialize();
            this.m_Bag.RefreshChildOfficeFunction();
            foreach (KeyValuePair<string, PlatformUserFunction> kvp in this.m_Bag.ChildOfficeFunction)
            {
                SubItem office = ModuleManagerHelper.SingleOf(kvp.Key);
                PlatformUserFunction f = kvp.Value;
                // A key that resolves to no item is shown as the raw key in place of a name. The
                // six values are passed in the same order as the check-box columns.
                int row = this.grid.Rows.Add(office == null ? kvp.Key : office.Name,
                    f.ViewUser, f.ModifyUser, f.NewUser, f.ViewDevice, f.ModifyDevice, f.NewDevice);
                // btnOK_Click writes back under this key, not the display name.
                this.grid.Rows[row].Tag = kvp.Key;
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Commits a check box that is still being edited, so its new value is in the cell
            // before the rows are read.
            this.grid.EndEdit();
            try
            {
                foreach (DataGridViewRow row in this.grid.Rows)
                {
                    PlatformUserFunction f = new PlatformUserFunction(false);
                    // true.Equals counts null or any value other than true as unchecked, so a cell
                    // that was never set reads as false.
                    f.ViewUser = true.Equals(row.Cells[1].Value);
                    f.ModifyUser = true.Equals(row.Cells[2].Value);
                    f.NewUser = true.Equals(row.Cells[3].Value);
                    f.ViewDevice = true.Equals(row.Cells[4].Value);
                    f.ModifyDevice = true.Equals(row.Cells[5].Value);
                    f.NewDevice = true.Equals(row.Cells[6].Value);
                    // Each row builds a fresh record and replaces the bag's entry for that office
                    // key.
                    this.m_Bag.ChildOfficeFunction[(string)row.Tag] = f;
                }
                // Saving runs once, after all rows are copied. If saving or any copy throws, the
                // error is logged and shown, and the form stays open with the user's edits.
                this.m_Bag.SetChildOfficeFunction();
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
            catch (Exception ex)
            {
                LoggingService.Error(ex);
                MessageService.ShowError(ex.Message);
            }
        }
    }
}
