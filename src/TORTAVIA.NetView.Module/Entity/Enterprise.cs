/*
 * Models an enterprise under an office and keeps it in step with the server. Its own fields go out
 * through SendSave, which both InternalSave and InternalMoveToOffice use. Quota questions are
 * passed to the optional EnterpriseAdmin, and when there is none they get unrestricted defaults.
 * Deletion removes the admin first, then sends the enterprise delete request, then runs the base
 * deletion. A change of parent office is also reported through ModuleManager.
 */
using System;
using System.ComponentModel;
using System.Data;
using TORTAVIA.NetView.Proxy;

namespace TORTAVIA.NetView.Module.Entity
{
    /// <summary>
    /// 企业（大客户），挂在局站下，最多有一个企业管理员。
    /// 摄像头配额取自其管理员（59003）。
    /// </summary>
    [DefaultUIInfo("TORTAVIA.NetView.Utility", "TORTAVIA.NetView.Utility.Base.DefaultUIInfo.EnterpriseUIInfo")]
    public class Enterprise : SubItem, IParentOfficeChangeable
    {
        private int m_MaxCustomNum;
        private int m_MaxLoginNum;
        private string m_Prefix = string.Empty;
        private string m_Principal = string.Empty;
        private string m_Phone = string.Empty;
        private string m_Remark = string.Empty;
        /// <summary>
        /// Null means the enterprise has no admin; the quota members and InternalDelete all check
        /// for this.
        /// </summary>
        private EnterpriseAdmin m_EnterpriseAdmin;

        /// <summary>
        /// 企业包含的最大用户数
        /// </summary>
        [RollBack(true)]
        public int MaxCustomNum
        {
            get { return m_MaxCustomNum; }
            set { m_MaxCustomNum = value; }
        }

        /// <summary>
        /// 最大在线用户数
        /// </summary>
        [RollBack(true)]
        public int MaxLoginNum
        {
            get { return m_MaxLoginNum; }
            set { m_MaxLoginNum = value; }
        }

        /// <summary>
        /// 企业平台标识
        /// </summary>
        [RollBack(true)]
        public string Prefix
        {
            get { return m_Prefix; }
            set { m_Prefix = value; }
        }

        /// <summary>
        /// 企业负责人
        /// </summary>
        [RollBack(true)]
        public string Principal
        {
            get { return m_Principal; }
            set { m_Principal = value; }
        }

        /// <summary>
        /// 联系电话
        /// </summary>
        [RollBack(true)]
        public string Phone
        {
            get { return m_Phone; }
            set { m_Phone = value; }
        }

        /// <summary>
        /// 备注
        /// </summary>
        [RollBack(true)]
        public string Remark
        {
            get { return m_Remark; }
            set { m_Remark = value; }
        }

        /// <summary>
        /// 企业管理员
        /// </summary>
        [Browsable(false)]
        public EnterpriseAdmin EnterpriseAdmin
        {
            get { return m_EnterpriseAdmin; }
            set { m_EnterpriseAdmin = value; }
        }

        #region 配额（取自企业管理员）
        /// <summary>
        /// 从服务器读取企业管理员的配额；没有管理员时不受限制
        /// </summary>
        public void GetDistribution()
        {
            // Without an admin nothing is read from the server, so the quota members keep their
            // no-admin values.
            if (m_EnterpriseAdmin != null)
            {
                m_EnterpriseAdmin.GetDistribution();
            }
        }

        public bool RestrictedCameraCount
        {
            get { return m_EnterpriseAdmin != null && m_EnterpriseAdmin.RestrictedCameraCount; }
        }

        public int CameraCapacity
        {
            // -1 stands for no capacity when there is no admin, and RestrictedCameraCount is then
            // false as well.
            get { return m_EnterpriseAdmin == null ? -1 : m_EnterpriseAdmin.CameraCapacity; }
        }

        public int CurrentCameraCount
        {
            // Reads 0 when there is no admin.
            get { return m_EnterpriseAdmin == null ? 0 : m_EnterpriseAdmin.CurrentCameraCount; }
        }
        #endregion

        #region Save && Delete
        /// <summary>
        /// 保存企业，新建时返回服务器分配的enterprise_id
        /// </summary>
        protected internal override string InternalSave()
        {
            // Uses the ParentOfficeID value when no office object is attached. For a new
            // enterprise the reply must contain the save-result table, or the save fails with a
            // TORTAVIAException. InitCreateInfomation runs before the server's enterprise_id is
            // returned. For an existing enterprise the reply is ignored and the current ID is
            // returned.
            DataSet ds = SendSave(ParentOffice == null ? ParentOfficeID : ParentOffice.ID);
            if (IsNew)
            {
                if (ds == null || ds.Tables["IE_D_ENTERPRISE_SAVE_RES"] == null)
                {
                    throw new TORTAVIAException("保存企业没有返回企业ID");
                }
                InitCreateInfomation();
                return ds.Tables["IE_D_ENTERPRISE_SAVE_RES"].Rows[0]["enterprise_id"].ToString();
            }
            return this.ID;
        }

        /// <summary>
        /// 调整企业所属的局站：以新局站重新保存企业
        /// </summary>
        protected override void InternalMoveToOffice(Office o)
        {
            // The base move runs first. An enterprise that is already saved is then saved again
            // with o.ID passed explicitly, while a new one sends nothing until its first save.
            base.InternalMoveToOffice(o);
            if (!IsNew)
            {
                SendSave(o.ID);
            }
        }

        private DataSet SendSave(string officeID)
        {
            // Builds one save request from the current field values. The office is a parameter so
            // that a move can send the target office. The logged-in user's ID is sent with it, so
            // a user must be present in the module context.
            ProtocolBuilder pb = new ProtocolBuilder(50061);
            ProtocolNode node = pb.CreateNode("IE_D_ENTERPRISE_SAVE");
            node.AddAttribute("login_user_id", ModuleManager.Instance.Context.User.ID);
            node.AddAttribute("enterprise_id", this.ID);
            node.AddAttribute("enterprise_name", this.Name);
            node.AddAttribute("office_id", officeID);
            node.AddAttribute("max_user_number", this.MaxCustomNum);
            node.AddAttribute("max_user_login", this.MaxLoginNum);
            node.AddAttribute("prefix", this.Prefix);
            node.AddAttribute("principal", this.Principal);
            node.AddAttribute("Phone", this.Phone);
            node.AddAttribute("Remark", this.Remark);

            return DataService.Proxy.ProcessToDataSet(pb.GetXML());
        }

        /// <summary>
        /// 先删除企业管理员，再删除企业
        /// </summary>
        protected internal override void InternalDelete()
        {
            // If the admin's deletion throws, the enterprise request is never sent and the base
            // deletion does not run.
            if (m_EnterpriseAdmin != null)
            {
                m_EnterpriseAdmin.Delete();
            }
            ProtocolBuilder pb = new ProtocolBuilder(50063);
            ProtocolNode node = pb.CreateNode("IE_D_ENTERPRISE_DELETE");
            node.AddAttribute("login_user_id", ModuleManager.Instance.Context.User.ID);
            node.AddAttribute("enterprise_id", this.ID);
            DataService.Proxy.ProcessToDataSet(pb.GetXML());
            base.InternalDelete();
        }
        #endregion

        protected override void OnParentOfficeChanged()
        {
            base.OnParentOfficeChanged();
            // Raised after the base handling and wraps this enterprise, so module-wide listeners
            // see the change.
            ModuleManager.Instance.OnParentOfficeChanged(new EntityEventArgs<IParentOfficeChangeable>(this));
        }
    }
}
