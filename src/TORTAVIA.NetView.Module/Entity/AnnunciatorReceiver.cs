/*
 * Models an alarm receiver that holds a list of alarm hosts and an owner ID read from receiver_id,
 * and saves or deletes itself on the server. Delete walks the hosts and calls Delete on each
 * before sending its own delete request and running the base delete, so the host deletions come
 * first even if the receiver request later fails.
 */
namespace TORTAVIA.NetView.Module.Entity
{
    #region using...
    using System;
    using System.Collections.Generic;
    using System.Data;
    using TORTAVIA.NetView.Proxy;
    #endregion

    /// <summary>
    /// 告警接收机，其下挂告警主机。
    /// </summary>
    [DefaultUIInfo("TORTAVIA.NetView.Utility", "TORTAVIA.NetView.Utility.Base.DefaultUIInfo.AnnunciatorReceiverUIInfo")]
    public class AnnunciatorReceiver : AnnunciateDevice
    {
        /// <summary>
        /// Created on first access through ChildAnnunciatorHost, so code must go through that
        /// property because the field may still be null.
        /// </summary>
        private IList<AnnunciatorHost> m_ChildAnnunciatorHost;
        private string m_OwnerID;

        public AnnunciatorReceiver()
        {
            // 70 matches DeviceKind.Receiver.
            this.DeviceKind = 70;
        }

        /// <summary>
        /// 接收机标识。
        /// </summary>
        public string OwnerID
        {
            get { return this.m_OwnerID; }
            set { this.m_OwnerID = value; }
        }

        /// <summary>
        /// 下属告警主机。
        /// </summary>
        public IList<AnnunciatorHost> ChildAnnunciatorHost
        {
            get
            {
                if (this.m_ChildAnnunciatorHost == null)
                {
                    this.m_ChildAnnunciatorHost = new List<AnnunciatorHost>();
                }
                return this.m_ChildAnnunciatorHost;
            }
        }

        /// <summary>
        /// 添加告警主机。
        /// </summary>
        public bool AddAnnunciatorHost(AnnunciatorHost host)
        {
            // Returns false for a host already present, so the list holds each host once. The
            // Contains call also goes through the property and creates the list before the field
            // is used directly.
            if (!this.ChildAnnunciatorHost.Contains(host))
            {
                this.m_ChildAnnunciatorHost.Add(host);
                return true;
            }
            return false;
        }

        /// <summary>
        /// 移除告警主机。
        /// </summary>
        public bool RemoveAnnunciatorHost(AnnunciatorHost host)
        {
            // Returns false when the host was not in the list.
            return this.ChildAnnunciatorHost.Remove(host);
        }

        protected override DataRow InternalInitProperties()
        {
            DataRow row = base.InternalInitProperties();
            // Without receiver_id, OwnerID keeps its previous value, which is null on a new
            // object.
            if (row.Table.Columns.Contains("receiver_id"))
            {
                this.OwnerID = row["receiver_id"].ToString();
            }
            return row;
        }

        /// <summary>
        /// 先删除下属告警主机，再删除后台数据。
        /// </summary>
        protected internal override void InternalDelete()
        {
            // Iterates a copy so the loop survives any change host.Delete makes to this list;
            // modifying a List during foreach throws InvalidOperationException.
            foreach (AnnunciatorHost host in new List<AnnunciatorHost>(this.ChildAnnunciatorHost))
            {
                host.Delete();
            }

            ProtocolBuilder pb = new ProtocolBuilder(52407);
            ProtocolNode node = pb.CreateNode("IE_RECEIVER_DEL");
            node.AddAttribute("device_id", this.ID);
            // The reply is not inspected; the base delete runs regardless.
            DataService.Proxy.ProcessToDataSet(pb.GetXML());

            base.InternalDelete();
        }

        protected internal override string InternalSave()
        {
            ProtocolBuilder pb = new ProtocolBuilder(52405);
            ProtocolNode node = pb.CreateNode("IE_RECEIVER_SAVE");
            node.AddAttribute("device_id", this.ID);
            node.AddAttribute("device_name", this.Name);
            // Falls back to ParentOfficeID when the office object is not set.
            node.AddAttribute("office_id", ParentOffice == null ? ParentOfficeID : ParentOffice.ID);
            node.AddAttribute("device_kind", this.DeviceKind);
            node.AddAttribute("device_type", 0);
            node.AddAttribute("device_use_state", Convert.ToInt32(this.DeviceUseState));
            node.AddAttribute("connect_mode", Convert.ToInt32(this.ConnectMode));
            node.AddAttribute("device_model", this.DeviceModel);
            node.AddAttribute("manufacture_id", this.Manufacture == null ? "" : this.Manufacture.ID);
            node.AddAttribute("purchase_time", this.PurchaseTime.ToString("yyyy-MM-dd"));
            node.AddAttribute("use_time", this.UseTime.ToString("yyyy-MM-dd"));
            node.AddAttribute("use_years", this.UseYears);
            node.AddAttribute("install_site", this.InstallSite);
            node.AddAttribute("device_principal", this.Principal);
            node.AddAttribute("principal_tel", this.PrincipalPhone);
            node.AddAttribute("principal_email", this.PrincipalEmail);
            node.AddAttribute("x", this.Location.X);
            node.AddAttribute("y", this.Location.Y);
            node.AddAttribute("receiver_id", this.OwnerID);

            DataSet res = DataService.Proxy.ProcessToDataSet(pb.GetXML());
            // Only the table's presence is checked before Rows[0] is read, so an empty table
            // throws. Unlike Annunciator, a save adds the receiver to no parent collection.
            if (res != null && res.Tables["IE_RECEIVER_SAVE_RES"] != null)
            {
                return res.Tables["IE_RECEIVER_SAVE_RES"].Rows[0]["device_id"].ToString();
            }
            // Without a result table, the current ID is returned unchanged.
            return this.ID;
        }
    }
}
