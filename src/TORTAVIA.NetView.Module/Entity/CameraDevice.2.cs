/*
 * Camera entity that loads its settings from a data row, saves and deletes them through XML
 * protocol requests, and tracks its store-server links and its control, lock and playing state.
 * Store servers are held as StoreRelation entries among Parents, and their order sets their role:
 * the first is the primary, the second is backup 1 and the third is backup 2.
 * InternalInitProperties resolves the primary from a column, a server query or a newly built ghost
 * device. InternalSave writes the camera and then calls SaveExtendStoreServer for the backups.
 * Request, Release, Lock and UnLock each send a flag through GetDataSet, and state changes raise
 * the matching events.
 */
using System;
using System.Xml;
using System.IO;
using System.Data;
using System.Collections.Generic;
using TORTAVIA.NetView.Module.Collection;
using TORTAVIA.NetView.Module.Util;
using TORTAVIA.NetView.Proxy;
using ICSharpCode.Core;
using TORTAVIA.NetView.Proxy.DllImport;
using TORTAVIA.NetView.Module.Recording;

namespace TORTAVIA.NetView.Module.Entity
{
    /// <summary>
    /// Camera attached to an encoder. The constructor sets DeviceKind to 4, and InternalSave sends
    /// that value as device_kind.
    /// </summary>
    [DefaultUIInfo("TORTAVIA.NetView.Utility", "TORTAVIA.NetView.Utility.Base.DefaultUIInfo.CameraDeviceUIInfo")]
    [TORTAVIA.NetView.Proxy.PropertyBag("/PropertyBags/CameraDevice")]
    [DefaultEditor("TORTAVIA.NetView.Utility", "TORTAVIA.NetView.Utility.DefaultEditor.CameraDeviceEditForm")]
    public class CameraDevice : EncoderChildrenDevice, TORTAVIA.NetView.Module.Entity.IUpdatePlayingState, IControlContest, IAuthorityControl,IIDName
    {
        /// <summary>
        /// Kept between 1 and 9999999 by the AddressCode setter, so the default of 1 is already at
        /// the lower bound.
        /// </summary>
        int m_AddressCode = 1;
        bool m_IsControl;
        int m_ControlPort = 1;
        /// <summary>
        /// Default text for ControlPortParam. It is sent unchanged as port_param on save and
        /// replaced by the port_param column on load.
        /// </summary>
        string m_ControlPortParam = "9600,none,8,1";
        int m_PreControlCount = 99;
        string m_StoreServerID;
        string m_ServerGroupID;
        StoreServer m_StoreServerBack1;
        StoreServer m_StoreServerBacker2;
        string m_MulticastAddress;
        int m_MulticastPort = 1;
        ProtocolType m_ControlProtocolType;
        /// <summary>
        /// Defaults to true. The property setter runs CheckValid only when the value actually
        /// changes.
        /// </summary>
        bool m_IsServerTransmit = true;
        LinkModel m_DeviceLinkModel;
        bool m_EnterpriseSame;
        bool m_IsPlaying;
        /// <summary>
        /// 码流状态改变事件
        /// </summary>
        public event EventHandler<System.EventArgs> PlayingChanged;
        /// <summary>
        /// Created and filled on first read of PreSetPositions, then reused.
        /// </summary>
        PreSetPositionCollection preSetPositions;
        /// <summary>
        /// Backing value for Captured. Lock and UnLock also change it through the Locked setter.
        /// </summary>
        bool m_Captured;
        /// <summary>
        /// 是否被控制状态改变事件
        /// </summary>
        public event EventHandler<System.EventArgs> CapturedChanged;
        /// <summary>
        /// 控制失败事件
        /// </summary>
        public event EventHandler<EntityEventArgs<Role>> RequestFailed;
        /// <summary>
        /// Backing value for Locked. Every change made through the setter is mirrored into
        /// Captured.
        /// </summary>
        bool m_Locked;
        /// <summary>
        /// 是否被锁定状态改变事件
        /// </summary>
        public event EventHandler<System.EventArgs> LockedChanged;
        /// <summary>
        /// 锁定失败事件
        /// </summary>
        public event EventHandler<EntityEventArgs<Role>> LockFailed;
        /// <summary>
        /// 被踢出事件返回用户信息
        /// </summary>
        public event EventHandler<KickedEventArgs> Kicked;

        public CameraDevice()
        {
            DeviceKind = 4;
        }

        public bool IsControl
        {
            get { return m_IsControl; }
            set { m_IsControl = value; }
        }

        /// <summary>
        /// Returns the encoder's dispatch server, or null when the camera has no encoder.
        /// InternalSave then falls back to EncoderDevice.DispatchServerID.
        /// </summary>
        public DispatchServer DispatchServer
        {
            get
            {
                if (EncoderDevice == null)
                {
                    return null;
                }
                
                return EncoderDevice.DispatchServer;

            }
        }

        /// <summary>
        /// Filled by InternalInitProperties, either from the store_server_id column or from the
        /// store query result.
        /// </summary>
        internal string StoreServerID
        {
            get { return m_StoreServerID; }
            set { m_StoreServerID = value; }
        }
        /// <summary>
        /// 一体机的ServerID
        /// </summary>
        public string ServerGroupID
        {
            get { return m_ServerGroupID; }

            set { m_ServerGroupID = value; }
        }
        /// <summary>
        /// 存储服务器与camera是一对一的关系
        /// </summary>
        public StoreServer StoreServer
        {
            // The primary store server is the ParentDevice of the first StoreRelation in Parents.
            // The getter returns null when there is no StoreRelation or when that parent is not a
            // StoreServer.
            get
            {
                StoreRelation storeRelation = Parents.First<StoreRelation>();
                if (storeRelation != null)
                {
                    return storeRelation.ParentDevice as StoreServer;
                }
                return null;
            }
            // Assigning null removes every StoreRelation, so both backups are dropped along with
            // the primary. A non-null value retargets the first relation if one exists; otherwise
            // a new StoreRelation of value and this camera is created.
            set
            {
                if (value == null)
                {
                    // The relations are copied into a list first, so Remove is not called while
                    // Parents is still being enumerated.
                    IEnumerable<StoreRelation> enumerable = Parents.GetEnumerator<StoreRelation>();
                    IList<StoreRelation> store = new List<StoreRelation>();

                    foreach (StoreRelation parent in enumerable)
                    {
                        store.Add(parent);
                    }
                    foreach (StoreRelation parent in store)
                    {
                        if (parent != null)
                        {
                            parent.Remove();

                        }
                    }
                    return;
                }
                else
                {
                    StoreRelation storeRelation = Parents.First<StoreRelation>();
                    if (storeRelation != null)
                    {
                        if (storeRelation.ParentDevice != value)
                        {
                            storeRelation.ParentDevice = value;
                        }
                        return;
                    }
                }
                new StoreRelation(value, this);

            }
        }
        /// <summary>
        /// 第一备用
        /// </summary>
        public StoreServer StoreServerBacker1
        {
            // Backup 1 is the second StoreRelation (index 1). The getter returns null when fewer
            // than two relations exist.
            get
            {
                IEnumerable<StoreRelation> enumerable = Parents.GetEnumerator<StoreRelation>();
                IList<StoreRelation> store = new List<StoreRelation>();


                foreach (StoreRelation parent in enumerable)
                {
                    store.Add(parent);
                }
                if (store.Count > 1 && store[1] != null)
                {
                    return store[1].ParentDevice as StoreServer;
                }
                return null;
            }
            set
            {

                IEnumerable<StoreRelation> enumerable = Parents.GetEnumerator<StoreRelation>();
                IList<StoreRelation> store = new List<StoreRelation>();


                foreach (StoreRelation parent in enumerable)
                {
                    store.Add(parent);
                }
                // The slot number passed here is the index into the ordered StoreRelation list.
                SaveValue(1, value);



            }
        }

        /// <summary>
        /// Sets the store relation at position no, where 1 is backup 1 and 2 is backup 2. A null ss
        /// removes the relation at that position if it exists. If the relation points to another
        /// server, it is replaced by a new StoreRelation. If there is no relation at that position,
        /// a new one is created.
        /// </summary>
        private void SaveValue(int no, StoreServer ss)
        {
            IEnumerable<StoreRelation> enumerable = Parents.GetEnumerator<StoreRelation>();
            IList<StoreRelation> store = new List<StoreRelation>();

            foreach (StoreRelation parent in enumerable)
            {
                store.Add(parent);
            }
            if (ss == null)
            {

                if (store.Count > no && store[no] != null)
                {
                    store[no].Remove();
                }
                return;
            }
            // When the same server is already set at this position, nothing changes.
            if (store.Count > no && store[no] != null)
            {
                if (store[no].ParentDevice != ss)
                {
                    //判断是第一存储服务器，则判断是否存在第二存储服务器关系，存在则删除
                    IDeviceRelation DRelation = null;
                    // Replacing backup 1 detaches backup 2 first and adds it back afterwards, so
                    // it comes after the new relation. Example: Parents [A, B, C] with
                    // SaveValue(1, D) removes C and B, creates D, then adds C, giving [A, D, C].
                    if (no == 1)
                    {
                        if (store.Count > 2)
                        {
                            DRelation = store[2];
                            DRelation.Remove();
                        }
                    }
                    store[no].Remove();

                    new StoreRelation(ss, this);

                    if (DRelation != null)
                        Parents.Add(DRelation);
                }
                return;
            }


            new StoreRelation(ss, this);
        }



        /// <summary>
        /// 第二备用
        /// </summary>
        public StoreServer StoreServerBacker2
        {
            // Backup 2 is the third StoreRelation (index 2). The getter returns null when fewer
            // than three relations exist.
            get
            {
                IEnumerable<StoreRelation> enumerable = Parents.GetEnumerator<StoreRelation>();
                IList<StoreRelation> store = new List<StoreRelation>();


                foreach (StoreRelation parent in enumerable)
                {
                    store.Add(parent);
                }
                if (store.Count > 2 && store[2] != null)
                {
                    return store[2].ParentDevice as StoreServer;
                }
                return null;

            }
            set
            {

                IEnumerable<StoreRelation> enumerable = Parents.GetEnumerator<StoreRelation>();
                IList<StoreRelation> store = new List<StoreRelation>();


                foreach (StoreRelation parent in enumerable)
                {
                    store.Add(parent);
                }
                SaveValue(2, value);

            }
        }

        /// <summary>
        /// 设备的GB2312的原始编码。
        /// </summary>
        public int AddressCode
        {
            get { return m_AddressCode; }
            // Values outside the range are clamped, not rejected. For example, 0 becomes 1 and
            // 12345678 becomes 9999999.
            set
            {
                m_AddressCode = value;
                if (m_AddressCode < 1)
                {
                    m_AddressCode = 1;
                }
                if (m_AddressCode > 9999999)
                {
                    m_AddressCode = 9999999;
                }
            }
        }

        Device ControlDevice
        {
            get
            {
                return EncoderDevice;
            }
        }

        public int ControlPort
        {
            get { return m_ControlPort; }
            // The range is clamped to 1 through 64. For example, -3 becomes 1 and 70 becomes 64.
            // InternalInitProperties passes Math.Abs of the stored value, so a stored -5 loads as
            // 5.
            set
            {
                m_ControlPort = value;
                if (value < 1)
                {
                    m_ControlPort = 1;
                }
                if (value > 64)
                {
                    m_ControlPort = 64;
                }
            }
        }

        public string ControlPortParam
        {
            get { return m_ControlPortParam; }
            set { m_ControlPortParam = value; }
        }

        public int PreControlCount
        {
            get
            {
                return m_PreControlCount;
            }
            // The range is clamped to 1 through 999. For example, 0 becomes 1 and 1500 becomes
            // 999.
            set
            {
                m_PreControlCount = value;
                if (m_PreControlCount < 1)
                {
                    m_PreControlCount = 1;
                }
                if (m_PreControlCount > 999)
                {
                    m_PreControlCount = 999;
                }
            }
        }
        /// <summary>
        /// 组播地址,固定为224.x.x.x
        /// </summary>
        public string MulticastAddress
        {
            get { return m_MulticastAddress; }
            set { m_MulticastAddress = value; }
        }

        public int MulticastPort
        {
            get { return m_MulticastPort; }
            set { m_MulticastPort = value; }
        }

        public ProtocolType ControlProtocolType
        {
            get { return m_ControlProtocolType; }
            set { m_ControlProtocolType = value; }
        }

        public bool IsServerTransmit
        {
            get { return m_IsServerTransmit; }
            set
            {
                if (m_IsServerTransmit != value)
                {
                    m_IsServerTransmit = value;
                    CheckValid();
                }
            }
        }
        /// <summary>
        /// Sets or clears the TCPRule and UDPRule broken-rule flags from the link model and
        /// IsServerTransmit. Under TCP, server forwarding is required unless the encoder type is
        /// Encoder5000SDK. Under UDP, forwarding is not allowed. Any other model clears both rules.
        /// The TCP branch with forwarding off reads EncoderDevice.DeviceType, so an encoder must be
        /// set by then.
        /// </summary>
        void CheckValid()
        {
            // Each branch first clears the rule of the other link model, so at most one of the two
            // rules stays broken.
            if (DeviceLinkModel == LinkModel.TCP)
            {
                RuleBroken("UDPRule", false, "");
                if (IsServerTransmit)
                {
                    RuleBroken("TCPRule", false, "");
                }
                else if (EncoderDevice.DeviceType == TORTAVIA.NetView.Module.Entity.EncoderDevice.EncoderDeviceType.Encoder5000SDK)
                {
                    RuleBroken("TCPRule", false, "");
                }
                else
                {
                    RuleBroken("TCPRule", true, "TCP传输方式时只能选择转发.");
                }
            }
            else if (DeviceLinkModel == LinkModel.UDP)
            {
                RuleBroken("TCPRule", false, "");
                if (IsServerTransmit)
                {
                    RuleBroken("UDPRule", true, "UDP传输方式时不能选择转发.");
                }
                else
                {
                    RuleBroken("UDPRule", false, "");
                }
            }
            else
            {
                RuleBroken("TCPRule", false, "");
                RuleBroken("UDPRule", false, "");
            }
        }
        public LinkModel DeviceLinkModel
        {
            get { return m_DeviceLinkModel; }
            // Changing the link model re-runs CheckValid, just as changing IsServerTransmit does.
            set
            {
                if (m_DeviceLinkModel != value)
                {
                    m_DeviceLinkModel = value;
                    CheckValid();
                }
            }
        }

        public bool IsEnterpriseSameEncoder
        {
            get { return m_EnterpriseSame; }
            set { m_EnterpriseSame = value; }
        }

        /// <summary>
        /// Copies the camera's columns from the base row into the properties. The setters apply
        /// their clamping and rule checks as the values are assigned. Convert.ToInt32 throws on a
        /// non-numeric value in any of these columns except ptz_protocol, whose failure is caught.
        /// </summary>
        protected override DataRow InternalInitProperties()
        {
            DataRow row = base.InternalInitProperties();
            
            AddressCode = Convert.ToInt32(row["address"].ToString());
            Port = Convert.ToInt32(row["connect_port"].ToString());
            ControlPort = Math.Abs(Convert.ToInt32(row["control_port"].ToString()));
            // Only "1" loads as true. InternalSave writes 2 for false, which also loads back as
            // false.
            IsControl = (row["is_controlable"].ToString() == "1");
            IsServerTransmit = (row["is_server_transmit"].ToString() == "1");
            DeviceLinkModel = (LinkModel)(Convert.ToInt32(row["link_model"].ToString()));
            MulticastAddress = row["multicast_addr"].ToString();
            MulticastPort = Convert.ToInt32(row["multicast_port"].ToString());
            ControlPortParam = row["port_param"].ToString();
            PreControlCount = Convert.ToInt32(row["pos_control"].ToString());
            try
            {
                // The cast itself does not check the value, so an integer with no named
                // ProtocolType member is accepted. Only a conversion failure, such as an empty or
                // non-numeric column, reaches the catch, which logs it and falls back to Pelco_D.
                ControlProtocolType = (ProtocolType)(Convert.ToInt32(row["ptz_protocol"].ToString()));
            }
            catch
            {
                ICSharpCode.Core.LoggingService.Error(this.ID + ":的ControlProtocolType转换出错,[" + row["ptz_protocol"].ToString() + "]");
                ControlProtocolType = TORTAVIA.NetView.Module.Entity.CameraDevice.ProtocolType.Pelco_D;
            }
            

            // Store servers are gathered from all items plus the user's assigned and ghost
            // devices, so the lookup by ID below searches all three sources.
            IDNameCollection<StoreServer> allStoreServerFrom = ModuleManager.Instance.GetAllItems<StoreServer>();
            allStoreServerFrom.AppendFrom<StoreServer>(ModuleManager.Instance.Context.User.AssignedDevices.GetItems<StoreServer>());
            allStoreServerFrom.AppendFrom<StoreServer>(ModuleManager.Instance.Context.User.GhostDevices.GetItems<StoreServer>());


            // The column value is used when it exists and holds a value; otherwise the store
            // server is queried below.
            if (row.Table.Columns.Contains("store_server_id") && row["store_server_id"] != DBNull.Value)
            {
                StoreServerID = row["store_server_id"].ToString();
            }
            else if (this.EncoderDevice != null)
            {
                // This fallback runs only when the column is missing or null and an encoder
                // exists. It asks the server for the store server bound to this encoder and output
                // port. If no row comes back, StoreServerID stays as it was.
                ProtocolBuilder builder = new ProtocolBuilder(50347);
                ProtocolNode node = builder.CreateNode("IE_D_STORE_QUERY");
                node.AddAttribute("encoder_id", this.EncoderDevice.ID);
                node.AddAttribute("outport", this.Port);
                DataSet set = DataService.Proxy.ProcessToDataSet(builder.GetXML());
                if (set != null)
                {
                    DataTable table = set.Tables["IE_D_STORE_QUERY_RES"];
                    if ((table != null) && (table.Rows.Count > 0))
                    {
                        StoreServerID = table.Rows[0]["store_server_id"].ToString();
                    }
                }
            }
            if (!string.IsNullOrEmpty(StoreServerID))
            {
                StoreServer storeServer = allStoreServerFrom[StoreServerID];
                // An ID that matches no known store server becomes a new StoreServer with that ID.
                // It is refreshed and added to GhostDevices. If Refresh throws, the error is
                // logged and the unrefreshed object is still assigned below, without being added
                // to GhostDevices.
                if (storeServer == null)
                {
                    storeServer = new StoreServer();
                    storeServer.ID = StoreServerID;
                    try
                    {
                        storeServer.Refresh();
                        ModuleManager.Instance.Context.User.GhostDevices.Add(storeServer);
                    }
                    catch (Exception ex)
                    {
                        ICSharpCode.Core.LoggingService.Info("多极取存储服务器出错" + ex.ToString());
                    }

                }
                StoreServer = storeServer;
            }
            else
            {
                // With no ID, assigning null removes every store relation, the backups included.
                StoreServer = null;
            }

            return row;
            
        }

        protected internal override void InternalDelete()
        {
            // The delete request is sent before base.InternalDelete runs, and its result is not
            // checked.
            ProtocolBuilder builder = new ProtocolBuilder("50331");
            builder.CreateNode("IE_D_CAMERA_DEVICE_DELETE").AddAttribute("camera_id", this.ID);
            DataService.Proxy.ProcessToDataSet(builder.GetXML());

            base.InternalDelete();
        }

        /// <summary>
        /// Builds the save request from the current properties and sends it. It then takes the
        /// device ID from the response and saves the backup store servers. EncoderDevice,
        /// ParentOffice and Manufacture are dereferenced without null checks, so all three must be
        /// set.
        /// </summary>
        protected internal override string InternalSave()
        {

            ProtocolBuilder protocolBuilder = new ProtocolBuilder("50329");
            ProtocolNode saveNode = protocolBuilder.CreateNode("IE_D_CAMERA_DEVICE_SAVE");

            saveNode.AddAttribute("device_id", this.ID);
            saveNode.AddAttribute("device_name", this.Name);
            saveNode.AddAttribute("office_id", this.ParentOffice.ID);
            saveNode.AddAttribute("device_kind", this.DeviceKind);
            saveNode.AddAttribute("device_type", 0);
            saveNode.AddAttribute("device_use_state", Convert.ToInt32(this.DeviceUseState));
            saveNode.AddAttribute("connect_mode", Convert.ToInt32(this.ConnectMode));
            saveNode.AddAttribute("device_model", this.DeviceModel);
            saveNode.AddAttribute("manufacture_id", this.Manufacture.ID);
            saveNode.AddAttribute("purchase_time", this.PurchaseTime.ToString("yyyy-MM-dd"));
            saveNode.AddAttribute("use_time", this.UseTime.ToString("yyyy-MM-dd"));
            saveNode.AddAttribute("use_years", this.UseYears);
            saveNode.AddAttribute("install_site", this.InstallSite);
            saveNode.AddAttribute("device_principal", this.Principal);
            saveNode.AddAttribute("principal_tel", this.PrincipalPhone);
            saveNode.AddAttribute("principal_email", this.PrincipalEmail);
            saveNode.AddAttribute("x", this.Location.X);
            saveNode.AddAttribute("y", this.Location.Y);

            saveNode.AddAttribute("connect_device", this.EncoderDevice.ID);
            saveNode.AddAttribute("connect_port", this.Port);

            saveNode.AddAttribute("ptz_protocol", Convert.ToInt32(this.ControlProtocolType));

            saveNode.AddAttribute("control_device", this.EncoderDevice.ID);
            saveNode.AddAttribute("control_port", this.ControlPort);
            saveNode.AddAttribute("port_param", this.ControlPortParam);
            saveNode.AddAttribute("address", this.AddressCode);
            // This field is written as 1 or 2, while is_server_transmit below is written as 1 or
            // 0. On load, only "1" counts as true for either field.
            saveNode.AddAttribute("is_controlable", IsControl ? 1 : 2);
            saveNode.AddAttribute("pos_control", this.PreControlCount);
            saveNode.AddAttribute("link_model", Convert.ToInt32(this.DeviceLinkModel));
            if (DispatchServer != null)
            {
                saveNode.AddAttribute("dispatch_server_id", DispatchServer.ID);
            }
            else
            {
                saveNode.AddAttribute("dispatch_server_id", EncoderDevice.DispatchServerID);
            }

           

            saveNode.AddAttribute("multicast_addr", this.MulticastAddress);
            saveNode.AddAttribute("dispatch_link_model", 0); 
            if (Category != null)
            {
                saveNode.AddAttribute("category_id", Category.ID);
            }
            else
            {
                saveNode.AddAttribute("category_id", "0");
            }

            // store server id
            // 0 - no store server
            if (IsNew && !string.IsNullOrEmpty(m_ServerGroupID))
            {
                saveNode.AddAttribute("store_server_id", m_ServerGroupID);
            }
            else if (StoreServer == null)
            {
                saveNode.AddAttribute("store_server_id", 0);
            }
            else
            {
                saveNode.AddAttribute("store_server_id", StoreServer.ID);
            }

            saveNode.AddAttribute("is_server_transmit", IsServerTransmit ? 1 : 0);
            // is_inheritace is added only when ID is the empty string.
            if (ID == "")
            {
                saveNode.AddAttribute("is_inheritace", IsEnterpriseSameEncoder ? 1 : 0);

            }

            DataSet set = DataService.Proxy.ProcessToDataSet(protocolBuilder.GetXML());
            if (set != null)
            {
                DataTable table = set.Tables["IE_D_CAMERA_DEVICE_SAVE_RES"];
                if ((table != null) && (table.Rows.Count > 0))
                {
                    string deviceID = table.Rows[0]["device_id"].ToString();
                    this.ID = deviceID;
                    // A non-zero pre_alarm only shows an error message. The new ID is kept, and
                    // the backup save below still runs.
                    if (table.Columns.Contains("pre_alarm"))
                    {
                        int fail = Convert.ToInt32(table.Rows[0]["pre_alarm"].ToString());

                        if (fail != 0)
                        {

                            MessageService.ShowError(DataService.Proxy.GetErrorMessage(fail));
                        }
                    }

                }
            }

            // This runs whether or not the save response contained a row.
            SaveExtendStoreServer();
            return ID;

        }

        /// <summary>
        /// Sends both backup slots, numbered 1 and 2, in a single request, and only when the user's
        /// IsInureBackupStoreServer flag is set. An empty slot is sent with an empty device_id. A
        /// non-zero ErrorCode is shown to the user. Any exception, including a missing IE_RESULT
        /// table, is logged and shown but not rethrown.
        /// </summary>
        private void SaveExtendStoreServer()
        {
            if (ModuleManager.Instance.Context.User.IsInureBackupStoreServer)
            {
                //编辑备用存储服务器
                ProtocolBuilder levelFourProtocolBuilder = new ProtocolBuilder("50257");
                ProtocolNode deviceInfoNodelevel = levelFourProtocolBuilder.CreateNode("CAMERA_DEVICE_BACKSTORE_SAVE");
                deviceInfoNodelevel.AddAttribute("encoder_id", this.EncoderDevice.ID);
                deviceInfoNodelevel.AddAttribute("port", this.Port);
                ProtocolNode routeNode1 = deviceInfoNodelevel.CreateNode("StoreServer");
                routeNode1.AddAttribute("device_id", this.StoreServerBacker1 != null ? this.StoreServerBacker1.ID : "");
                routeNode1.AddAttribute("device_no", 1);
                ProtocolNode routeNodelevel2 = deviceInfoNodelevel.CreateNode("StoreServer");
                routeNodelevel2.AddAttribute("device_id", this.StoreServerBacker2 != null ? this.StoreServerBacker2.ID : "");
                routeNodelevel2.AddAttribute("device_no", 2);
                string strSendMsg = levelFourProtocolBuilder.GetXML();
                try
                {
                    DataSet levelFourProtocolDataSet = DataService.Proxy.ProcessToDataSet(strSendMsg);
                    if (levelFourProtocolDataSet != null)
                    {
                        DataTable resultTableLevel = levelFourProtocolDataSet.Tables["IE_RESULT"];
                        Int16 errorCode = Convert.ToInt16(resultTableLevel.Rows[0]["ErrorCode"].ToString());
                        if (errorCode != 0)
                        {
                            MessageService.ShowError(DataService.Proxy.GetErrorMessage(errorCode));
                        }
                    }
                }
                catch (Exception ex)
                {
                    LoggingService.Error(ex);
                    MessageService.ShowError(ex.Message);
                }
            }
        }

        //接口IUpdatePlayingState实现开始

        public bool IsPlaying
        {
            get { return m_IsPlaying; }
        }

        /// <summary>
        /// Raises PlayingChanged only when the state actually changes, so repeated reports of the
        /// same state are silent.
        /// </summary>
        void IUpdatePlayingState.UpdatePlayingState(bool playing)
        {
            if (m_IsPlaying != playing)
            {
                m_IsPlaying = playing;
                if (this.PlayingChanged != null)
                {
                    this.PlayingChanged(this, System.EventArgs.Empty);
                }
            }
        }

        //接口IUpdatePlayingState实现结束

        /// <summary>
        /// 获得摄像机所具备的预置位信息集合。
        /// </summary>
        public PreSetPositionCollection PreSetPositions
        {
            // The collection is loaded once, with a forced refresh, on first read. Later reads
            // return the cached collection without asking the server again.
            get
            {
                if (preSetPositions == null)
                {
                    preSetPositions = new PreSetPositionCollection(this);

                    preSetPositions.Refresh(true);
                }

                return preSetPositions;
            }
        }


        /// <summary>
        /// The proxy's TimeOut is set to 0 for this one request and restored in finally, even if
        /// the call throws. Exceptions are logged as warnings and not rethrown, so the caller gets
        /// no sign of failure.
        /// </summary>
        public void JumpToPreSetPosition(PreSetPosition pos)
        {
            ProtocolBuilder builder = new ProtocolBuilder("50601");
            ProtocolNode camNode = builder.CreateNode("IE_CAMERAID");
            camNode.AddAttribute("PUID", ID);

            ProtocolNode ptzNode = builder.CreateNode("IE_PTZ");
            ptzNode.AddAttribute("nOpId", "39");
            ptzNode.AddAttribute("nPara1", pos.ID);

            int oldTimeOut = DataService.Proxy.TimeOut;
            DataService.Proxy.TimeOut = 0;
            try
            {
                DataService.Proxy.ProcessToDataSet(builder.GetXML());
            }
            catch (System.Exception e) { ICSharpCode.Core.LoggingService.Warn(e); }
            finally { DataService.Proxy.TimeOut = oldTimeOut; }
        }

        #region IControlContest Members

        /// <summary>
        /// 是否被控制端操作
        /// </summary>
        public bool Captured
        {
            get
            {
                return m_Captured;
            }
            // CapturedChanged fires only when the value changes.
            internal set
            {
                if (m_Captured != value)
                {
                    m_Captured = value;
                    if (CapturedChanged != null)
                    {
                        CapturedChanged(this, EventArgs.Empty);
                    }
                }
            }
        }
        /// <summary>
        /// 获取控制信息.
        /// </summary>
        /// <returns>操作成功返回true,否则返回false.</returns>
        public bool Request()
        {
            if (Captured)
            {
                throw new TORTAVIAException("已被控制,不能再申请控制.");
            }

            try
            {
                Captured = GetDataSet(1);
                return Captured;
            }
            catch (TORTAVIAControlContestException ex)
            {
                if (ex.CameraDevice == this)
                {
                    EntityEventArgs<Role> eventArgs = new EntityEventArgs<Role>(ex.User);
                    if (RequestFailed != null)
                    {
                        RequestFailed(this, eventArgs);
                    }
                }
            }
            catch (Exception exp)
            {
                MessageService.ShowMessage(exp.Message);
            }
            return false;
        }
        /// <summary>
        /// 放弃控制信息
        /// </summary>
        /// <returns>放弃成功返回true,否则返回false.</returns>
        public bool Release()
        {
            if (!Captured)
            {
                return false;
            }
            Captured = !GetDataSet(2);
            return (!Captured);
        }

        /// <summary>
        /// 是否被锁定
        /// </summary>
        public bool Locked
        {
            get
            {
                return m_Locked;
            }
            // Setting Locked also sets Captured, so CapturedChanged fires before LockedChanged.
            // Unlocking therefore also clears Captured.
            internal set
            {
                if (m_Locked != value)
                {
                    m_Locked = value;
                    Captured = value;
                    if (LockedChanged != null)
                    {
                        LockedChanged(this, EventArgs.Empty);
                    }
                }
            }
        }
        /// <summary>
        /// 获取锁定信息 
        /// </summary>
        /// <returns>锁定成功返回true,否则返回false.</returns>
        public bool Lock()
        {
            if (Locked)
            {
                throw new TORTAVIAException("已被锁定,不能再申请锁定.");
            }
            try
            {
                Locked = GetDataSet(3);
                return Locked;
            }
            catch (TORTAVIAControlContestException ex)
            {
                if (ex.CameraDevice == this)
                {   
                    EntityEventArgs<Role> eventArgs = new EntityEventArgs<Role>(ex.User);
                    if (LockFailed != null)
                    {
                        LockFailed(this,eventArgs);
                    }
                }
            }
            catch (Exception exp)
            {
                MessageService.ShowMessage(exp.Message);
            }
            return false;
        }
        /// <summary>
        /// 解除锁定
        /// </summary>
        /// <returns>解除锁定成功返回true,否则返回false.</returns>
        public bool UnLock()
        {
            if (!Locked)
            {
                return false;
            }
            Locked = !GetDataSet(4);
            return (!Locked);
        }

        #endregion      
        internal void RaiseKickedEvent(KickedEventArgs kickedEventArgs)
        {
            if (Kicked != null)
            {
                Kicked(this, kickedEventArgs);
            }
        }
        /// <summary>
        /// Sends the control request with camera_id stripped of its route. The user fields come
        /// from the route's login when the route is a NEIGHBOR, and from the current user
        /// otherwise. The request goes through the route's proxy when a route exists. The method
        /// never returns false: ErrorCode "0" returns true, "1" throws a control-contest exception,
        /// and any other value throws.
        /// </summary>
        bool GetDataSet(int i)
        {
            ProtocolBuilder builder = new ProtocolBuilder(50605);
            ProtocolNode item = builder.CreateNode("IE_CAMERAID");
            item.AddAttribute("camera_id", RouteService.IDWithoutRoute(ID));
            if (IncludedRoute != null && IncludedRoute.CmsType == CmsRelation.NEIGHBOR)
            {
                item.AddAttribute("user_id", IncludedRoute.LoginID);
                item.AddAttribute("user_name", IncludedRoute.LoginName);
            }
            else
            {
                item.AddAttribute("user_id", ModuleManager.Instance.Context.User.ID);
                item.AddAttribute("user_name", ModuleManager.Instance.Context.User.Name);
            }
       
            item.AddAttribute("flag", i);
            // Without a route the default proxy is used.
            string sXML = IncludedRoute != null ? DataService.GetProxy(IncludedRoute.RoutePath).ProcessToString(builder.GetXML()) : DataService.Proxy.ProcessToString(builder.GetXML());
            DataSet set = new DataSet();
            StringReader sr = new StringReader(sXML);
            try
            {
                set.ReadXml(sr);
            }
            catch (System.Xml.XmlException )
            {
                ICSharpCode.Core.LoggingService.Error("发现解码有乱码的协议,正在进行修正......");
                ICSharpCode.Core.LoggingService.Info(sXML);
                sXML = DLL.FixProtocol(sXML);
                sr = new StringReader(sXML);
                set.ReadXml(sr);
                ICSharpCode.Core.LoggingService.Info("修正完成.");
            }
            DataTable table = set.Tables["IE_RESULT"];
            DataRow row = table.Rows[0];
            if (row["ErrorCode"].ToString().Trim() == "0")
            {
                return true;
            }
            else if (row["ErrorCode"].ToString().Trim() == "1")
            {
                // The reported camera ID gets the route added back with IDWithRoute before the
                // exception is built from the IE_CAMERAID table.
                if (set.Tables["IE_CAMERAID"].Rows.Count > 0)
                {
                    DataRow row1 = set.Tables["IE_CAMERAID"].Rows[0];
                    row1["camera_id"] = RouteService.IDWithRoute(row1["camera_id"].ToString(), IncludedRoute);
                }
                throw new TORTAVIAControlContestException(set.Tables["IE_CAMERAID"]);
            }
            throw new TORTAVIAException("50605协议返回值超出预期.");
        }



        /// <summary>
        /// Stored as its integer value in the ptz_protocol column. Pelco_D is the fallback when
        /// loading fails.
        /// </summary>
        public enum ProtocolType
        {
            TORTAVIA_DCB = 3,
            Pelco_D = 1,
            Pelco_P = 2,
            Samsung=7,
        }
        public Permission Permission
        {
            get
            {
             return this.GetPermission();
            }
        }

        #region IAuthorityControl 成员
        /// <summary>
        /// The explicit interface member forwards to GetAuthorityByString.
        /// </summary>
        bool IAuthorityControl.GetAuthorityByString(string controlstring)
        {
            return GetAuthorityByString(controlstring);
        }

        #endregion
    }
}
