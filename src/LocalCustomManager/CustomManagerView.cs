/*
 * Lists local users from the LocalUser table of the common local database, and adds, edits,
 * deletes and resets passwords for them through the dialogs in CustomManagerForms. Every database
 * step opens the common DB file with ConnectCommonDBFile and closes it in a finally block. Each
 * change ends with RefreshList, which rebuilds the list from the table so the screen shows only
 * stored data. Each list item's Tag holds a LocalCustom, and the add-in toolbar and context menu
 * act on the list as their owner.
 */
using System;
using System.Data;
using System.Windows.Forms;

using ICSharpCode.Core;

using TORTAVIA.NetView.AddIn;
using TORTAVIA.NetView.LocalDBService;
using TORTAVIA.NetView.Module;

namespace LocalCustomManager
{
    /// <summary>
    /// 本地用户管理：公共本地数据库中的本地用户（本地登录时用它们验证）。
    /// 工具栏和右键菜单来自插件树，命令的 Owner 是用户列表。
    /// </summary>
    public class CustomManagerView : UserControl
    {
        public const string ToolBarPath = "/Zxvnms/Workbench/LocalCustomManager/ToolBar";
        public const string ContextMenuPath = "/Zxvnms/Workbench/LocalCustomManager/ContextMenu";

        /// <summary>
        /// Backing field for Instance; it is replaced once the previous view has been disposed.
        /// </summary>
        static CustomManagerView m_Instance;

        /// <summary>
        /// 唯一的本地用户管理视图，关闭后再取时新建。
        /// </summary>
        public static CustomManagerView Instance
        {
            get
            {
                if (m_Instance == null || m_Instance.IsDisposed)
                {
                    m_Instance = new CustomManagerView();
                }
                return m_Instance;
            }
        }

        ListView m_List;
        ToolStrip m_ToolBar;

        public CustomManagerView()
        {
            m_List = new ListView();
            m_List.Dock = DockStyle.Fill;
            m_List.View = View.Details;
            m_List.FullRowSelect = true;
            m_List.HideSelection = false;
            m_List.MultiSelect = false;
            m_List.Columns.Add("用户名", 160);
            m_List.Columns.Add("用户类型", 120);
            m_List.Columns.Add("服务器地址", 140);
            m_List.Columns.Add("端口", 80);
            // Double-click edits only when a row is selected, matching the guard in EditCustom.
            m_List.DoubleClick += delegate { if (m_List.SelectedItems.Count > 0) EditCustom(); };
            // Updates toolbar item states on every selection change, so conditions such as CanDel
            // are evaluated against the new row.
            m_List.SelectedIndexChanged += delegate { ToolbarService.UpdateToolbar(m_ToolBar); };
            this.Controls.Add(m_List);
        }

        /// <summary>
        /// 显示后（列表已在窗口中）才建工具栏和右键菜单，删除条件要用到列表的上级控件。
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Built only once; later loads just refresh the list.
            if (m_ToolBar == null)
            {
                m_ToolBar = ToolbarService.CreateToolStrip(m_List, ToolBarPath);
                this.Controls.Add(m_ToolBar);
                m_List.ContextMenuStrip = MenuService.CreateContextMenu(m_List, ContextMenuPath);
            }
            RefreshList();
        }

        static LocalDBService DB
        {
            get { return LocalDBApplocation.Instance; }
        }

        /// <summary>
        /// 重新读取本地用户。
        /// </summary>
        public void RefreshList()
        {
            // The connection is closed right after the query and before the list is filled, so the
            // rows are read from the DataTable with no connection open.
            LocalClientApplication.Instance.ConnectCommonDBFile();
            DataTable dt;
            try
            {
                dt = DB.ExeCommandReader("SELECT ID, UserName, UserType, ServerIP, ServerPort FROM LocalUser ORDER BY UserName");
            }
            finally
            {
                LocalClientApplication.Instance.CloseDBConnect();
            }
            m_List.BeginUpdate();
            m_List.Items.Clear();
            foreach (DataRow row in dt.Rows)
            {
                LocalCustom c = new LocalCustom();
                c.ID = row["ID"].ToString();
                c.Name = row["UserName"].ToString();
                // UserType is stored as its integer value, the same cast used on insert and
                // update.
                c.UserType = (UserType)Convert.ToInt32(row["UserType"]);
                c.ServerIP = row["ServerIP"].ToString();
                c.ServerPort = Convert.ToInt32(row["ServerPort"]);
                // A port of 0 is shown as an empty cell.
                ListViewItem item = new ListViewItem(new string[] { c.Name, LocalCustom.GetTypeName(c.UserType), c.ServerIP, c.ServerPort == 0 ? "" : c.ServerPort.ToString() });
                item.Tag = c;
                m_List.Items.Add(item);
            }
            m_List.EndUpdate();
            ToolbarService.UpdateToolbar(m_ToolBar);
        }

        LocalCustom Selected
        {
            // MultiSelect is off, so the first selected item is the only one. Returns null when
            // nothing is selected or the Tag isn't a LocalCustom.
            get { return m_List.SelectedItems.Count == 0 ? null : m_List.SelectedItems[0].Tag as LocalCustom; }
        }

        /// <summary>
        /// 选中了用户，而且不是当前登录的用户时可以删除。
        /// </summary>
        public bool CanDel()
        {
            LocalCustom c = Selected;
            if (c == null)
            {
                return false;
            }
            Principal user = ModuleManager.Instance.Context.User;
            // Refuses only the account currently logged in locally, matched by ID. Under central
            // login, any selected user can be deleted.
            return !(ModuleManager.Instance.IsLocalLogin && user != null && user.ID == c.ID);
        }

        bool NameExists(string name, string exceptID)
        {
            // Looks for another row with the same name, ignoring the row with exceptID. Callers
            // must already have the common DB file connected.
            DataTable dt = DB.ExeCommandReader("SELECT ID FROM LocalUser WHERE UserName = @p0 AND ID <> @p1", name, exceptID);
            return dt.Rows.Count > 0;
        }

        /// <summary>
        /// 新建本地用户。与当前登录用户同名时沿用其ID，这样该用户本地登录时能用到中心登录时下载到本地的设备。
        /// </summary>
        public void AddCustom()
        {
            LocalCustom c = new LocalCustom();
            c.UserType = UserType.CommonCustomer;
            c.ServerIP = ModuleManager.Instance.Context.IP ?? "";
            c.ServerPort = ModuleManager.Instance.Context.Port;
            using (LocalCustomForm form = new LocalCustomForm(c, true))
            {
                // After a name clash the loop re-shows the same form, so the user's entries stay
                // in the boxes. Cancel ends the loop.
                while (form.ShowDialog(this.FindForm()) == DialogResult.OK)
                {
                    Principal user = ModuleManager.Instance.Context.User;
                    // Reuses the current user's ID when logged in centrally under the same name.
                    // Otherwise it builds an ID from "L" followed by a 17-digit timestamp down to
                    // the millisecond.
                    c.ID = user != null && user.Name == c.Name && !ModuleManager.Instance.IsLocalLogin
                        ? user.ID : "L" + DateTime.Now.ToString("yyyyMMddHHmmssfff");
                    LocalClientApplication.Instance.ConnectCommonDBFile();
                    try
                    {
                        if (NameExists(c.Name, c.ID))
                        {
                            MessageService.ShowWarning("已经有同名的本地用户：" + c.Name);
                            // continue still runs the finally block, so the connection is closed
                            // before the dialog reappears.
                            continue;
                        }
                        // Deleting by ID first means the insert replaces any existing row that has
                        // the reused ID.
                        DB.ExeCommandNoQuery("DELETE FROM LocalUser WHERE ID = @p0", c.ID);
                        DB.ExeCommandNoQuery("INSERT INTO LocalUser (ID, UserName, Password, UserType, ServerIP, ServerPort) VALUES (@p0, @p1, @p2, @p3, @p4, @p5)",
                            c.ID, c.Name, ModuleManager.Encrypt(form.Password), (int)c.UserType, c.ServerIP, c.ServerPort);
                    }
                    finally
                    {
                        LocalClientApplication.Instance.CloseDBConnect();
                    }
                    break;
                }
            }
            RefreshList();
        }

        /// <summary>
        /// 修改选中用户的名称、类型和服务器。
        /// </summary>
        public void EditCustom()
        {
            LocalCustom c = Selected;
            if (c == null)
            {
                return;
            }
            using (LocalCustomForm form = new LocalCustomForm(c, false))
            {
                while (form.ShowDialog(this.FindForm()) == DialogResult.OK)
                {
                    LocalClientApplication.Instance.ConnectCommonDBFile();
                    try
                    {
                        // Check has already written the new name into c. If the name clashes and
                        // the user then cancels, the edited object still holds it, but RefreshList
                        // rebuilds every item from the table and drops it.
                        if (NameExists(c.Name, c.ID))
                        {
                            MessageService.ShowWarning("已经有同名的本地用户：" + c.Name);
                            continue;
                        }
                        DB.ExeCommandNoQuery("UPDATE LocalUser SET UserName = @p0, UserType = @p1, ServerIP = @p2, ServerPort = @p3 WHERE ID = @p4",
                            c.Name, (int)c.UserType, c.ServerIP, c.ServerPort, c.ID);
                    }
                    finally
                    {
                        LocalClientApplication.Instance.CloseDBConnect();
                    }
                    break;
                }
            }
            // Runs after a cancel too, for the reason above.
            RefreshList();
        }

        /// <summary>
        /// 给选中的用户设新密码。
        /// </summary>
        public void ResetPassworld()
        {
            LocalCustom c = Selected;
            if (c == null)
            {
                return;
            }
            using (ResetPasswordForm form = new ResetPasswordForm(c.Name))
            {
                if (form.ShowDialog(this.FindForm()) == DialogResult.OK)
                {
                    LocalClientApplication.Instance.ConnectCommonDBFile();
                    try
                    {
                        // Only the Password column changes, so the list is not refreshed.
                        DB.ExeCommandNoQuery("UPDATE LocalUser SET Password = @p0 WHERE ID = @p1", ModuleManager.Encrypt(form.Password), c.ID);
                    }
                    finally
                    {
                        LocalClientApplication.Instance.CloseDBConnect();
                    }
                    MessageService.ShowMessage("密码已重置。");
                }
            }
        }

        public void DeleteCustom()
        {
            LocalCustom c = Selected;
            // CanDel is checked again here, so deleting the locally logged-in user is refused even
            // when this method is reached directly.
            if (c == null || !CanDel())
            {
                return;
            }
            if (MessageService.AskQuestion("删除本地用户 " + c.Name + "？"))
            {
                LocalClientApplication.Instance.ConnectCommonDBFile();
                try
                {
                    DB.ExeCommandNoQuery("DELETE FROM LocalUser WHERE ID = @p0", c.ID);
                }
                finally
                {
                    LocalClientApplication.Instance.CloseDBConnect();
                }
                RefreshList();
            }
        }

        /// <summary>
        /// 设定密码强度要求（全局设置 PasswordType，由 PassWordService 检查）。
        /// </summary>
        public void SetPassWordLevel()
        {
            using (PassWordLevelForm form = new PassWordLevelForm(PassWordService.PasswordType))
            {
                if (form.ShowDialog(this.FindForm()) == DialogResult.OK)
                {
                    // Stored as the enum's integer under "PasswordType". The form opened showing
                    // the current PassWordService.PasswordType.
                    PropertyService.Set<int>("PasswordType", (int)form.Level);
                }
            }
        }
    }

    /// <summary>
    /// 一个本地用户（LocalUser 表的一行）。
    /// </summary>
    public class LocalCustom
    {
        public string ID = "";
        public string Name = "";
        public UserType UserType = UserType.CommonCustomer;
        public string ServerIP = "";
        public int ServerPort;

        public static string GetTypeName(UserType t)
        {
            switch (t)
            {
                case UserType.Administrator: return "管理员";
                case UserType.Operator: return "操作员";
                case UserType.EnterpriseAdmin: return "集团管理员";
                case UserType.Watch: return "值班员";
                // Any other value, CommonCustomer included, falls through to this name.
                default: return "普通用户";
            }
        }
    }
}
