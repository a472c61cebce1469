/*
 * Models a public camera group as a tree node whose children are subgroups or device links, and
 * maps its save and delete onto protocol requests sent through DataService.Proxy. Creating a child
 * sets its parent first, then saves it, then adds it to Items, so the saved record names the right
 * parent. Deleting a group sends the delete request, deletes every child, then unlinks and
 * disposes the group itself. Dispose disposes the children recursively.
 */
using System;
using System.Data;
using TORTAVIA.NetView.Proxy;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Module.Collection;

namespace TORTAVIA.NetView.Module.WatchView
{
    /// <summary>
    /// 公共摄像机组
    /// </summary>
    public class PubCameraGroup : PubCameraBaseItem
    {
        #region PubCameraGroup InnerProperties
        private IDNameCollection<PubCameraBaseItem> m_Items;
        /// <summary>
        /// 公共摄像机组的列表
        /// </summary>
        public IDNameCollection<PubCameraBaseItem> Items
        {
            get
            {
                // The list is created on first access, so Items never returns null.
                if (m_Items == null)
                {
                    m_Items = new IDNameCollection<PubCameraBaseItem>();
                }
                return m_Items;
            }
        }
        #endregion

        #region Overrids
        /// <summary>
        /// 释放资源
        /// </summary>
        public override void Dispose()
        {
            // Only children that implement IDisposable are disposed; each subgroup's Dispose
            // repeats this for its own children.
            foreach (object item in Items)
            {
                IDisposable iDis = item as IDisposable;
                if (iDis != null)
                {
                    iDis.Dispose();
                }
            }
            Items.Clear();
            base.Dispose();
        }

        /// <summary>
        /// 保存公共摄像机设备组
        /// </summary>
        protected internal override string InternalSave()
        {
            ProtocolBuilder conn = new ProtocolBuilder(50633);
            ProtocolNode in_node = conn.CreateNode("IE_SYSTEM_PARAMETER_SAVE");
            // A group without a parent, or under the root that has no ID, is saved at top level
            // with up_parameter "0".
            if (this.Parent == null || this.Parent.ID == "")
            {
                in_node.AddAttribute("up_parameter", "0");
            }
            else
            {
                in_node.AddAttribute("up_parameter", this.Parent.ID);
            }
            in_node.AddAttribute("parameter_value", "camera_type");
            // An unsaved group has an empty ID and is sent as "0"; for example, a new group under
            // a parent with ID "12" goes out with up_parameter "12" and parameter_type "0".
            in_node.AddAttribute("parameter_type", this.ID !="" ? this.ID : "0");
            in_node.AddAttribute("parameter_note", this.Name);
            string xml = conn.GetXML();
            DataSet set = DataService.Proxy.ProcessToDataSet(xml);
            if (set != null && set.Tables["IE_SYSTEM_PARAMETER_SAVE_RSP"] != null)
            {
                DataTable table = set.Tables["IE_SYSTEM_PARAMETER_SAVE_RSP"];
                // The parameter_type from the first response row is returned as this method's
                // result.
                return table.Rows[0]["parameter_type"].ToString();
            }
            else
            {
                // When there is no response table, the result comes from the base implementation.
                return base.InternalSave();
            }
        }

        /// <summary>
        /// 删除公共摄像机设备组
        /// </summary>
        protected internal override void InternalDelete()
        {
            ProtocolBuilder conn = new ProtocolBuilder(50635);
            ProtocolNode in_node = conn.CreateNode("IE_SYSTEM_PARAMETER_DELETE");
            in_node.AddAttribute("parameter_type", this.ID);
            // The response to the delete request is not examined; the children are deleted
            // regardless.
            DataSet set = DataService.Proxy.ProcessToDataSet(conn.GetXML());

            // Items[0] is deleted on each pass; the loop advances only because deleting a child
            // removes it from this group's Items in PubCameraBaseItem.InternalDelete.
            while (Items.Count > 0)
            {
                Items[0].Delete();
            }
            base.InternalDelete();
        }
        #endregion

        #region PubCameraGroup OuterFunction
        /// <summary>
        /// 创建公共摄像机表的子设备组
        /// </summary>
        /// <param name="name">公共摄像机组的名称</param>
        /// <returns>公共摄像机组</returns>
        public PubCameraGroup CreatePubCameraGroup(string name)
        {
            PubCameraGroup PCG = new PubCameraGroup();
            PCG.Name = name;
            // Parent is set before Save so that InternalSave sends this group's ID as
            // up_parameter, or "0" when this group has no ID, as with the root.
            PCG.Parent = this;
            PCG.Save();
            Items.Add(PCG);
            return PCG;
        }

        /// <summary>
        /// 创建公共摄像机设备组中的设备
        /// </summary>
        /// <param name="device">设备</param>
        /// <param name="name">设备的名称</param>
        /// <returns>公共摄像机设备组中的设备</returns>
        public PubCameraLinkItem CreateLinkItem(Device device, string name)
        {
            PubCameraLinkItem PCLI = new PubCameraLinkItem(this, device);
            PCLI.Name = name;
            PCLI.Save();
            Items.Add(PCLI);
            return PCLI;
        }
        #endregion
    }
}
