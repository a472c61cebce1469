/*
 * Models an alarm host that hangs under one AnnunciatorReceiver and owns child Annunciator items.
 * InternalInitProperties fills the contact address, host id and parent receiver from the loaded
 * data row. InternalSave sends a protocol 52409 request and, when the result table comes back,
 * registers the host with its parent receiver. InternalDelete deletes every child first, then
 * sends a 52411 request, then unregisters from the receiver, then runs the base deletion. The
 * child list and the address object are created on first access.
 */
namespace TORTAVIA.NetView.Module.Entity
{
    #region using...
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using ICSharpCode.Core;
    using TORTAVIA.NetView.Module.Collection;
    using TORTAVIA.NetView.Proxy;

    #endregion


    /// <summary>
    /// 告警主机。
    /// </summary>
    [DefaultUIInfo("TORTAVIA.NetView.Utility", "TORTAVIA.NetView.Utility.Base.DefaultUIInfo.AnnunciatorHostUIInfo")]
    [PropertyBag("/PropertyBags/AnnunciatorService")]
    public class AnnunciatorHost : AnnunciateDevice
    {
        /// <summary>
        /// 告警器。
        /// </summary>
        private IList<Annunciator> m_ChildAnnunciator;

        /// <summary>
        /// 主机标识。
        /// </summary>
        private string m_OwnerID;

        /// <summary>
        /// 告警接收机。
        /// </summary>
        private AnnunciatorReceiver m_ParentReceiver;

        /// <summary>
        /// 通知地址。
        /// </summary>
        private AnnunciatorAddress m_UnitAddress;

        /// <summary>
        /// 构造函数。
        /// </summary>
        public AnnunciatorHost()
        {
            // Marks the device kind as alarm host; InternalSave later sends this value as
            // device_kind.
            this.DeviceKind = (int)DeviceStandType.Alarmhost;
        }
        /// <summary>
        /// 告警器。
        /// </summary>
        public IList<Annunciator> ChildAnnunciator
        {
            get
            {
                if (this.m_ChildAnnunciator == null)
                {
                    this.m_ChildAnnunciator = new List<Annunciator>();
                }
                return this.m_ChildAnnunciator;
            }
        }

        /// <summary>
        /// 添加告警器成员。
        /// </summary>
        /// <param name="annunciator">告警器成员。</param>
        public bool AddAnnunciator(Annunciator annunciator)
        {
            // Going through the ChildAnnunciator property creates the list first, so the direct
            // field Add below cannot hit null. An item already present is rejected and false is
            // returned.
            if (!this.ChildAnnunciator.Contains(annunciator))
            {
                this.m_ChildAnnunciator.Add(annunciator);
                return true;
            }
            return false;
        }

        /// <summary>
        /// 移除告警器成员。
        /// </summary>
        /// <param name="annunciator">告警器成员。</param>
        public bool RemoveAnnunciator(Annunciator annunciator)
        {
            // Returns false when the item is not in the list; the Contains call through the
            // property ensures the field exists before Remove.
            if (this.ChildAnnunciator.Contains(annunciator))
            {
                if (this.m_ChildAnnunciator.Remove(annunciator))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// 主机标识。
        /// </summary>
        public string OwnerID
        {
            get { return this.m_OwnerID; }
            set { this.m_OwnerID = value; }
        }

        /// <summary>
        /// 父告警接收机。
        /// </summary>
        public AnnunciatorReceiver ParentReceiver
        {
            get
            {
                return this.m_ParentReceiver;
            }
            set
            {
                // A null receiver is reported through RuleBroken and is not stored, so the
                // previous receiver stays in place.
                RuleBroken("ParentReceiver", (value == null), "告警接收机不能为空");

                if (value != null)
                {
                    this.m_ParentReceiver = value;
                }
            }
        }

        /// <summary>
        /// 通讯地址。
        /// </summary>
        public AnnunciatorAddress UnitAddress
        {
            get
            {
                if (m_UnitAddress == null)
                {
                    m_UnitAddress = new AnnunciatorAddress();
                }
                return m_UnitAddress;
            }
            set { this.m_UnitAddress = value; }
        }
        /// <summary>
        /// 初始化设备属性。
        /// </summary>
        protected override DataRow InternalInitProperties()
        {
            DataRow row = base.InternalInitProperties();

            // Each column is copied with ToString, so a DBNull column becomes an empty string.
            if (m_UnitAddress == null)
            {
                m_UnitAddress = new AnnunciatorAddress();
            }
            this.m_UnitAddress.Name = row["name"].ToString();
            this.m_UnitAddress.Address = row["address"].ToString();
            this.m_UnitAddress.Linkman = row["link_man"].ToString();
            this.m_UnitAddress.MobleNumber = row["mobile"].ToString();
            this.OwnerID = row["host_id"].ToString();
            // The parent receiver is looked up by the connect_device id among all receivers known
            // to ModuleManager. If the lookup yields null, the ParentReceiver setter keeps the old
            // value and records the broken rule.
            IDNameCollection<AnnunciatorReceiver> receivers = ModuleManager.Instance.GetAllItems<AnnunciatorReceiver>();
            AnnunciatorReceiver arTemp = receivers[row["connect_device"].ToString()];
            this.ParentReceiver = arTemp;
            return row;
        }
        /// <summary>
        /// 获取子设备告警器。
        /// </summary>
        private IList<Annunciator> GetSubItemAnnunciator()
        {
            // Copies the children into a separate list, so the loop in InternalDelete walks a list
            // that is independent of ChildAnnunciator.
            IList<Annunciator> annunciatorColl = new List<Annunciator>();
            foreach (Annunciator ar in ChildAnnunciator)
            {
                annunciatorColl.Add(ar);
            }
            return annunciatorColl;
        }
        /// <summary>
        /// 删除告警主机。
        /// </summary>
        protected internal override void InternalDelete()
        {

            //删除子设备
            IList<Annunciator> annunciators = GetSubItemAnnunciator();
            // Children are deleted before the host's own record, the receiver link and the base
            // deletion.
            foreach (Annunciator ar in annunciators)
            {
                ar.Delete();
            }

            //删除后台数据
            ProtocolBuilder pb = new ProtocolBuilder("52411");
            ProtocolNode node = pb.CreateNode("IE_HOST_DEL");
            node.AddAttribute("device_id", this.ID);
            DataService.Proxy.ProcessToDataSet(pb.GetXML());

            //从父接收机中移除
            this.m_ParentReceiver.RemoveAnnunciatorHost(this);

            base.InternalDelete();
        }
        /// <summary>
        /// Adds nothing to the base rename.
        /// </summary>
        protected internal override void InternalRename(string name)
        {
            base.InternalRename(name);
        }
        /// <summary>
        /// 保存。
        /// </summary>
        protected internal override string InternalSave()
        {
            // Sends the common device fields followed by the host-specific fields. ParentReceiver
            // and Manufacture must be non-null here, because their IDs are read.
            ProtocolBuilder pb = new ProtocolBuilder(52409);
            ProtocolNode node = pb.CreateNode("IE_HOST_SAVE");
            node.AddAttribute("device_id", this.ID);
            node.AddAttribute("device_name", this.Name);
            // Falls back to the stored ParentOfficeID when the ParentOffice object is not loaded.
            if (ParentOffice == null)
            {
                node.AddAttribute("office_id", ParentOfficeID);
            }
            else
            {
                node.AddAttribute("office_id", ParentOffice.ID);
            }
            node.AddAttribute("device_kind", this.DeviceKind);
            // device_type is always sent as 0 for this device.
            node.AddAttribute("device_type", 0);
            node.AddAttribute("device_use_state", Convert.ToInt32(this.DeviceUseState));
            node.AddAttribute("connect_mode", Convert.ToInt32(this.ConnectMode));
            node.AddAttribute("device_model", this.DeviceModel);

            node.AddAttribute("manufacture_id", this.Manufacture.ID);
            // Dates are sent as yyyy-MM-dd, for example 2015-03-07.
            node.AddAttribute("purchase_time", this.PurchaseTime.ToString("yyyy-MM-dd"));
            node.AddAttribute("use_time", this.UseTime.ToString("yyyy-MM-dd"));
            node.AddAttribute("use_years", this.UseYears);
            node.AddAttribute("install_site", this.InstallSite);
            node.AddAttribute("device_principal", this.Principal);
            node.AddAttribute("principal_tel", this.PrincipalPhone);
            node.AddAttribute("principal_email", this.PrincipalEmail);
            node.AddAttribute("x", this.Location.X);
            node.AddAttribute("y", this.Location.Y);

            node.AddAttribute("host_id ", this.OwnerID);
            node.AddAttribute("connect_device", this.ParentReceiver.ID);
            node.AddAttribute("name ", this.UnitAddress.Name);
            node.AddAttribute("address", this.UnitAddress.Address);
            node.AddAttribute("link_man ", this.UnitAddress.Linkman);
            node.AddAttribute("mobile", this.UnitAddress.MobleNumber);

            // The request XML is written to the debug log before it is sent.
            LoggingService.Debug(pb.GetXML());
            DataSet res = DataService.Proxy.ProcessToDataSet(pb.GetXML());

            if (res != null)
            {
                // Success is recognised only by the presence of an IE_HOST_SAVE_RES table. The
                // host is then added to its parent receiver, and the first row's device_id becomes
                // the returned ID.
                DataTable resTable = res.Tables["IE_HOST_SAVE_RES"];

                if (resTable != null)
                {
                    //添加主机到主机集合

                    this.m_ParentReceiver.AddAnnunciatorHost(this);
                    return resTable.Rows[0]["device_id"].ToString();
                }
            }

            // With no response or no result table, the current ID is returned unchanged and the
            // host is not added to the receiver.
            return this.ID;
        }

    }
}
