/*
 * Models a user group and its per-device permissions, loading and saving them through protocol
 * messages sent to the data service. A null m_ForeignRoute sends every request to
 * DataService.Proxy, otherwise to the proxy for that route's RoutePath. Customers and
 * DeviceAuthorities load lazily on first read, and InnerRefreshDeviceAuthorities builds one
 * DeviceAuthority per visible device with a seven-character flag string. Changing a flag marks the
 * entry and its Group dirty, and UpdateDeviceAuthorities sends only dirty entries before clearing
 * those marks. Creation, rename, state change and deletion each send their own protocol message.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using ICSharpCode.Core;

using TORTAVIA.NetView.Module.Collection;
using TORTAVIA.NetView.Proxy;

namespace TORTAVIA.NetView.Module.Entity
{
    [DefaultUIInfo("TORTAVIA.NetView.Utility", "TORTAVIA.NetView.Utility.Base.DefaultUIInfo.GroupUIInfo")]
    public class Group : BaseItem, IState
    {
        #region 字段
        Role m_ParentRole;                                                              // 所属的角色
        /// <summary>
        /// Null means the group belongs to the local domain; when set, every request goes through
        /// this route's RoutePath and device IDs are matched in their RouteService.IDWithoutRoute
        /// form.
        /// </summary>
        Route m_ForeignRoute;                                                           // 所属的路由
        /// <summary>
        /// Stays null until Customers is first read; IsCustomersInitialized tests exactly this.
        /// </summary>
        IDNameCollection<CommonCustomer> m_Customers;                                   // 所有客户
        /// <summary>
        /// Null until DeviceAuthorities or RefreshDeviceAuthorities creates it;
        /// InnerRefreshDeviceAuthorities calls Clear on it, so it must exist before that call.
        /// </summary>
        DeviceAuthorityList m_DeviceAuthorities;                                        // 对每个设备的权限
        string m_Name;                                                                  // 用户组的名称
        /// <summary>
        /// Set by the Name setter only when an existing name is replaced, and cleared once
        /// InternalSave has sent the rename.
        /// </summary>
        bool m_NameChanged;                                                             // 名称是否已经改变
        #endregion

        #region 属性
        /// <summary>
        /// 获取或设置所属的角色对象。
        /// </summary>
        public Role ParentRole
        {
            get { return m_ParentRole; }
            internal set { m_ParentRole = value; }
        }

        /// <summary>
        /// 获取或设置所属的路由。
        /// </summary>
        public Route ForeignRoute
        {
            get { return m_ForeignRoute; }
            set { m_ForeignRoute = value; }
        }

        /// <summary>
        /// 判断当前用户组中的客户列表是否已经被初始化过。
        /// </summary>
        public bool IsCustomersInitialized
        {
            // Reads the field directly, so checking it never triggers the server query that
            // Customers performs.
            get { return m_Customers != null; }
        }

        /// <summary>
        /// 获取当前用户组中所有客户。
        /// </summary>
        public IDNameCollection<CommonCustomer> Customers
        {
            get
            {
                // The query runs only on the first read; later reads return the same collection
                // without contacting the server.
                if (m_Customers == null)
                {
                    // 构成请求用户组查询的协议包消息
                    ProtocolBuilder pb = new ProtocolBuilder(50013);
                    ProtocolNode node = pb.CreateNode("IE_USER_QUERY");
                    node.AddAttribute("user_group_id", this.ID);
                    node.AddAttribute("user_name", "");

                    // 发送请求
                    DataSet dsResult = null;
                    // Chooses the local proxy when there is no foreign route, otherwise the proxy
                    // for that route's path; the same choice recurs in every request of this
                    // class.
                    if (m_ForeignRoute == null)
                        dsResult = DataService.Proxy.ProcessToDataSet(pb.GetXML());
                    else
                        dsResult = DataService.GetProxy(m_ForeignRoute.RoutePath).ProcessToDataSet(pb.GetXML());

                    // 根据结果生成客户对象
                    m_Customers = new IDNameCollection<CommonCustomer>();
                    if (dsResult != null)
                    {
                        DataTable dtCustomers = dsResult.Tables["IE_USER"];
                        if (dtCustomers != null)
                        {
                            CommonCustomer customer;
                            // Each IE_USER row becomes a CommonCustomer tied to this group;
                            // numeric columns go through Convert.ToInt32 on their string form, so
                            // a non-numeric value throws FormatException, and user_state "1" for
                            // example becomes (State)1.
                            foreach (DataRow dr in dtCustomers.Rows)
                            {
                                customer = new CommonCustomer();
                                customer.ID = dr["user_id"].ToString();
                                customer.Name = dr["user_name"].ToString();
                                customer.Group = this;
                                customer.Level = Convert.ToInt32(dr["user_level"].ToString());
                                customer.LoginCount = Convert.ToInt32(dr["login_count"].ToString());
                                customer.State = (State)Convert.ToInt32(dr["user_state"].ToString());

                                // 如果包含邮箱和电话信息，将其添加到客户对象中
                                if (dtCustomers.Columns.Contains("email") && dtCustomers.Columns.Contains("phone"))
                                {
                                    customer.Email = dr["email"].ToString();
                                    customer.Phone = dr["phone"].ToString();
                                }

                                customer.LoginType = (LoginType)Convert.ToInt32(dr["login_client_type"].ToString());
                                customer.AuthorityType = (AuthorityType)Convert.ToInt32(dr["authen_type"].ToString());
                                customer.ValidDays = Convert.ToInt32(dr["iValidTime"].ToString());
                            }
                        }
                    }
                }

                return m_Customers;
            }
        }

        /// <summary>
        /// 获取用户组对每个设备的权限。
        /// </summary>
        public DeviceAuthorityList DeviceAuthorities
        {
            get
            {
                // The first read creates the list and fills it from the server;
                // RefreshDeviceAuthorities reloads it later on demand.
                if (m_DeviceAuthorities == null)
                {
                    m_DeviceAuthorities = new DeviceAuthorityList();
                    InnerRefreshDeviceAuthorities();
                }

                return m_DeviceAuthorities;
            }
        }

        /// <summary>
        /// Rebuilds m_DeviceAuthorities from the server's privilege rows and the set of devices
        /// visible in this group's domain; callers must create the list beforehand.
        /// </summary>
        private void InnerRefreshDeviceAuthorities()
        {
            // 构成请求用户权限的协议包
            // 此协议包既用于本域，又用于外域。
            ProtocolBuilder pb = new ProtocolBuilder(50029);
            ProtocolNode node = pb.CreateNode("IE_DEVICE_QUERY");
            node.AddAttribute("login_user_id", this.ID);
            node.AddAttribute("flag", 1);       // 设备类型为摄像头

            DataSet dsReturned = null;
            if (m_ForeignRoute == null)
            {
                dsReturned = DataService.Proxy.ProcessToDataSet(pb.GetXML());
                LoggingService.Info("Read all device authorities in local domain.");
            }
            else
            {
                dsReturned = DataService.GetProxy(m_ForeignRoute.RoutePath).ProcessToDataSet(pb.GetXML());
                LoggingService.Info("Read all device authorities in foreign domain, " + m_ForeignRoute.RoutePath);
            }

            // 在当前域中，获取所有设备
            m_DeviceAuthorities.Clear();
            ICollection<Device> listDevices;
            // The local domain uses every Device held by ModuleManager; a foreign domain walks the
            // route's office tree, and with no RootOffice the device list stays empty, giving no
            // authorities.
            if (m_ForeignRoute == null)
                listDevices = ModuleManager.Instance.GetAllItems<Device>();
            else
            {
                listDevices = new List<Device>();

                // 如果是外域
                if (m_ForeignRoute.RootOffice != null)
                    GetDevicesInOffice(m_ForeignRoute.RootOffice, listDevices);
            }

            // 生成设备权限列表
            if (dsReturned != null)
            {
                DataTable dtDevicePrize = dsReturned.Tables["IE_USER_DEVICE"];

                // Every device gets exactly one entry; a device with no matching IE_USER_DEVICE
                // row, or a reply without that table, gets "0000000", which leaves all flag
                // properties false.
                foreach (Device device in listDevices)
                {
                    DeviceAuthority da = new DeviceAuthority();
                    da.Device = device;
                    da.Group = this;
                    // GetRow returns null for a null table, so a reply missing IE_USER_DEVICE
                    // falls through to the all-zero string.
                    DataRow dr = GetRow(dtDevicePrize, device.ID);
                    if (dr != null)
                        da.AuthorityString = dr["privilege_flag"].ToString();
                    else
                        da.AuthorityString = "0000000";
                    m_DeviceAuthorities.Add(da);
                }
            }
            else
            {
                // With no DataSet returned, every device still gets an entry with all flags off,
                // so the list always mirrors the device set.
                foreach (Device device in listDevices)
                {
                    DeviceAuthority da = new DeviceAuthority();
                    da.Device = device;
                    da.Group = this;
                    da.AuthorityString = "0000000";
                    m_DeviceAuthorities.Add(da);
                }
            }
        }

        /// <summary>
        /// Public reload: creates the list if needed, then replaces its contents with fresh server
        /// data, so unsaved flag edits on the old entries no longer appear in the list.
        /// </summary>
        public void RefreshDeviceAuthorities()
        {
            if(m_DeviceAuthorities == null)
                m_DeviceAuthorities = new DeviceAuthorityList();
            InnerRefreshDeviceAuthorities();
        }

        /// <summary>
        /// Depth-first collection: appends this office's own devices, then recurses into each child
        /// office, all into the one shared devices collection.
        /// </summary>
        private void GetDevicesInOffice(Office o, ICollection<Device> devices)
        {
            // 获取办公室中的所有设备
            ICollection<Device> listDevices = o.Items.GetItems<Device>();
            foreach (Device device in listDevices)
            {
                devices.Add(device);
            }

            // 获取办公室中的所有子办公室
            foreach (Office office in o.GetAllChildOffice())
            {
                // A null child office ends the loop, so no later children of this office are
                // visited.
                if (office == null)
                    break;

                GetDevicesInOffice(office, devices);
            }
        }

        /// <summary>
        /// Returns the first row whose device_id equals the given ID; a null table or no match
        /// returns null, which the caller turns into "0000000".
        /// </summary>
        private DataRow GetRow(DataTable dt, string id)
        {
            if (dt == null)
                return null;

            // For a foreign route the server's device_id is compared against the ID after
            // RouteService.IDWithoutRoute, the same form UpdateDeviceAuthorities sends back.
            bool isForeign = (m_ForeignRoute != null);
            foreach (DataRow dr in dt.Rows)
            {
                if (!isForeign)
                {
                    if (dr["device_id"].ToString() == id)
                        return dr;
                }
                else
                {
                    if (dr["device_id"].ToString() == RouteService.IDWithoutRoute(id))
                        return dr;
                }
            }

            return null;
        }

        /// <summary>
        /// 获取或设置用户组的状态。
        /// </summary>
        public State State
        {
            get { return m_State; }
            set { m_State = value; }
        }

        /// <summary>
        /// New groups start Active until set otherwise.
        /// </summary>
        State m_State = State.Active;   // 用户组的状态

        /// <summary>
        /// Persists the group: a new group is created on the server and the ID it assigns is
        /// returned, a null reply raising TORTAVIAException; an existing group only sends a rename
        /// when the name changed, and returns "".
        /// </summary>
        protected internal override string InternalSave()
        {
            base.InternalSave();
            // 如果这是一个新建的数据项
            if (IsNew)
            {
                // 处理新建用户组请求
                ProtocolBuilder pb = new ProtocolBuilder(50023);
                // Creation sends the current login user's ID and the name, with no user_group_id.
                ProtocolNode node = pb.CreateNode("IE_USER_GROUP_ADD");
                node.AddAttribute("login_user_id", ModuleManager.Instance.Context.User.ID);
                node.AddAttribute("user_group_name", this.Name);

                DataSet ds = null;
                if (m_ForeignRoute == null)
                    ds = DataService.Proxy.ProcessToDataSet(pb.GetXML());
                else
                    ds = DataService.GetProxy(m_ForeignRoute.RoutePath).ProcessToDataSet(pb.GetXML());

                // 对服务器端返回的结果进行处理
                if (ds != null)
                {
                    // The new group ID is read from the first row of the IE_USER_GROUP_ADD_RES
                    // table.
                    DataTable dt = ds.Tables["IE_USER_GROUP_ADD_RES"];
                    return dt.Rows[0]["user_group_id"].ToString();
                }
                else
                    throw new TORTAVIAException("New_User_Group operation has not returned a group ID");
            }
            else
            {
                // 如果不是一个新建的用户组

                // 处理修改用户组名称的请求
                if (m_NameChanged)
                {
                    // A rename reuses the creation message (50023, IE_USER_GROUP_ADD) but adds
                    // user_group_id, which is what sets it apart from creation.
                    ProtocolBuilder pb = new ProtocolBuilder(50023);
                    ProtocolNode node = pb.CreateNode("IE_USER_GROUP_ADD");
                    node.AddAttribute("login_user_id", ModuleManager.Instance.Context.User.ID);
                    node.AddAttribute("user_group_name", this.Name);
                    node.AddAttribute("user_group_id", this.ID);

                    if (m_ForeignRoute == null)
                        DataService.Proxy.ProcessToDataSet(pb.GetXML());
                    else
                        DataService.GetProxy(m_ForeignRoute.RoutePath).ProcessToDataSet(pb.GetXML());

                    // Reset only after sending, so a later save does not resend the rename unless
                    // Name changes again.
                    m_NameChanged = false;
                }
            }

            return "";
        }

        /// <summary>
        /// 获取或设置用户组的名称。
        /// </summary>
        [RollBack(true)]
        public override string Name
        {
            get { return m_Name; }
            // Only a real change counts, and the first assignment from null does not flag a
            // rename: null to "A" leaves m_NameChanged false, then "A" to "B" sets it true.
            set
            {
                // 如果值有变化
                if (m_Name != value)
                {
                    // 如果不是新建用户组（Name != null）
                    if (m_Name != null)
                        m_NameChanged = true;

                    m_Name = value;
                }
            }
        }

        /// <summary>
        /// Deletes the group's customers, then sends the group delete, removes the group from its
        /// owner's Groups list and ends with the base deletion.
        /// </summary>
        protected internal override void InternalDelete()
        {
            // 删除此用户组下的所有客户
            while (Customers.Count > 0)
            {
                // Always deletes index 0, so the loop ends only if each Delete removes that
                // customer from Customers; the first read of Customers may trigger its server
                // load.
                Customers[0].Delete();
            }

            ProtocolBuilder pb = new ProtocolBuilder(50027);
            pb.CreateNode("IE_USER_GROUP_DELETE").AddAttribute("user_group_id", this.ID);

            // 发送删除请求
            if (m_ForeignRoute == null)
            {
                DataService.Proxy.ProcessToDataSet(pb.GetXML());
                // Local groups are removed from ParentRole.Groups and foreign ones from
                // ForeignRoute.Groups, so the matching owner must be set before deletion.
                ParentRole.Groups.Remove(this);
            }
            else
            {
                DataService.GetProxy(m_ForeignRoute.RoutePath).ProcessToDataSet(pb.GetXML());
                ForeignRoute.Groups.Remove(this);
            }
            // Base deletion runs last, after the server request and the removal from the owner's
            // list.
            base.InternalDelete();
        }

        /// <summary>
        /// 在当前用户组中创建一个普通的客户对象。
        /// </summary>
        /// <returns></returns>
        public CommonCustomer CreateCommonCustomer()
        {
            // Creates a customer linked to this group and adds it to the parent role's Customers
            // when a role is set; nothing is sent to the server here.
            CommonCustomer c = new CommonCustomer();
            c.Group = this;
            if (this.ParentRole != null)
                ParentRole.Customers.Add(c);

            return c;
        }

        /// <summary>
        /// 更新用户组的状态。
        /// </summary>
        /// <param name="state"></param>
        public void UpdateState(State state)
        {
            // Sends a request only when the state actually differs; setting the State property
            // directly sends nothing.
            if (this.State != state)
            {
                this.State = state;
                ChangeState();
            }
        }

        /// <summary>
        /// Sends the group's new state as the numeric value of State in the action attribute, then
        /// raises OnItemUpdated so listeners see the change.
        /// </summary>
        private void ChangeState()
        {
            // 构成更改状态所需的协议包
            ProtocolBuilder pb = new ProtocolBuilder(50097);
            ProtocolNode node = pb.CreateNode("IE_S_USER_STOP");
            node.AddAttribute("login_user_id", ModuleManager.Instance.Context.User.ID);
            node.AddAttribute("id", this.ID);
            node.AddAttribute("type", 2);   // 需要总是是2
            node.AddAttribute("action", Convert.ToInt32(this.State));

            // 发送更改状态的请求
            if (m_ForeignRoute == null)
                DataService.Proxy.ProcessToDataSet(pb.GetXML());
            else
                DataService.GetProxy(m_ForeignRoute.RoutePath).ProcessToDataSet(pb.GetXML());

            // 触发"数据项状态已经改变"事件
            OnItemUpdated();
        }

        /// <summary>
        /// Saves permission edits: only when the group is dirty, it sends one IE_DEVICE_PRIVILEGE
        /// child per dirty DeviceAuthority, then clears all dirty marks and raises OnItemUpdated.
        /// </summary>
        public void UpdateDeviceAuthorities()
        {
            if (this.IsDirty)
            {
                // 构成更改权限所需的协议包
                ProtocolBuilder pb = new ProtocolBuilder(50025);
                ProtocolNode node = pb.CreateNode("IE_USER_GROUP_MODIFY");
                node.AddAttribute("user_group_id", this.ID);

                // Reading DeviceAuthorities loads the list first if it was never read; an entry is
                // included only when its Dirty flag is set, with the device ID in
                // RouteService.IDWithoutRoute form.
                foreach (DeviceAuthority da in this.DeviceAuthorities)
                {
                    if (da.Dirty)
                    {
                        ProtocolNode childNode = node.CreateNode("IE_DEVICE_PRIVILEGE");
                        childNode.AddAttribute("device_id", RouteService.IDWithoutRoute(da.Device.ID));
                        childNode.AddAttribute("privilege_flag", da.AuthorityString);
                    }
                }

                // 发送更改权限的请求
                if (m_ForeignRoute == null)
                {
                    DataService.Proxy.ProcessToDataSet(pb.GetXML());
                    LoggingService.Info("Save device authority in local domain.");
                }
                else
                {
                    DataService.GetProxy(m_ForeignRoute.RoutePath).ProcessToDataSet(pb.GetXML());
                    LoggingService.Info("Save device authority in foreign domain, " + m_ForeignRoute.RoutePath);
                }

                // The group and entry marks are cleared after sending whatever the reply holds,
                // since the result of ProcessToDataSet is not inspected.
                this.IsDirty = false;

                // 设置DeviceAuthorities中的Dirty标记
                foreach (DeviceAuthority da in this.DeviceAuthorities)
                {
                    if (da.Dirty)
                        da.Dirty = false;
                }

                // 触发"数据项状态已经改变"事件
                OnItemUpdated();
            }
        }
        #endregion
    }

    /// <summary>
    /// One group's permission on one device, held as a list of flag characters at fixed positions;
    /// changing a flag through a property marks the entry and its group dirty.
    /// </summary>
    public class DeviceAuthority : EditableObject
    {
        #region 字段
        /// <summary>
        /// True while this entry holds a change not yet sent; UpdateDeviceAuthorities clears it.
        /// </summary>
        bool m_Dirty;                                                       // 是否被改变
        Group m_Group;                                                      // 所属的用户组对象
        Device m_Device;                                                    // 权限设置针对的设备对象
        #endregion

        #region 属性
        /// <summary>
        /// 获取是否所属的对象已经被修改过。
        /// </summary>
        public bool Dirty
        {
            get { return m_Dirty; }
            internal set
            {
                // Setting true also sets Group.IsDirty, so Group must be assigned first; setting
                // false leaves the group's mark unchanged.
                if (m_Dirty != value)
                {
                    if (value == true)
                        Group.IsDirty = true;

                    m_Dirty = value;
                }
            }
        }

        /// <summary>
        /// 获取所属的用户组对象。
        /// </summary>
        public Group Group
        {
            get { return m_Group; }
            internal set { m_Group = value; }
        }

        /// <summary>
        /// 获取设备权限列表所属的的设备对象。
        /// </summary>
        public Device Device
        {
            get { return m_Device; }
            internal set { m_Device = value; }
        }

        /// <summary>
        /// Starts empty, so the flag properties index out of range until AuthorityString has been
        /// set.
        /// </summary>
        private IList<char> m_AuthorityChars = new List<char>();
        /// <summary>
        /// 获取或设置权限的字符串表示方法。
        /// 设置将会改变对应字符属性的值，如Browse、Control等。
        /// </summary>
        public string AuthorityString
        {
            get
            {
                // Joins the characters in order; for example '1','1' followed by five '0' gives
                // "1100000".
                StringBuilder sb = new StringBuilder();
                foreach (char c in m_AuthorityChars)
                    sb.Append(c);
                return sb.ToString();
            }
            internal set
            {
                // Replaces all characters with those of value, then pads with '0' up to seven:
                // "11" becomes "1100000", while a string longer than seven is kept whole.
                m_AuthorityChars.Clear();
                for (int i = 0; i < value.Length; i++)
                {
                    m_AuthorityChars.Add(value[i]);
                }

                if (value.Length < 7)
                {
                    for (int i = value.Length; i < 7; i++)
                    {
                        m_AuthorityChars.Add('0');
                    }
                }
            }
        }

        /// <summary>
        /// 预览权限。
        /// </summary>
        public bool Browse
        {
            // Position 0 is Browse, 1 Control, 3 Query, 4 DownLoad, 5 Config and 6 AdvConfig;
            // position 2 has no property here and keeps whatever AuthorityString gave it.
            get { return m_AuthorityChars[0] == '1'; }
            set
            {
                // Only a real change marks the entry dirty, and Dirty is set before the character
                // is written.
                if (this.Browse != value)
                {
                    this.Dirty = true;
                    m_AuthorityChars[0] = value == true ? '1' : '0';
                }
            }
        }

        /// <summary>
        /// 摇镜头控制权限。
        /// </summary>
        public bool Control
        {
            get
            {
                return m_AuthorityChars[1] == '1';
            }
            set
            {
                // Same pattern as Browse, on position 1.
                if (this.Control != value)
                {
                    this.Dirty = true;
                    m_AuthorityChars[1] = value == true ? '1' : '0';
                }
            }
        }

        /// <summary>
        /// 设备状态查询权限。
        /// </summary>
        public bool Query
        {
            get { return m_AuthorityChars[3] == '1'; }
            set
            {
                // Same pattern, on position 3.
                if (this.Query != value)
                {
                    this.Dirty = true;
                    m_AuthorityChars[3] = value == true ? '1' : '0';
                }
            }
        }

        /// <summary>
        /// 下载文件权限。
        /// </summary>
        public bool DownLoad
        {
            get { return m_AuthorityChars[4] == '1'; }
            set
            {
                // Same pattern, on position 4.
                if (this.DownLoad != value)
                {
                    this.Dirty = true;
                    m_AuthorityChars[4] = value == true ? '1' : '0';
                }
            }
        }

        /// <summary>
        /// 状态配置权限。
        /// </summary>
        public bool Config
        {
            get { return m_AuthorityChars[5] == '1'; }
            set
            {
                // Same pattern, on position 5.
                if (this.Config != value)
                {
                    this.Dirty = true;
                    m_AuthorityChars[5] = value == true ? '1' : '0';
                }
            }
        }

        /// <summary>
        /// 高级状态配置权限。
        /// </summary>
        public bool AdvConfig
        {
            get { return m_AuthorityChars[6] == '1'; }
            set
            {
                // Same pattern, on position 6, the last of the seven padded positions.
                if (this.AdvConfig != value)
                {
                    this.Dirty = true;
                    m_AuthorityChars[6] = value == true ? '1' : '0';
                }
            }
        }
        #endregion
    }
}
