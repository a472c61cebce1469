/*
 * Describes a decoder device and how it is loaded, saved and deleted. A nested type lists the
 * decoder models, which are loaded once, either from the local user database or through a server
 * query protocol, depending on the login mode. Loading a device reads the base row, resolves the
 * model and the access server against shared collections, and copies the network settings. Saving
 * sends all fields as one protocol node and takes the device ID from the reply. Deleting sends a
 * decoder delete request before the base class runs its own delete.
 */
using System;
using System.Text;
using ICSharpCode.Core;
using TORTAVIA.NetView.Module.Collection;
using TORTAVIA.NetView.Proxy;
using TORTAVIA.NetView.Module.Entity;
using System.Data;
using TORTAVIA.NetView.LocalDBService;

namespace TORTAVIA.NetView.Module.Entity
{
    [DefaultUIInfo("TORTAVIA.NetView.Utility", "TORTAVIA.NetView.Utility.Base.DefaultUIInfo.DecoderDeviceUIInfo")]
    [PropertyBag("/PropertyBags/DecoderDevice")]
    public class DecoderDevice : CoderDevice
    {
        /// <summary>
        /// 解码器设备类型
        /// </summary>
        #region class DecoderDeviceType
        public class DecoderDeviceType : IIDName
        {
            /// <summary>
            /// Both setters trim their input, so IDs read from a database row with padding still
            /// match later lookups by trimmed ID, such as the one in InternalInitProperties.
            /// </summary>
            private string m_ID;
            /// <summary>
            /// 解码器设备类型ID
            /// </summary>
            public string ID
            {
                get { return m_ID; }
                internal set { m_ID = value.Trim(); }
            }

            private string m_Name;
            /// <summary>
            /// 解码器设备类型名称
            /// </summary>
            public string Name
            {
                get { return m_Name; }
                internal set { m_Name = value.Trim(); }
            }

            /// <summary>
            /// Process-wide cache shared by every DecoderDevice. It is built on the first read and
            /// never rebuilt, so a query that returns no rows leaves an empty collection cached for
            /// the rest of the run.
            /// </summary>
            private static IDNameCollection<DecoderDeviceType> m_DecoderDeviceTypes;
            /// <summary>
            /// 解码器设备类型
            /// </summary>
            public static IDNameCollection<DecoderDeviceType> DecoderDeviceTypes
            {
                get
                {
                    if (m_DecoderDeviceTypes == null)
                    {
                        m_DecoderDeviceTypes = new IDNameCollection<DecoderDeviceType>();

                        #region LocalDB
                        // Local login reads the models from the user database file, opening the
                        // connection just for this query and closing it right after. The format
                        // argument 3 is the same kind code the constructor assigns to DeviceKind.
                        if (ModuleManager.Instance.IsLocalLogin)
                        {
                            string sql = string.Format(
                                    BasicDBService.GetString("SearchDeviceModelManufacture"),
                                    3
                                );
                            LocalClientApplication.Instance.ConnectUserDBFile();
                            DataTable dt = LocalDBApplocation.Instance.ExeCommandReader(sql);
                            LocalClientApplication.Instance.CloseDBConnect();
                            if (dt != null && dt.Rows.Count > 0)
                            {
                                foreach (DataRow dr in dt.Rows)
                                {
                                    DecoderDeviceType item = new DecoderDeviceType();
                                    item.ID = dr["ModelID"].ToString();
                                    item.Name = dr["DMName"].ToString();

                                    m_DecoderDeviceTypes.Add(item);
                                }
                            }
                        }
                        #endregion
                        #region 42/4X
                        else
                        {
                            // Otherwise the server is sent a type query, and rows are kept only
                            // when device_kind is "3" or "0". For example, a row with kind "1" is
                            // skipped.
                            ProtocolBuilder builder = new ProtocolBuilder(50343);
                            builder.CreateNode("IE_D_TYPE_QUERY");
                            DataSet ds = TORTAVIA.NetView.Proxy.DataService.Proxy.ProcessToDataSet(builder.GetXML());
                            // A null DataSet or a missing result table leaves the collection empty
                            // without raising an error.
                            if (ds != null)
                            {
                                DataTable dt = ds.Tables["IE_D_TYPE_QUERY_RES"];
                                if (dt != null)
                                {
                                    foreach (DataRow dr in dt.Rows)
                                    {
                                        if (dr["device_kind"].ToString() == "3" || dr["device_kind"].ToString() == "0")
                                        {
                                            DecoderDeviceType item = new DecoderDeviceType();
                                            item.ID = dr["device_type"].ToString();
                                            item.Name = dr["type_name"].ToString();

                                            m_DecoderDeviceTypes.Add(item);
                                        }
                                    }
                                }
                            }
                        }
                        #endregion

                    }
                    return m_DecoderDeviceTypes;
                }
            }

            public DecoderDeviceType()
            {
            }
        }
        #endregion

        /// <summary>
        /// A new decoder starts with DeviceKind 3 and one output port.
        /// </summary>
        public DecoderDevice()
        {
            this.DeviceKind = 3;
            this.OutportCount = 1;
        }

        private DecoderDeviceType m_DeviceType;
        /// <summary>
        /// 解码器设备类型
        /// </summary>
        public DecoderDeviceType DeviceType
        {
            get { return m_DeviceType; }
            set
            {
                // Dirty is flagged only when the reference changes. The rule check, however, runs
                // on every assignment with value == null as its broken condition, so assigning
                // null records the DeviceType rule with its localized message, and a later
                // non-null value re-evaluates it.
                if (m_DeviceType != value)
                {
                    IsDirty = true;
                }
                RuleBroken("DeviceType", value == null, ResourceService.GetString("TORTAVIA.NetView.Zxvnms.Editor.DeviceTypeNull"));
                m_DeviceType = value;
            }
        }

        private string m_SubnetMask;
        /// <summary>
        /// 子网掩码
        /// </summary>
        public string SubnetMask
        {
            get { return m_SubnetMask; }
            set { m_SubnetMask = value; }
        }

        private string m_GateWay;
        /// <summary>
        /// 网关
        /// </summary>
        public string GateWay
        {
            get { return m_GateWay; }
            set { m_GateWay = value; }
        }

        private TVSServer m_TVSServer;
        /// <summary>
        /// 接入服务器
        /// </summary>
        public TVSServer TVSServer
        {
            get { return m_TVSServer; }
            set
            {
                // Unlike DeviceType, changing the server does not mark the device dirty. The rule
                // is recorded under the key InputServer rather than TVSServer.
                string errMsg = ResourceService.GetString("TORTAVIA.NetView.Zxvnms.Editor.TVSServerNull");
                RuleBroken("InputServer", value == null, errMsg);
                m_TVSServer = value;
            }
        }

        /// <summary>
        /// 解码器电视上墙信息。
        /// </summary>
        public OnWallType OnWallType
        {
            get { return onWallType; }
            set { onWallType = value; }
        }

        /// <summary>
        /// 解码器电视上墙信息。
        /// </summary>
        [Obsolete("不用的，通过GetDecodeState协议定时刷新即可")]
        public void RefreshOnWallType()
        {

        }

        /// <summary>
        /// A new instance reports Unknown until OnWallType is assigned.
        /// </summary>
        private OnWallType onWallType = OnWallType.Unknown;

        protected override DataRow InternalInitProperties()
        {
            // The base class loads the common columns and returns the row. This override reads the
            // decoder-specific columns from that row and hands it back to its own caller.
            DataRow dr = base.InternalInitProperties();

            string deviceTypeID = dr["device_type"].ToString().Trim();
            // The model is looked up in the cached list by its trimmed ID. If the collection
            // yields null for an unknown ID, the assignment goes through the setter and records
            // the broken DeviceType rule.
            this.DeviceType = DecoderDeviceType.DecoderDeviceTypes[deviceTypeID];

            string inputServerID = dr["connect_server_id"].ToString().Trim();
            IDNameCollection<TVSServer> inputserverCol = ModuleManager.Instance.GetAllItems<TVSServer>();
            TVSServer inputServer = inputserverCol[inputServerID];

            SubnetMask = dr["subnetmask"].ToString();
            GateWay = dr["gateway"].ToString();

            // The field is assigned directly, bypassing the TVSServer setter and its rule check.
            // When no server matches, any server already held stays in place.
            if (inputServer != null)
            {
                m_TVSServer = inputServer;
            }

            return dr;
        }

        protected internal override void InternalDelete()
        {
            // The decoder-specific delete request is sent first and its reply is not inspected;
            // the base delete runs afterwards.
            ProtocolBuilder builder = new ProtocolBuilder("50395");
            builder.CreateNode("IE_D_DECODER_DEVICE_DELETE").
                AddAttribute("device_id", ID);
            TORTAVIA.NetView.Proxy.DataService.Proxy.ProcessToDataSet(builder.GetXML());

            base.InternalDelete();
        }

        protected internal override string InternalSave()
        {
            // m_TVSServer, DeviceType, Manufacture and ParentOffice are dereferenced while the
            // node is built, so they must all be set before saving, or a NullReferenceException
            // follows.
            ProtocolBuilder builder = new ProtocolBuilder("50393");
            ProtocolNode node = builder.CreateNode("IE_D_DECODER_DEVICE_SAVE");
            node.AddAttribute("connect_mode", Convert.ToInt32(ConnectMode));
            node.AddAttribute("connect_server_id", m_TVSServer.ID);
            node.AddAttribute("device_id", ID);
            node.AddAttribute("device_kind", DeviceKind);
            node.AddAttribute("device_model", DeviceModel);
            node.AddAttribute("device_name", Name);
            node.AddAttribute("device_principal", this.Principal);
            node.AddAttribute("device_type", this.DeviceType.ID);
            node.AddAttribute("device_use_state", Convert.ToInt32(DeviceUseState));
            node.AddAttribute("device_user_name", User);
            node.AddAttribute("di_num", this.DICount);
            node.AddAttribute("do_num", this.DOCount);
            node.AddAttribute("install_site", InstallSite);
            node.AddAttribute("ip_address", IP);
            node.AddAttribute("listen_port", ListenPort);
            node.AddAttribute("mac_addr", this.MacAddress);
            node.AddAttribute("manufacture_id", this.Manufacture.ID);
            // The multicast address is always sent as an empty string.
            node.AddAttribute("multicast_addr", "");
            node.AddAttribute("office_id", ParentOffice.ID);
            node.AddAttribute("outport_num", this.OutportCount);
            node.AddAttribute("principal_email", this.PrincipalEmail);
            node.AddAttribute("principal_tel", this.PrincipalPhone);
            node.AddAttribute("pswd", this.PassWord);
            // Both dates keep only the day and are sent as four-digit year, two-digit month and
            // two-digit day, joined by hyphens.
            node.AddAttribute("purchase_time", this.PurchaseTime.ToString("yyyy-MM-dd"));
            node.AddAttribute("use_time", UseTime.ToString("yyyy-MM-dd"));
            node.AddAttribute("use_years", this.UseYears);
            node.AddAttribute("web_page", this.WebPage);
            node.AddAttribute("x", this.Location.X);
            node.AddAttribute("y", this.Location.Y);
            node.AddAttribute("subnetmask", this.SubnetMask);
            node.AddAttribute("gateway", this.GateWay);
            DataSet ds = TORTAVIA.NetView.Proxy.DataService.Proxy.ProcessToDataSet(builder.GetXML());

            // The reply supplies the saved ID from the first row of IE_D_DECODER_DEVICE_SAVE_RES,
            // and that table is expected to hold at least one row. With no reply or no result
            // table, the current ID is returned unchanged.
            if (ds != null)
            {
                DataTable dt = ds.Tables["IE_D_DECODER_DEVICE_SAVE_RES"];

                if (dt != null)
                {
                    return dt.Rows[0]["device_id"].ToString();
                }
            }
            return this.ID;
        }
    }
}
