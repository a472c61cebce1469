/*
 * Models an alarm detector attached to an alarm host, plus two small value classes for its defence
 * area and for notification addresses. An Annunciator reads its defence area from optional row
 * columns and saves all device fields, host and area to the server, joining its host's collection
 * when the save returns a result. On delete it calls the server first, then leaves the host, then
 * runs the base delete.
 */
namespace TORTAVIA.NetView.Module.Entity
{
    #region using...
    using System;
    using System.Data;
    using TORTAVIA.NetView.Proxy;
    #endregion

    /// <summary>
    /// 告警器（防区探测器），挂在告警主机下。
    /// </summary>
    [DefaultUIInfo("TORTAVIA.NetView.Utility", "TORTAVIA.NetView.Utility.Base.DefaultUIInfo.AnnunciatorUIInfo")]
    public class Annunciator : AnnunciateDevice
    {
        /// <summary>
        /// Must be set before InternalSave, which reads ParentHost.ID and calls AddAnnunciator on
        /// it.
        /// </summary>
        private AnnunciatorHost m_ParentHost;
        private AnnunciatorPopedom m_DetailPopedom;
        /// <summary>
        /// Starts as an empty string rather than null.
        /// </summary>
        private string m_ArmState = string.Empty;

        public Annunciator()
        {
            // 72 matches DeviceKind.Annunciator.
            this.DeviceKind = 72;
        }

        /// <summary>
        /// 所属告警主机。
        /// </summary>
        public AnnunciatorHost ParentHost
        {
            get { return this.m_ParentHost; }
            set
            {
                // The rule is recorded before the field is assigned, and a null value is still
                // stored.
                RuleBroken("ParentHost", (value == null), "告警主机不能为空");
                this.m_ParentHost = value;
            }
        }

        /// <summary>
        /// 所在防区。
        /// </summary>
        public AnnunciatorPopedom DetailPopedom
        {
            get
            {
                // Created lazily, so the getter never returns null and InternalInitProperties can
                // fill its fields directly; assigning null gives a fresh empty area on the next
                // read.
                if (this.m_DetailPopedom == null)
                {
                    this.m_DetailPopedom = new AnnunciatorPopedom();
                }
                return this.m_DetailPopedom;
            }
            set { this.m_DetailPopedom = value; }
        }

        /// <summary>
        /// 布防状态（服务器上报的原始值）。
        /// </summary>
        public string ArmState
        {
            get { return this.m_ArmState; }
            set { this.m_ArmState = value; }
        }

        protected override DataRow InternalInitProperties()
        {
            DataRow row = base.InternalInitProperties();
            DataColumnCollection columns = row.Table.Columns;
            // Only defence_area_id is checked. When it exists, defence_area_name and address are
            // read too, and a row lacking either makes the DataRow indexer throw.
            if (columns.Contains("defence_area_id"))
            {
                this.DetailPopedom.ID = row["defence_area_id"].ToString();
                this.DetailPopedom.Name = row["defence_area_name"].ToString();
                this.DetailPopedom.DetailAddress = row["address"].ToString();
            }
            return row;
        }

        protected internal override void InternalDelete()
        {
            ProtocolBuilder pb = new ProtocolBuilder(52415);
            ProtocolNode node = pb.CreateNode("IE_ANNUNCIATOR_DEL");
            node.AddAttribute("device_id", this.ID);
            // The reply is not inspected; the host removal and the base delete follow whatever it
            // returns.
            DataService.Proxy.ProcessToDataSet(pb.GetXML());

            // A detector with no host skips this step.
            if (this.m_ParentHost != null)
            {
                this.m_ParentHost.RemoveAnnunciator(this);
            }
            base.InternalDelete();
        }

        protected internal override string InternalSave()
        {
            ProtocolBuilder pb = new ProtocolBuilder(52413);
            ProtocolNode node = pb.CreateNode("IE_ANNUNCIATOR_SAVE");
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
            // connect_device carries the host ID, and a null ParentHost throws here.
            node.AddAttribute("connect_device", this.ParentHost.ID);
            // DetailPopedom is never null, so unset area fields go out as empty strings.
            node.AddAttribute("defence_area_id", this.DetailPopedom.ID);
            node.AddAttribute("defence_area_name", this.DetailPopedom.Name);
            node.AddAttribute("address", this.DetailPopedom.DetailAddress);

            DataSet res = DataService.Proxy.ProcessToDataSet(pb.GetXML());
            // Only the table's presence is checked before Rows[0] is read, so an empty result
            // table throws.
            if (res != null && res.Tables["IE_ANNUNCIATOR_SAVE_RES"] != null)
            {
                // 新建的告警器加入主机的告警器集合
                this.m_ParentHost.AddAnnunciator(this);
                // AddAnnunciator above runs on every save that returns the table, whether the
                // detector is new or already saved; the server-assigned device_id is then
                // returned.
                return res.Tables["IE_ANNUNCIATOR_SAVE_RES"].Rows[0]["device_id"].ToString();
            }
            // Without a result table, the current ID is kept and the host collection is not
            // touched.
            return this.ID;
        }
    }

    /// <summary>
    /// 告警器所在的防区。
    /// </summary>
    public class AnnunciatorPopedom
    {
        /// <summary>
        /// All fields start as empty strings, so an area that was never filled still gives non-null
        /// values.
        /// </summary>
        private string m_ID = string.Empty;
        private string m_Name = string.Empty;
        private string m_DetailAddress = string.Empty;

        public string ID
        {
            get { return m_ID; }
            set { m_ID = value; }
        }

        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        public string DetailAddress
        {
            get { return m_DetailAddress; }
            set { m_DetailAddress = value; }
        }
    }

    /// <summary>
    /// 告警主机的通知地址。
    /// </summary>
    public class AnnunciatorAddress
    {
        /// <summary>
        /// Same empty-string defaults as AnnunciatorPopedom, so unset contact fields are never
        /// null.
        /// </summary>
        private string m_Name = string.Empty;
        private string m_Address = string.Empty;
        private string m_Linkman = string.Empty;
        private string m_MobleNumber = string.Empty;

        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        public string Address
        {
            get { return m_Address; }
            set { m_Address = value; }
        }

        public string Linkman
        {
            get { return m_Linkman; }
            set { m_Linkman = value; }
        }

        public string MobleNumber
        {
            get { return m_MobleNumber; }
            set { m_MobleNumber = value; }
        }
    }
}
