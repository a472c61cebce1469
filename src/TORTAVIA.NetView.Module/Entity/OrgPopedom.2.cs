/*
 * Popedom entity that belongs to an organization. InternalSave sends protocol 53021 with the ID,
 * organization, name and description, and returns the ID the server assigns when the entity is
 * new. InternalDelete sends protocol 53025. Delete also removes the popedom from its
 * organization's list when the base delete reports 1.
 */
using System.Collections.Generic;
using System.Data;
using TORTAVIA.NetView.Proxy;
namespace TORTAVIA.NetView.Module.Entity
{
    /// <summary>
    /// 辖区类
    /// </summary>
    [DefaultUIInfo("TORTAVIA.NetView.Utility", "TORTAVIA.NetView.Utility.Base.DefaultUIInfo.PopedomUIInfo")]
    public class OrgPopedom : BaseItem
    {
        /// <summary>
        /// 辖区的所属组织
        /// </summary>
        private Organization m_ParentOrganization;

        /// <summary>
        /// 辖区的所属组织
        /// </summary>
        public Organization ParentOrganization
        {
            get { return m_ParentOrganization; }
            set
            {
                // A null organization is recorded as a broken rule named ParentOrganization before
                // the field is assigned.
                RuleBroken("ParentOrganization", value == null, "辖区的所属机构不能为空");
                m_ParentOrganization = value;
            }
        }

        /// <summary>
        /// 辖区对象的扩展实际保存方法
        /// </summary>
        protected internal override string InternalSave()
        {
            //辖区保存
            ProtocolBuilder builder = new ProtocolBuilder("53021");
            ProtocolNode node = builder.CreateNode("IE_POPEDOM_SAVE");
            node.AddAttribute("popedom_id", this.ID);
            // A parent organization is required here; a null one throws a NullReferenceException
            // before anything is sent.
            node.AddAttribute("organization_id", m_ParentOrganization.ID);
            node.AddAttribute("popedom_name", this.Name);
            node.AddAttribute("description", this.Description);
            DataSet ds = DataService.Proxy.ProcessToDataSet(builder.GetXML());
            // An empty ID marks a new popedom, and its ID is read from the reply. An existing
            // popedom keeps its ID and the reply is not checked.
            if (ID == "")
            {
                string pid = ds.Tables["IE_POPEDOM_SAVE_RES"].Rows[0]["popedom_id"].ToString();
                return pid;
            }
            return ID;
        }
        /// <summary>
        /// 辖区删除
        /// </summary>
        protected internal override void InternalDelete()
        {
            ProtocolBuilder builder = new ProtocolBuilder("53025");
            ProtocolNode node = builder.CreateNode("IE_POPEDOM_DELETE");
            node.AddAttribute("popedom_id", this.ID);
            // The reply is ignored, so this method cannot report a failed delete.
            DataService.Proxy.ProcessToDataSet(builder.GetXML());
        }
        /// <summary>
        /// 辖区删除
        /// </summary>        
        /// <returns></returns>
        public override int Delete()
        {
            // Only a state of 1 removes the popedom from its organization's list. Any other value
            // is returned unchanged.
            int deleteState = base.Delete();
            if (deleteState == 1)
            {
                if (this.ParentOrganization != null)
                {
                    this.m_ParentOrganization.Popedoms.Remove(this);
                    return 1;
                }
                return deleteState;
            }
            return deleteState;
        }
    } //辖区结束
}
