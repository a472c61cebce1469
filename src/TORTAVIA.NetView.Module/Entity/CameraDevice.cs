/*
 * Models one camera attached to an encoder: its transport and control settings, its store-server
 * assignments, the playing count it tracks, and how it requests or locks control of the camera on
 * the server. Data is loaded from a data row in InternalInitProperties, checked by CheckValid
 * whenever the link model or forwarding flag changes, and written back through numbered XML
 * protocols in InternalSave, which then calls SaveExtendStoreServer for the backup servers. The
 * primary and backup store servers are not held in fields; they are read from and written to the
 * StoreRelation entries in Parents, whose position gives their role. Request, Release, Lock and
 * UnLock all send the same control protocol through GetDataSet, which either returns true or
 * throws, and the callers turn the outcome into the Captured and Locked flags and their events.
 * The nested CameraDeviceType keeps a single static list of camera types, filled from the server
 * on first read and shared by every camera.
 */
namespace TORTAVIA.NetView.Module.Entity {
    using TORTAVIA.NetView.Module.Collection;
    using TORTAVIA.NetView.Proxy;
    using TORTAVIA.NetView.Proxy.DllImport;
    using TORTAVIA.NetView.Agency;

    using System;
    using System.IO;
    using System.Xml;
    using System.Data;
    using System.Collections.Generic;
    using ICSharpCode.Core;
    using System.Runtime.CompilerServices;


    /// <summary>
    /// 表示一个摄像头设备。
    /// </summary>
    [DefaultUIInfo("TORTAVIA.NetView.Utility", "TORTAVIA.NetView.Utility.Base.DefaultUIInfo.CameraDeviceUIInfo")]
    [PropertyBag("/PropertyBags/CameraDevice")]
    [DefaultEditor("TORTAVIA.NetView.Utility", "TORTAVIA.NetView.Utility.DefaultEditor.CameraDeviceEditForm")]
    public class CameraDevice : EncoderChildrenDevice, IUpdatePlayingState, IControlContest, IAuthorityControl, IIDName {
        /// <summary>
        /// 表示摄像头设备类型。
        /// </summary>
        public class CameraDeviceType : IIDName {
            /// <summary>
            /// Static cache shared by all cameras; null means the list has not been loaded yet or
            /// was reset by ClearData.
            /// </summary>
            private static IDNameCollection<CameraDeviceType> m_CameraDeviceTypes;
			
			/// <summary>
			/// 获取类型编号。
			/// </summary>
            public string ID {
                get { return m_ID; }
                internal set { m_ID = value.Trim(); }
            }
            /// <summary>
            /// 获取或设置类型名称。
            /// </summary>
            public string Name {
                get { return m_Name; }
                internal set { m_Name = value.Trim(); }
            }
			/// <summary>
			/// 获取类型列表。
			/// </summary>
			public static IDNameCollection<CameraDeviceType> CameraDeviceTypes {
                // Loads the list on first read only. Because the empty collection is stored before
                // the query runs, a query that throws leaves it empty or partly filled, and later
                // reads return that collection without querying again until ClearData resets it.
                get {
                    if (m_CameraDeviceTypes == null) {
                        m_CameraDeviceTypes = new IDNameCollection<CameraDeviceType>();
                        try {
                            // The request has a single IE_D_TYPE_QUERY node with no attributes, so
                            // the server returns every device type, and the rows are filtered
                            // below.
                            ProtocolBuilder builder = new ProtocolBuilder(50343);
                            builder.CreateNode("IE_D_TYPE_QUERY");
                            DataSet result = DataService.Proxy.ProcessToDataSet(builder.GetXML());
                            if (result != null) {
                                DataTable table = result.Tables["IE_D_TYPE_QUERY_RES"];
                                if (table != null) {
                                    foreach (DataRow row in table.Rows) {
										// Keeps rows whose device_kind is "4", the kind the
										// CameraDevice constructor assigns, or "0"; every other
										// kind is skipped. The ID and Name setters trim the values
										// read here.
										if (row["device_kind"].ToString() == "4" || row["device_kind"].ToString() == "0") {
                                            CameraDeviceType item = new CameraDeviceType();
                                            item.ID = row["device_type"].ToString();
                                            item.Name = row["type_name"].ToString();
                                            m_CameraDeviceTypes.Add(item);
                                        }
                                    }
                                }
                            }
                        }
                        catch (Exception ex) {
                            LoggingService.Error("摄像头类型查询协议不通50343" + ex.ToString());
                            // The full exception goes only to the log; callers receive a new
                            // exception that carries just the fixed message.
                            throw new System.Exception("摄像头类型查询协议不通50343");
                        }
                    }
                    return m_CameraDeviceTypes;
                }
            }
            /// <summary>
            /// Drops the cached list so that the next read of CameraDeviceTypes queries the server
            /// again.
            /// </summary>
            public static void ClearData() {
                m_CameraDeviceTypes = null;
            }
			/// <summary>
			/// 判断是否网络摄像机。
			/// </summary>
			public bool IsIPCamera
			{
				get { return m_ID.StartsWith("11"); }
			}
            private string m_ID = "";
            private string m_Name = "";
            public CameraDeviceType() {
            }
        }

        /// <summary>
        /// 协议类型
        /// </summary>
        public enum ProtocolType {
            /// <summary>
            /// 球机
            /// </summary>
            TORTAVIA_DCB = 3,
            /// <summary>
            /// Pelco_D
            /// </summary>
            Pelco_D = 1,
            /// <summary>
            /// Pelco_P
            /// </summary>
            Pelco_P = 2,
            Samsung = 7,
        }

        private CameraDeviceType m_DeviceType;
        /// <summary>
        /// 获取摄像头设备类型。
        /// </summary>
        public CameraDeviceType DeviceType {
            // When no type is held yet, Refresh is called and the field is then returned, so the
            // result can still be null if the reload assigns no type.
            get {
                if (m_DeviceType == null) {
                    this.Refresh();
                }
                return m_DeviceType;
            }
            // IsDirty is set only when the new reference differs from the current one; assigning
            // the same type again leaves the dirty state as it is.
            set {
                if (m_DeviceType != value) {
                    this.IsDirty = true;
                }
                m_DeviceType = value;
            }
        }
        private bool m_IsControl;
        private string m_StoreServerID;        
        private string m_ServerGroupID;
        private StoreServer m_StoreServerBack1;
        private StoreServer m_StoreServerBacker2;
        private int m_AddressCode = 1;
        private int m_ControlPort = 1;
        private string m_ControlPortParam = "9600,none,8,1";
        private int m_PreControlCount = 99;
        private string m_MulticastAddress = "";
        private int m_MulticastPort = 1;
        private CameraDevice.ProtocolType m_ControlProtocolType;
        private bool m_IsServerTransmit = true;
        private LinkModel m_DeviceLinkModel;
        private bool m_EnterpriseSame=false;
        private PreSetPositionCollection preSetPositions;


        /// <summary>
        /// 初始化 <see cref="CameraDevice"/> 类的新实例。
        /// </summary>
        public CameraDevice() {
            // Kind 4 is what InternalSave sends as device_kind and is one of the two kinds the
            // type query keeps.
            this.DeviceKind = 4;
        }
        /// <summary>
        /// 获取或设置是否能进行控制。
        /// </summary>
        public bool IsControl {
            get { return m_IsControl; }
            set {
                m_IsControl = value;
            }
        }
        /// <summary>
        /// 获取调度服务器。
        /// </summary>
        public DispatchServer DispatchServer {
            // The dispatch server comes from the attached encoder; without an encoder this yields
            // null, and InternalSave then falls back to the encoder's DispatchServerID.
            get {
                if (this.EncoderDevice == null) {
                    return null;
                }
                return this.EncoderDevice.DispatchServer;
            }
        }
        public string StoreServerID {
            get { return m_StoreServerID; }
            set { m_StoreServerID = value; }
        }
        public string ServerGroupID {
            get { return m_ServerGroupID; }
            set { m_ServerGroupID = value; }
        }
        /// <summary>
        /// 获取或设置存储服务器。
        /// </summary>
        public StoreServer StoreServer {
			get {
				// The primary store server is the first StoreRelation among the parents; with no
				// such relation the result is null.
				StoreRelation item = this.Parents.First<StoreRelation>();
				if (item != null) {
					return item.ParentDevice as StoreServer;
				}
				return null;
			}
            set {
				// Null removes every StoreRelation of this camera, including the backup ones, not
				// just the primary.
				if (value == null) {
					// The relations are copied into a list first so that Remove calls do not
					// change the sequence while it is being enumerated.
					var items = this.Parents.GetEnumerator<StoreRelation>();
					var items2 = new List<StoreRelation>();
					foreach(StoreRelation item in items) {
						items2.Add(item);
					}
					foreach(StoreRelation item in items2) {
						if (item != null) {
							item.Remove();
						}
					}
				}
				else {
					// An existing primary relation is moved rather than recreated: it leaves the
					// old server's Children, gets the new parent and is added to the new server's
					// Children, so the relation keeps its place among the parents.
					StoreRelation item = this.Parents.First<StoreRelation>();
					if (item != null) {
						if (item.ParentDevice != value) {
							item.ParentDevice.Children.Remove(item);
							item.ParentDevice = value;
							item.ParentDevice.Children.Add(item);
						}
					}
					else {
						// With no relation yet, constructing a StoreRelation with the server and
						// this camera is enough to link them; the new object is not kept here.
						new StoreRelation(value, this);
					}
				}
            }
        }
        /// <summary>
        /// 获取或设置备份存储服务器1。
        /// </summary>
        public StoreServer StoreServerBacker1 {
            get {
				// Backups are identified by position among the StoreRelation parents: index 0 is
				// the primary, index 1 the first backup, index 2 the second. For example, with
				// three relations this returns the parent of the second one.
				var items = this.Parents.GetEnumerator<StoreRelation>();
				var items2 = new List<StoreRelation>();
				foreach(StoreRelation item in items) {
					items2.Add(item);
				}
				if(items2.Count > 1 && items2[1] != null) {
					return items2[1].ParentDevice as StoreServer;
				}
				return null;
            }
            set {
				var items = this.Parents.GetEnumerator<StoreRelation>();
				var items2 = new List<StoreRelation>();
				foreach(StoreRelation item in items) {
					items2.Add(item);
				}
				// SaveValue does the actual work, slot 1 being the first backup.
				SaveValue(1, value);
            }
        }
		/// <summary>
		/// Replaces or removes the store relation at position no among the camera's StoreRelation
		/// parents. Null removes the relation at that position if there is one; a server equal to
		/// the current parent changes nothing; a position not yet filled gets a new relation
		/// appended.
		/// </summary>
		private void SaveValue(int no, StoreServer ss) {
				var items = this.Parents.GetEnumerator<StoreRelation>();
				var items2 = new List<StoreRelation>();
				foreach(StoreRelation item in items) {
					items2.Add(item);
				}
				if(ss == null) {
					if(items2.Count > no && items2[no] != null) {
						items2[no].Remove();
					}
				}
				else {
					if(items2.Count > no && items2[no] != null) {
						if(items2[no].ParentDevice != ss) {
							StoreRelation srb = null;
							// When the first backup is replaced while a second backup exists, the
							// second backup's relation is removed first and re-created after the
							// new one, so the creation order stays primary, first backup, second
							// backup and the positional getters still find each in its slot.
							if(no == 1 && items2.Count > 2) {
								srb = items2[2];
								srb.Remove();
							}
							items2[no].Remove();
							new StoreRelation(ss, this);
							if(srb != null) {
								new StoreRelation(srb.ParentDevice, srb.ChildDevice);
							}
						}
					}
					else {
						new StoreRelation(ss, this);
					}
				}
		}
        /// <summary>
        /// 获取或设置备份存储服务器2。
        /// </summary>
        public StoreServer StoreServerBacker2 {
            get {
				var items = this.Parents.GetEnumerator<StoreRelation>();
				var items2 = new List<StoreRelation>();
				foreach(StoreRelation item in items) {
					items2.Add(item);
				}
				// Same positional rule as StoreServerBacker1, reading index 2; fewer than three
				// relations gives null.
				if(items2.Count > 2 && items2[2] != null) {
					return items2[2].ParentDevice as StoreServer;
				}

				return null;
            }
            set {
				var items = this.Parents.GetEnumerator<StoreRelation>();
				var items2 = new List<StoreRelation>();
				foreach(StoreRelation item in items) {
					items2.Add(item);
				}
				SaveValue(2, value);
            }
        }
        /// <summary>
        /// 获取或设置编码号。
        /// </summary>
        public int AddressCode {
            get { return m_AddressCode; }
            // Values are clamped to the range 1 to 9999999; for example 0 is stored as 1 and
            // 12000000 as 9999999.
            set {
                m_AddressCode = value;
                if (m_AddressCode < 1) {
                    m_AddressCode = 1;
                }
                if (m_AddressCode > 9999999) {
                    m_AddressCode = 9999999;
                }
            }
        }
        /// <summary>
        /// Control commands are tied to the encoder the camera is attached to, so this simply
        /// returns EncoderDevice.
        /// </summary>
        private Device ControlDevice {
            get { return this.EncoderDevice; }
        }
        /// <summary>
        /// 获取或设置控制端口。
        /// </summary>
        public int ControlPort {
            get { return m_ControlPort; }
            // The clamp tests the incoming value, keeping the port in 1 to 64; for example -3 is
            // stored as 1 and 70 as 64.
            set {
                m_ControlPort = value;
                if (value < 1) {
                    m_ControlPort = 1;
                }
                if (value > 64) {
                    m_ControlPort = 64;
                }
            }
        }
        /// <summary>
        /// 获取或设置控制端口参数。
        /// </summary>
        public string ControlPortParam {
            get { return m_ControlPortParam; }
            set { m_ControlPortParam = value; }
        }
        /// <summary>
        /// 获取或设置预置位数量。
        /// </summary>
        public int PreControlCount {
            get { return m_PreControlCount; }
            // Preset count is kept between 1 and 999; a stored 0 loads as 1.
            set {
                m_PreControlCount = value;
                if (m_PreControlCount < 1) {
                    m_PreControlCount = 1;
                }
                if (m_PreControlCount > 999) {
                    m_PreControlCount = 999;
                }
            }
        }
        /// <summary>
        /// 获取或设置组播IP地址。
        /// </summary>
        public string MulticastAddress {
            get { return m_MulticastAddress; }
            set { m_MulticastAddress = value; }
        }
        /// <summary>
        /// 获取或设置组播端口。
        /// </summary>
        public int MulticastPort {
            get { return m_MulticastPort; }
            set { m_MulticastPort = value; }
        }
        /// <summary>
        /// 获取或设置控制协议类型。
        /// </summary>
        public ProtocolType ControlProtocolType {
            get { return m_ControlProtocolType; }
            set { m_ControlProtocolType = value; }
        }
        /// <summary>
        /// 获取或设置当前摄像头设备是否为客户端请求流标志
        /// </summary>
        public bool IsServerTransmit {
            get { return m_IsServerTransmit; }
            // CheckValid runs only when the flag really changes, so setting the same value again
            // does not re-evaluate the transport rules.
            set {
                if (m_IsServerTransmit != value) {
                    m_IsServerTransmit = value;
                    this.CheckValid();
                }
            }
        }
        /// <summary>
        /// Sets the two broken-rule flags, TCPRule and UDPRule, from the link model and the
        /// forwarding flag. TCP without forwarding breaks TCPRule unless the encoder type is
        /// Encoder5000SDK; UDP with forwarding breaks UDPRule; in every case the rule for the other
        /// transport is cleared, and any other link model clears both.
        /// </summary>
        private void CheckValid() {
            if (this.DeviceLinkModel == LinkModel.TCP) {
                //TCP模式下须选择转发（Encoder5000SDK除外）
                this.RuleBroken("UDPRule", false, "");//IsServerTransmit设置时会被调用
                if (this.IsServerTransmit == true) {
                    RuleBroken("TCPRule", false, "");
                }
                else {
                    // In TCP mode without forwarding, only Encoder5000SDK encoders pass the TCP
                    // rule. This reads EncoderDevice, which is assumed to be set here.
                    if(this.EncoderDevice.DeviceType == EncoderDevice.EncoderDeviceType.Encoder5000SDK) {
                        RuleBroken("TCPRule", false, "");
                    }
                    else {
                        RuleBroken("TCPRule", true, "TCP传输方式时只能选择转发.");
                    }
                }
            }
            else {
                // UDP is the reverse case of TCP: forwarding is what breaks the rule here.
                if (this.DeviceLinkModel == LinkModel.UDP) {
                    this.RuleBroken("TCPRule", false, "");
                    if (this.IsServerTransmit == true) {
                        this.RuleBroken("UDPRule", true, "UDP传输方式时不能选择转发.");
                    }
                    else {
                        this.RuleBroken("UDPRule", false, "");
                    }
                }
                else {
                    // Link models other than TCP and UDP carry no transport rule, so both flags
                    // are cleared.
                    this.RuleBroken("TCPRule", false, "");
                    this.RuleBroken("UDPRule", false, "");
                }
            }
        }
        /// <summary>
        /// 连接模式
        /// </summary>
        public LinkModel DeviceLinkModel {
            get {
                return m_DeviceLinkModel;
            }
            // As with IsServerTransmit, the rules are re-checked only on a real change; during
            // loading the forwarding flag is set first, so this check sees the loaded forwarding
            // value.
            set {
                if (m_DeviceLinkModel != value) {
                    this.m_DeviceLinkModel = value;
                    this.CheckValid();
                }
            }
        }
        /// <summary>
        /// 获取或者设置是否保持与编码器的归属企业相同
        /// </summary>
        public bool IsEnterpriseSameEncoder {
            get { return m_EnterpriseSame; }
            set { m_EnterpriseSame = value; }
        }

        /// <summary>
        /// 初始化对象属性。
        /// </summary>
        /// <returns>存储对象数据的数据行。</returns>
        protected override DataRow InternalInitProperties() {
            //基类初始化方法
            DataRow item = base.InternalInitProperties();
            //当前类初始化方法
            this.AddressCode = Convert.ToInt32(item["address"].ToString());
            this.Port = Convert.ToInt32(item["connect_port"].ToString());
            // Math.Abs turns a negative stored port into its positive value before the 1 to 64
            // clamp, so -5 becomes 5.
            this.ControlPort = Math.Abs(Convert.ToInt32(item["control_port"].ToString()));
            // Only "1" counts as controllable; InternalSave writes 2 for false, which loads back
            // as false here.
            this.IsControl = item["is_controlable"].ToString() == "1";
            this.IsServerTransmit = item["is_server_transmit"].ToString() == "1";
            // The numeric column is cast straight to LinkModel, and the setter re-runs CheckValid
            // if the value differs from the current one.
            this.DeviceLinkModel = (LinkModel)Convert.ToInt32(item["link_model"].ToString());
            this.MulticastAddress = item["multicast_addr"].ToString();
            this.MulticastPort = Convert.ToInt32(item["multicast_port"].ToString());
            this.ControlPortParam = item["port_param"].ToString();
            this.PreControlCount = Convert.ToInt32(item["pos_control"].ToString());
            // Only a value that Convert.ToInt32 rejects reaches the catch and falls back to
            // Pelco_D; a number that ProtocolType does not name is cast without error.
            try {
                this.ControlProtocolType = (ProtocolType)Convert.ToInt32(item["ptz_protocol"].ToString());
            }
            catch {
                LoggingService.Error(this.ID + ":的ControlProtocolType转换出错,[" + item["ptz_protocol"].ToString() + "]");
                this.ControlProtocolType = ProtocolType.Pelco_D;
            }

            // Known store servers are gathered from every item the module manager holds plus the
            // user's assigned and ghost devices, so the ID below can be resolved against all of
            // them.
            IDNameCollection<StoreServer> ssall = ModuleManager.Instance.GetAllItems<StoreServer>();
            ssall.AppendFrom<StoreServer>(ModuleManager.Instance.Context.User.AssignedDevices.GetItems<StoreServer>());
            ssall.AppendFrom<StoreServer>(ModuleManager.Instance.Context.User.GhostDevices.GetItems<StoreServer>());
            // A non-empty store_server_id in the row wins; only when it is missing or empty is the
            // server asked for the store of this encoder and port. When neither gives a value,
            // StoreServerID keeps whatever it held before.
            if (!Convert.IsDBNull(item["store_server_id"]) && !string.IsNullOrEmpty(item["store_server_id"].ToString())) {
                this.StoreServerID = item["store_server_id"].ToString();
            }
            else if (this.EncoderDevice != null) {
                // The query is keyed by the encoder ID and the camera's connect port, and only the
                // first result row is used.
                ProtocolBuilder builder = new ProtocolBuilder(50347);//外域查存储
                ProtocolNode nr = builder.CreateNode("IE_D_STORE_QUERY");
                nr.AddAttribute("encoder_id", this.EncoderDevice.ID);
                nr.AddAttribute("outport", this.Port);
                DataSet result = DataService.Proxy.ProcessToDataSet(builder.GetXML());
                if (result != null) {
                    DataTable table = result.Tables["IE_D_STORE_QUERY_RES"];
                    if (table != null && table.Rows.Count > 0) {
                        this.StoreServerID = table.Rows[0]["store_server_id"].ToString();
                    }
                }
            }
            // A store server ID that is not among the known servers gets a placeholder StoreServer
            // with that ID, refreshed and added to the user's ghost devices so that later loads
            // find it in the collection.
            if (!string.IsNullOrEmpty(this.StoreServerID)) {
                //已分配存储服务器, 但是自己没有关联, 这样用户不存在的情况下, 
                //会造成StoreServer属性取值时总是出错
                StoreServer ss = ssall[this.StoreServerID];
                // A failed Refresh is logged at Info level and the placeholder is still assigned,
                // keeping only its ID.
                if (ss == null) {
                    ss = new StoreServer();
                    ss.ID = this.StoreServerID;
                    try {
                        ss.Refresh();
                        //添加到特殊用户管理的设备列表中.
                        ModuleManager.Instance.Context.User.GhostDevices.Add(ss);
                    }
                    catch (Exception ex) {
                        LoggingService.Info("多极取存储服务器出错" + ex.ToString());
                    }
                }
                // Assigning through the StoreServer setter moves or creates the primary
                // StoreRelation rather than storing a field.
                this.StoreServer = ss;

            }
            else {
                // With no store server ID the setter removes every StoreRelation, backups
                // included.
                this.StoreServer = null;
            }
            // The type is looked up in the shared cached list by the trimmed device_type value,
            // which may trigger the server query the first time.
            this.DeviceType = CameraDeviceType.CameraDeviceTypes[item["device_type"].ToString().Trim()];
            return item;
        }
        /// <summary>
        /// Sends the delete request for this camera ID and then runs the base deletion; if the
        /// request throws, the base deletion is not reached.
        /// </summary>
        internal protected override void InternalDelete() {
            //////调用协议                    
            ProtocolBuilder builder = new ProtocolBuilder("50331");
            ProtocolNode node = builder.CreateNode("IE_D_CAMERA_DEVICE_DELETE");
            node.AddAttribute("camera_id", ID);
            DataSet result = DataService.Proxy.ProcessToDataSet(builder.GetXML());
            base.InternalDelete();
        }
        /// <summary>
        /// Sends every camera field in one save request, reads back the device ID the server
        /// assigns and then saves the backup store servers. The stored ID is replaced by the one in
        /// the first result row when such a row exists.
        /// </summary>
        protected internal override string InternalSave() {
            //////调用协议
            ProtocolBuilder builder = new ProtocolBuilder("50329");
            ProtocolNode node = builder.CreateNode("IE_D_CAMERA_DEVICE_SAVE");
            node.AddAttribute("device_id", this.ID);
            node.AddAttribute("device_name", this.Name);
            node.AddAttribute("office_id", this.ParentOffice.ID);
            node.AddAttribute("device_kind", this.DeviceKind);
            // The field is read directly so saving never triggers the lazy Refresh in DeviceType;
            // no type is sent as "0".
            node.AddAttribute("device_type", this.m_DeviceType == null ? "0" : this.m_DeviceType.ID);
            node.AddAttribute("device_use_state", Convert.ToInt32(this.DeviceUseState));
            node.AddAttribute("connect_mode", Convert.ToInt32(this.ConnectMode));
            node.AddAttribute("device_model", this.DeviceModel);
            node.AddAttribute("manufacture_id", this.Manufacture.ID);
            // Dates are sent as year-month-day text, for example 2020-03-15 stays "2020-03-15".
            node.AddAttribute("purchase_time", this.PurchaseTime.ToString("yyyy-MM-dd"));
            node.AddAttribute("use_time", this.UseTime.ToString("yyyy-MM-dd"));
            node.AddAttribute("use_years", this.UseYears);
            node.AddAttribute("install_site", this.InstallSite);
            node.AddAttribute("device_principal", this.Principal);
            node.AddAttribute("principal_tel", this.PrincipalPhone);
            node.AddAttribute("principal_email", this.PrincipalEmail);
            node.AddAttribute("x", this.Location.X);
            node.AddAttribute("y", this.Location.Y);
            node.AddAttribute("connect_device", this.EncoderDevice.ID);
            node.AddAttribute("connect_port", this.Port);
            node.AddAttribute("ptz_protocol", Convert.ToInt32(this.ControlProtocolType));
            node.AddAttribute("control_device", this.EncoderDevice.ID);

            node.AddAttribute("control_port", this.ControlPort);
            node.AddAttribute("port_param", this.ControlPortParam);
            node.AddAttribute("address", this.AddressCode);
            // Controllable is encoded as 1 for true and 2 for false, the form
            // InternalInitProperties reads back.
            node.AddAttribute("is_controlable", this.IsControl ? 1 : 2);
            node.AddAttribute("pos_control", this.PreControlCount);
            node.AddAttribute("link_model", Convert.ToInt32(this.DeviceLinkModel));
            // Prefers the dispatch server of the attached encoder and otherwise sends the
            // encoder's DispatchServerID.
            if (this.DispatchServer != null) {
                node.AddAttribute("dispatch_server_id", this.DispatchServer.ID);
            }
            else {
                node.AddAttribute("dispatch_server_id", this.EncoderDevice.DispatchServerID);//对应的编码器的备调
            }

            node.AddAttribute("multicast_addr", this.MulticastAddress);
            node.AddAttribute("dispatch_link_model", 0);
            if (this.Category != null) {
                node.AddAttribute("category_id", this.Category.ID);
            }
            else {
                node.AddAttribute("category_id", "0");
            }
            // For a new camera a non-empty ServerGroupID is sent in place of a store server;
            // otherwise 0 means no primary store server.
            if (IsNew && !string.IsNullOrEmpty(this.m_ServerGroupID)) {
                node.AddAttribute("store_server_id", m_ServerGroupID);
            }
            else if (StoreServer == null) {
                node.AddAttribute("store_server_id", 0);
            }
            else {
                node.AddAttribute("store_server_id", this.StoreServer.ID);
            }

            node.AddAttribute("is_server_transmit", IsServerTransmit == true ? 1 : 0);
            // The inheritance flag is sent only while the ID is still empty, which is the case
            // before the first save.
            if(this.ID=="") {
                node.AddAttribute("is_inheritace", IsEnterpriseSameEncoder == true ? 1 : 0);
            }
            DataSet result = DataService.Proxy.ProcessToDataSet(builder.GetXML());
            if (result != null) {
                DataTable table = result.Tables["IE_D_CAMERA_DEVICE_SAVE_RES"];
                if (table != null && table.Rows.Count > 0) {
                    string newID = table.Rows[0]["device_id"].ToString();
                    //赋值ID
                    this.ID = newID;
                    // A non-zero pre_alarm code is shown as an error message, but the save still
                    // goes on and the new ID is kept.
                    if (table.Columns.Contains("pre_alarm")) {
                        int preAlarm = Convert.ToInt32(table.Rows[0]["pre_alarm"].ToString());
                        if (preAlarm != 0) {
                            MessageService.ShowError(DataService.Proxy.GetErrorMessage(preAlarm));
                        }
                    }
                }
            }
            // Backup store servers are saved only after the ID has been updated from the reply.
            SaveExtendStoreServer();
            return ID;
        }
        /// <summary>
        /// 存储服务器的多域关系存储上面
        /// </summary>
        private void SaveExtendStoreServer() {
            // Runs only when the current user has IsInureBackupStoreServer set. It always sends
            // both backup slots, numbered 1 and 2 and keyed by encoder ID and port, sending an
            // empty ID for a slot with no server.
            if (ModuleManager.Instance.Context.User.IsInureBackupStoreServer) {
                ProtocolBuilder builder = new ProtocolBuilder(50257);
                ProtocolNode mn = builder.CreateNode("CAMERA_DEVICE_BACKSTORE_SAVE");
                mn.AddAttribute("encoder_id", this.EncoderDevice.ID);
                mn.AddAttribute("port", this.Port);

                ProtocolNode sn = mn.CreateNode("StoreServer");
                sn.AddAttribute("device_id", StoreServerBacker1 != null ? StoreServerBacker1.ID : "");
                sn.AddAttribute("device_no", 1);

                sn = mn.CreateNode("StoreServer");
                sn.AddAttribute("device_id", StoreServerBacker2 != null ? StoreServerBacker2.ID : "");
                sn.AddAttribute("device_no", 2);

                string protocolString = builder.GetXML();
                try {
                    DataSet result = DataService.Proxy.ProcessToDataSet(protocolString);
                    if (result != null) {
                        DataTable table = result.Tables["IE_RESULT"];
                        // The first IE_RESULT row carries the outcome; a non-zero code is turned
                        // into a message and shown.
                        int errCode = Convert.ToInt16(table.Rows[0]["ErrorCode"].ToString());
                        if (errCode != 0) {
                            MessageService.ShowError(DataService.Proxy.GetErrorMessage(errCode));
                        }
                    }
                }
                catch (Exception e) {
                    // Failures are logged and shown to the user but not rethrown, so InternalSave
                    // still returns the ID.
                    LoggingService.Error(e);
                    MessageService.ShowError(e.Message);
                }
            }
        }

        bool m_IsPlaying = false;
        /// <summary>
        /// Counts how many players currently report this camera as playing; IsPlaying follows it
        /// crossing between zero and one.
        /// </summary>
        int m_PlayCount = 0;
        /// <summary>
        /// 获取当前摄象头是否处于播放状态。
        /// </summary>
        public bool IsPlaying {
            get { return m_IsPlaying; }
        }
        /// <summary>
        /// Each true call adds one and each false call subtracts one, and IsPlaying with the
        /// PlayingChanged event changes only on a transition. For example, two starts give a count
        /// of 2 and one event; one stop leaves 1 and still playing; the second stop reaches 0,
        /// clears IsPlaying and raises the event again.
        /// </summary>
        void IUpdatePlayingState.UpdatePlayingState(bool playing) {
            if (playing) {
                m_PlayCount++;
            }
            else {
                m_PlayCount--;
            }
            if (m_IsPlaying != playing) {
                // The flag flips only when the count has just reached 0 while playing or just
                // reached 1 while stopped, so nested starts and stops do not fire extra events.
                if ((m_IsPlaying && m_PlayCount == 0) || (!m_IsPlaying && m_PlayCount == 1)) {
                    m_IsPlaying = playing;
                    if (this.PlayingChanged != null) {
                        PlayingChanged(this, EventArgs.Empty);
                    }
                }
            }
            // Extra stop calls would drive the count below zero; clamping keeps the next start
            // counted from 0.
            if (m_PlayCount < 0) {
                m_PlayCount = 0;
            }
            return;
        }
        /// <summary>
        /// 当IsPlaying属性值改变时触发。
        /// </summary>
        public event EventHandler<EventArgs> PlayingChanged;

        /// <summary>
        /// 表示预置位集合。
        /// </summary>
        public PreSetPositionCollection PreSetPositions {
            // The preset collection is created and refreshed on first access only; later reads
            // return the same instance.
            get {
                if (preSetPositions == null) {
                    preSetPositions = new PreSetPositionCollection(this);
                    preSetPositions.Refresh(true);
                }
                return preSetPositions;
            }
        }
        /// <summary>
        /// 使摄象头跳转到预置位。
        /// </summary>
        /// <param name="pos">预置位对象。</param>
        public void JumpToPreSetPosition(PreSetPosition pos) {
            // Sends a PTZ request for this camera with the preset ID as the first parameter,
            // addressing the camera by its ID without the route part and sending through the proxy
            // of the camera's route.
            ProtocolBuilder builder = new ProtocolBuilder(50601);
            ProtocolNode node = builder.CreateNode("IE_CAMERAID");
            node.AddAttribute("PUID", RouteService.IDWithoutRoute(this.ID));

            node = builder.CreateNode("IE_PTZ");
            node.AddAttribute("nOpId", "39");
            node.AddAttribute("nPara1", pos.ID);
            // The shared proxy's TimeOut is set to 0 for this call and restored in finally even
            // when the call throws; failures are only logged as warnings.
            int last = DataService.Proxy.TimeOut;
            DataService.Proxy.TimeOut = 0;
            try {
                DataService.GetProxy(this.IncludedRoute.RoutePath).ProcessToDataSet(builder.GetXML());
            }
            catch (System.Exception ex) {
                LoggingService.Warn(ex);
            }
            finally {
                DataService.Proxy.TimeOut = last;
            }
        }
        bool m_Captured;
        /// <summary>
        /// 获取或设置是否已被控制。
        /// </summary>
        public bool Captured {
            get { return m_Captured; }
            // The event fires only on a real change; the setter is also driven by Locked, so
            // locking and unlocking change Captured too.
            internal set {
                if (m_Captured != value) {
                    m_Captured = value;
                    if (this.CapturedChanged != null) {
                        this.CapturedChanged(this, EventArgs.Empty);
                    }
                }
            }
        }
        /// <summary>
        /// 当属性Captured改变时触发。
        /// </summary>
        public event EventHandler<EventArgs> CapturedChanged;
        /// <summary>
        /// 请求控制。
        /// </summary>
        /// <returns>是否控制成功。</returns>
        public bool Request() {
            // Asking again while already captured throws instead of sending a request.
            if (this.Captured) {
                throw new TORTAVIAException("已被控制,不能再申请控制.");
            }
            try {
                // GetDataSet either returns true or throws, so this path leaves Captured true and
                // returns true.
                this.Captured = this.GetDataSet(1);
                return this.Captured;
            }
            catch(TORTAVIAControlContestException ex) {
                // The contest exception reports which camera and user hold control; RequestFailed
                // is raised only when that camera is this one, and the method then returns false.
                if (ex.CameraDevice == this) {
                    EntityEventArgs<Role> e = new EntityEventArgs<Role>(ex.User);
                    if (this.RequestFailed != null) {
                        this.RequestFailed(this, e);
                    }
                }
            }
            catch (Exception ex) {
                // Any other failure is shown as a message and the method returns false.
                MessageService.ShowMessage(ex.Message);
            }
            return false;
        }
        /// <summary>
        /// 当请求控制失败时触发。
        /// </summary>
        public event EventHandler<EntityEventArgs<Role>> RequestFailed;
        /// <summary>
        /// 释放控制。
        /// </summary>
        /// <returns>是否释放成功。</returns>
        public bool Release() {
            // Releasing when not captured sends nothing and returns false.
            if (!this.Captured) {
                return false;
            }
            // Flag 2 is the release request; unlike Request, exceptions from GetDataSet are not
            // caught here and reach the caller.
            this.Captured = !this.GetDataSet(2);
            return !this.Captured;
        }

        bool m_Locked;
        /// <summary>
        /// 获取或设置是否已被锁定。
        /// </summary>
        public bool Locked {
            get { return m_Locked; }
            // Locked and Captured change together: locking captures the camera and unlocking
            // releases it, each raising its own event.
            internal set {
                if (m_Locked != value) {
                    m_Locked = value;
                    this.Captured = value;
                    if (this.LockedChanged != null) {
                        this.LockedChanged(this, EventArgs.Empty);
                    }
                }
            }
        }
        /// <summary>
        /// 当属性Locked发生改变时触发。
        /// </summary>
        public event EventHandler<EventArgs> LockedChanged;
        /// <summary>
        /// 申请锁定。
        /// </summary>
        /// <returns>是否申请成功。</returns>
        public bool Lock() {
            // Same flow as Request with flag 3; a contest held by another user raises LockFailed
            // instead of RequestFailed.
            if (this.Locked) {
                throw new TORTAVIAException("已被锁定,不能再申请锁定.");
            }
            try {
                this.Locked = this.GetDataSet(3);
                return this.Locked;
            }
            catch(TORTAVIAControlContestException ex) {
                if (ex.CameraDevice == this) {
                    EntityEventArgs<Role> e = new EntityEventArgs<Role>(ex.User);
                    if (this.LockFailed != null) {
                        this.LockFailed(this, e);
                    }
                }
            }
            catch (Exception ex) {
                MessageService.ShowMessage(ex.Message);
            }
            return false;
        }
        /// <summary>
        /// 当申请锁定摄像头失败时触发。
        /// </summary>
        public event EventHandler<EntityEventArgs<Role>> LockFailed;
        /// <summary>
        /// 解除锁定。
        /// </summary>
        /// <returns>是否解锁成功</returns>
        public bool UnLock() {
            // Unlocking when not locked returns false without a request; otherwise flag 4 is sent,
            // and clearing Locked also clears Captured.
            if (!this.Locked) {
                return false;
            }
            this.Locked = !this.GetDataSet(4);
            return !this.Locked;
        }

        /// <summary>
        /// 当控制被剥夺时触发。
        /// </summary>
        public event EventHandler<KickedEventArgs> Kicked;

        /// <summary>
        /// Raises Kicked with the given arguments when at least one handler is attached.
        /// </summary>
        internal void RaiseKickedEvent(KickedEventArgs kickedEventArgs) {
            if (this.Kicked != null) {
                this.Kicked(this, kickedEventArgs);
            }
        }
        /// <summary>
        /// 向服务器发送协议。
        /// </summary>
        /// <param name="i">请求代码。</param>
        /// <returns>返回false表示操作失败；返回true表示操作成功。</returns>
        private bool GetDataSet(int i) {
            // Sends the control request with flag i, which the callers use as 1 request, 2
            // release, 3 lock and 4 unlock. ErrorCode "0" returns true, "1" throws a contest
            // exception built from the IE_CAMERAID table, and any other code throws with the
            // formatted message, so false is never returned.
            ProtocolBuilder builder = new ProtocolBuilder(50605);
            ProtocolNode node = builder.CreateNode("IE_CAMERAID");
            node.AddAttribute("camera_id", RouteService.IDWithoutRoute(this.ID));
            // For a camera reached through a neighbor route the route's login ID and name are
            // sent; in every other case the current user's are used.
            if (this.IncludedRoute != null && this.IncludedRoute.CmsType == CmsRelation.NEIGHBOR) {
                node.AddAttribute("user_id", this.IncludedRoute.LoginID);
                node.AddAttribute("user_name", this.IncludedRoute.LoginName);
            }
            else {
                node.AddAttribute("user_id", ModuleManager.Instance.Context.User.ID);
                node.AddAttribute("user_name", ModuleManager.Instance.Context.User.Name);
            }
            node.AddAttribute("flag", i);

            string xml = DataService.GetProxy(this.IncludedRoute.RoutePath).ProcessToString(builder.GetXML());

            DataSet ds = new DataSet();
            StringReader stream = new StringReader(xml);
            try {
                // A reply that fails to parse as XML is passed once through DLL.FixProtocol and
                // parsed again; if the second parse fails, its exception propagates.
                ds.ReadXml(stream);
            }
            catch (XmlException) {
                LoggingService.Error("发现解码有乱码的协议,正在进行修正......");
                LoggingService.Info(xml);
                xml = DLL.FixProtocol(xml);
                stream = new StringReader(xml);
                ds.ReadXml(stream);
                LoggingService.Info("修正完成.");
            }
            DataTable table = ds.Tables["IE_RESULT"];
            DataRow row = table.Rows[0];
            if (row["ErrorCode"].ToString().Trim() == "0") {
                return true;
            }
            else {
                if (row["ErrorCode"].ToString().Trim() == "1") {
                    // The holder's camera ID is converted back to a routed ID before the exception
                    // is built, so comparing ex.CameraDevice with this camera in Request and Lock
                    // can match.
                    if (ds.Tables["IE_CAMERAID"].Rows.Count > 0) {
                        DataRow r = ds.Tables["IE_CAMERAID"].Rows[0];
                        r["camera_id"] = RouteService.IDWithRoute(r["camera_id"].ToString(), this.IncludedRoute);
                    }
                    throw new TORTAVIAControlContestException(ds.Tables["IE_CAMERAID"]);
                }
                else {
                    // The error code is parsed as an integer, formatted into a message and thrown
                    // as a general exception.
                    string msg = CommonModuleDLL.FormatMsg(int.Parse(row["ErrorCode"].ToString().Trim()));
                    throw new TORTAVIAException(msg);
                }
            }
        }

        /// <summary>
        /// 获取当前用户对于当前摄像头的权限。
        /// </summary>
        public Permission Permission {
            // Computed on every read through GetPermission; nothing is cached.
            get { return this.GetPermission(); }
        }

        /// <summary>
        /// The explicit interface member forwards to the class's own GetAuthorityByString.
        /// </summary>
        bool IAuthorityControl.GetAuthorityByString(string controlstring) {
            return this.GetAuthorityByString(controlstring);
        }

    }
}
