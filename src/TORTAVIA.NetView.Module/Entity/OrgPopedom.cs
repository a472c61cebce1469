/*
 * Represents a popedom owned by an Organization and stores it through server protocols.
 * InternalSave and InternalDelete send the save and delete requests. Delete also removes the
 * object from its parent's Popedoms when the base delete reports exactly one result.
 */
using System.Data;
using System.Collections.Generic;
using TORTAVIA.NetView.Module.Collection;
using System.Windows.Forms;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Proxy;
namespace TORTAVIA.NetView.Module.Entity
{
    /// <summary>
    /// 辖区权限类
    /// </summary>
    [DefaultUIInfo("TORTAVIA.NetView.Utility", "TORTAVIA.NetView.Utility.Base.DefaultUIInfo.PopedomUIInfo")]
    public class OrgPopedom : BaseItem
    {
        /// <summary>
        /// Owning organization; the setter passes a null value to RuleBroken as a broken rule.
        /// </summary>
        Organization m_ParentOrganization;
        public Organization ParentOrganization
        {
            get { return m_ParentOrganization; }
            set
            {
                RuleBroken("ParentOrganization", value == null, "辖区的所属机构不能为空");
                m_ParentOrganization = value;
            }
        }

        /// <summary>
        /// Requires ParentOrganization to be set, because its ID is sent. An empty ID means a new
        /// record, so the server-assigned popedom_id is read from the first row of
        /// IE_POPEDOM_SAVE_RES and returned; otherwise the existing ID is returned unchanged.
        /// </summary>
        protected internal override string InternalSave()
        {
            //保存
            ProtocolBuilder protocol = new ProtocolBuilder("53021");
            ProtocolNode node = protocol.CreateNode("IE_POPEDOM_SAVE");
            node.AddAttribute("popedom_id", ID);
            node.AddAttribute("organization_id", m_ParentOrganization.ID);
            node.AddAttribute("popedom_name", Name);
            node.AddAttribute("description", Description);
            DataSet ds = DataService.Proxy.ProcessToDataSet(protocol.GetXML());

            if (ID == string.Empty)
            {
                string popedomID;
                popedomID = ds.Tables["IE_POPEDOM_SAVE_RES"].Rows[0]["popedom_id"].ToString();
             
                return popedomID;
            }
            else
            {
                return ID;
            }
        }

        /// <summary>
        /// 删除机构权限
        /// </summary>
        protected internal override void InternalDelete()
        {
            ProtocolBuilder protocol = new ProtocolBuilder("53025");
            ProtocolNode node = protocol.CreateNode("IE_POPEDOM_DELETE");
            node.AddAttribute("popedom_id", ID);
            DataService.Proxy.ProcessToDataSet(protocol.GetXML());
        }

        /// <summary>
        /// 删除辖区权限
        /// </summary>
        /// <returns></returns>
        public override int Delete()
        {
            int notifyCount = base.Delete();

            // The parent's collection changes only when base.Delete returns 1; any other count is
            // passed through and the object stays in Popedoms.
            if (notifyCount == 1 && ParentOrganization != null)
            {
                m_ParentOrganization.Popedoms.Remove(this);
                return 1;
            }
            else
            {
                return notifyCount;
            }
        }
    }
}
