/*
 * Declares one edit form per entity type; most inherit EntityEditForm unchanged.
 * CustomerEntityEditForm gates editing on the third-party editor permission, and
 * CommonCustomerEditForm inherits that. EnterpriseEditForm can move the base property grid onto a
 * tab and add a second grid for the enterprise admin. Its Init points that grid at
 * enterprise.EnterpriseAdmin, UnInit clears it, and SaveItem saves the admin only after the base
 * save succeeds.
 */
using System.Windows.Forms;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Module.Entity;

namespace TORTAVIA.NetView.Utility.DefaultEditor
{
    // 各实体类型的编辑窗口，由对应的 UIInfo 作为缺省编辑器使用，编辑方式见 EntityEditForm。

    public class AIDeviceEditForm : EntityEditForm { }

    public class AnnunciatorEditForm : EntityEditForm { }

    public class AnnunciatorHostEditForm : EntityEditForm { }

    public class AnnunciatorReceiverEditForm : EntityEditForm { }

    public class CameraDeviceEditForm : EntityEditForm { }

    public class CommonCustomerEditForm : CustomerEntityEditForm { }

    public class DataCollectorEditForm : EntityEditForm { }

    public class DecoderDeviceEditForm : EntityEditForm { }

    public class DIDeviceEditForm : EntityEditForm { }

    public class DODeviceEditForm : EntityEditForm { }

    public class EncoderDeviceEditForm : EntityEditForm { }

    public class OfficeEditForm : EntityEditForm { }

    public class OrganizeEditForm : EntityEditForm { }

    public class PictureStoreServerDeviceEditForm : EntityEditForm { }

    public class PlatformDeviceEditForm : EntityEditForm { }

    public class PlatformUserEditForm : EntityEditForm { }

    public class PopedomEditForm : EntityEditForm { }

    public class ScreenWallEditForm : EntityEditForm { }

    public class ProwlCarEditForm : EntityEditForm { }

    public class StoreGroupDeviceEditForm : EntityEditForm { }

    public class TranscodeServerDeviceEditForm : EntityEditForm { }

    public class VAUServerDeviceEditForm : EntityEditForm { }

    public class VirtualF5InputServerEditForm : EntityEditForm { }

    /// <summary>
    /// 第三方客户的编辑窗口：确定按钮按第三方编辑权限启用（同 CustomerFormBase）。
    /// </summary>
    public class CustomerEntityEditForm : EntityEditForm
    {
        /// <summary>
        /// The answer comes only from FunctionAuthoryService for
        /// PermissionID.SYSTEM_Editor_ThirdParty.
        /// </summary>
        public override bool GetAuthory()
        {
            return FunctionAuthoryService.Instance.GetAuthory(PermissionID.SYSTEM_Editor_ThirdParty);
        }
    }

    /// <summary>
    /// 企业编辑窗口；ShowEnterpriseAdminTab 之后另有一页编辑企业管理员，确定时一并保存。
    /// </summary>
    public class EnterpriseEditForm : EntityEditForm
    {
        private TabControl m_Tabs;
        private PropertyGrid m_AdminGrid;

        /// <summary>
        /// Call ShowEnterpriseAdminTab first. Otherwise m_AdminGrid is null, and the admin is
        /// neither shown nor saved.
        /// </summary>
        public void Init(Enterprise enterprise)
        {
            base.Init(enterprise);
            if (this.m_AdminGrid != null)
            {
                this.m_AdminGrid.SelectedObject = enterprise.EnterpriseAdmin;
            }
        }

        public override void Init(BaseItem bi)
        {
            if (bi is Enterprise)
            {
                // Routes through the typed overload, so an Enterprise passed as a BaseItem still
                // fills the admin grid.
                this.Init((Enterprise)bi);
            }
            else
            {
                base.Init(bi);
            }
        }

        public override void UnInit()
        {
            // The admin grid is released before the base clean-up, so a later Init starts from an
            // empty grid.
            if (this.m_AdminGrid != null)
            {
                this.m_AdminGrid.SelectedObject = null;
            }
            base.UnInit();
        }

        /// <summary>
        /// 加上企业管理员页。
        /// </summary>
        public void ShowEnterpriseAdminTab()
        {
            // A second call returns at once, so the tabs and admin grid are built only once.
            if (this.m_Tabs != null)
            {
                return;
            }
            this.m_Tabs = new TabControl();
            this.m_Tabs.Dock = DockStyle.Fill;
            TabPage enterprisePage = new TabPage(ICSharpCode.Core.ResourceService.GetString("TORTAVIA.NetView.Zxvnms.Enterprise.Name"));
            TabPage adminPage = new TabPage(ICSharpCode.Core.ResourceService.GetString("TORTAVIA.NetView.Zxvnms.Roles.EnterpriseAdmin"));
            // The existing propertyGrid is moved onto the first page rather than replaced, so the
            // base editing logic keeps working on the same control.
            this.Controls.Remove(this.propertyGrid);
            enterprisePage.Controls.Add(this.propertyGrid);
            this.m_AdminGrid = new PropertyGrid();
            this.m_AdminGrid.Dock = DockStyle.Fill;
            this.m_AdminGrid.ToolbarVisible = false;
            adminPage.Controls.Add(this.m_AdminGrid);
            this.m_Tabs.TabPages.Add(enterprisePage);
            this.m_Tabs.TabPages.Add(adminPage);
            this.Controls.Add(this.m_Tabs);
            // Brought to the front so that its Fill docking takes the space left by the form's
            // other docked controls.
            this.m_Tabs.BringToFront();
        }

        protected override bool SaveItem()
        {
            if (!base.SaveItem())
            {
                return false;
            }
            EnterpriseAdmin admin = this.m_AdminGrid == null ? null : this.m_AdminGrid.SelectedObject as EnterpriseAdmin;
            // Example: with no admin grid or no admin object this returns true. Otherwise it is
            // true only when Save returns 0. A failed base save has already returned false before
            // the admin is touched.
            return admin == null || admin.Save() == 0;
        }
    }
}
