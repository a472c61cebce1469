using System;
using System.Collections.Generic;
using System.Text;
using System.Data;

using TORTAVIA.NetView.Proxy;
using System.Security.Principal;
using ICSharpCode.Core;

using TORTAVIA.NetView.Module.Attribute;
using System.Collections;

namespace TORTAVIA.NetView.Module.Entity
{
    /// <summary>
    /// 代表一个维护客户端的用户
    /// </summary>
    [PropertyBag("/PropertyBags/PlatformUser")]
    [DefaultUIInfo("TORTAVIA.NetView.Utility", "TORTAVIA.NetView.Utility.Base.DefaultUIInfo.PlatformUserUIInfo")]
    [DefaultEditor("TORTAVIA.NetView.Utility", "TORTAVIA.NetView.Utility.DefaultEditor.PlatformUserEditForm")]
    public  class PlatformUser : Module.Entity.Role, IParentOfficeChangeable, IIDName
    {
        private Module.Entity.Office m_ParentOffice;
        /// <summary>
        /// 获取或设置平台人员的上级机构
        /// </summary>
        public override Module.Entity.Office ParentOffice
        {
            get { return m_ParentOffice; }
            protected internal set { m_ParentOffice = value; }
        }

        private UserType m_UserType;

        /// <summary>
        /// 获取或设置类型用户
        /// </summary>
        [RollBack(true)]
        internal UserType UserType
        {
            get { return m_UserType; }
            set { m_UserType = value; }
        }
        #region Email/Phone
        private string m_Email;

        /// <summary>
        /// 获取或设置平台人员的邮件地址
        /// </summary>
        [RollBack(true)]
        public string Email
        {
            get { return m_Email; }
            set { m_Email = value; }
        }
        private string m_Phone;
        /// <summary>
        /// 获取或设置平台人员的手机号
        /// </summary>
        [RollBack(true)]
        public string Phone
        {
            get { return m_Phone; }
            set { m_Phone = value;}
        }
        private int m_MaxOnlineCount = 1;
        /// <summary>
        /// 用户允许同时在线的个数
        /// </summary>
        [RollBack(true)]
        public int MaxOnlineCount
        {
            get { return m_MaxOnlineCount; }
            set { m_MaxOnlineCount = value; }
        }


        private int m_ValidDays = int.MaxValue;
        /// <summary>
        /// 用户的有效日期
        /// </summary>
        [RollBack(true)]
        public int ValidDays
        {
            get { return m_ValidDays; }
            set { m_ValidDays = value; }
        }
       
        #endregion
        private int m_VerificationType;
        /// <summary>
        /// 用户登录验证信息
        /// </summary>
        [RollBack(true)]
        public int VerificationType
        {
            get { return m_VerificationType; }
            set { m_VerificationType = value; }
        }

        public override string Description
        {
            get
            {
                // The name "admin" takes priority over UserType. Any other name falls back to the
                // base description when its type matches none of the three listed.
                if (this.Name == "admin")
                    return ResourceService.GetString("TORTAVIA.NetView.Zxvnms.Roles.SuperAdministrator");
                else
                    if (this.UserType == Module.UserType.Administrator)
                        return ResourceService.GetString("TORTAVIA.NetView.Zxvnms.Roles.Administrator");
                    else
                        if (this.UserType == Module.UserType.Operator)
                            return ResourceService.GetString("TORTAVIA.NetView.Zxvnms.Roles.Operator");
                        else
                            if (this.UserType == Module.UserType.Watch)
                                return ResourceService.GetString("TORTAVIA.NetView.Zxvnms.Roles.Watch");
                            else
                                return base.Description;
            }
            set
            {
                base.Description = value;
            }
        }

        #region 实现接口方法

        protected internal override string InternalSave()
        {
            return Protocols.P50051_IE_D_USER_SAVE(this);
        }

        /// <summary>
        /// The user is saved with State.Logout before it is detached, and ParentOffice is cleared
        /// last because Items.Remove needs it.
        /// </summary>
        protected internal override void InternalDelete()
        {
            this.State = State.Logout;
            this.InternalSave();
            ParentOffice.Items.Remove(this);
            ParentOffice = null;
        }

        public override string ToString()
        {
            return "平台人员";
        }

        /// <summary>
        /// 删除平台用户 暂时不支持
        /// </summary>
        /// <returns></returns>
        public override int Delete()
        {
            throw new Exception(ResourceService.GetString("TORTAVIA.NetView.Zxvnms.PlatformUser.DeletePlatformUserInfo"));
        }

        /// <summary>
        /// Calls base.Delete, which this class's own Delete override does not reach.
        /// </summary>
        public void DoLogout()
        {
            base.Delete();
        }
        #endregion

        #region IOfficeMoveable 成员

        /// <summary>
        /// 调整用户管理业务所属的机构
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        protected override void InternalMoveToOffice(Office o)
        {
            // The move is applied locally first and then sent to the server as a belonging change
            // for this ID.
            base.InternalMoveToOffice(o);

            ProtocolBuilder pb = new ProtocolBuilder("50223");
            ProtocolNode pn = pb.CreateNode("IE_DEVICE_BELONG_CHANGE");
            pn.AddAttribute("device_id", ID);
            pn.AddAttribute("office_id", o.ID);
            pn.AddAttribute("fg", 1);
            Proxy.DataService.Proxy.ProcessToDataSet(pb.GetXML());
        }
        #endregion

        #region IParentOfficeChangeable 成员

        protected override void OnParentOfficeChanged()
        {
            base.OnParentOfficeChanged();
            ModuleManager.Instance.OnParentOfficeChanged(new EntityEventArgs<Entity.IParentOfficeChangeable>(this));
        }

        #endregion
    }

    /// <summary>
    /// 当前登录用户类,即操作员
    /// </summary>
    public class Operator : PlatformUser, IIdentity
    {
        #region IIdentity 成员

            string IIdentity.AuthenticationType
        {
            get { return AuthorityService.Operator; }//维护人员的身份验证类型
        }

        #endregion
    }

    /// <summary>
    /// 代表用户组
    /// </summary>
    [DefaultUIInfo("TORTAVIA.NetView.Utility", "TORTAVIA.NetView.Utility.Base.DefaultUIInfo.GroupUIInfo")]
    public class Group : BaseItem, IState
    {
        #region 成员变量
        private Role m_ParentRole;
        private Collection.IDNameCollection<CommonCustomer> m_Customers;
        private DeviceAuthorityList m_DeviceAuthorities;
        #endregion

        /// <summary>
        /// 获取组的父角色,即组所属的角色
        /// </summary>
        public Role ParentRole { get { return m_ParentRole; } internal set { m_ParentRole = value; } }

        /// <summary>
        /// 用户组下一级节点是否加载完成
        /// </summary>
        public bool IsCustomersInitialized
        {
            get { return m_Customers != null; }
        }

        /// <summary>
        /// 获取组下属的各个用户
        /// </summary>
        public Collection.IDNameCollection<CommonCustomer> Customers
        {
            get
            {
                // Loads only once. The collection is created even when the server returns nothing,
                // so an empty result is cached and never re-queried. The rows are read but never
                // added to the collection.
                if (m_Customers == null)
                {
                    ProtocolBuilder pb = new ProtocolBuilder(50013);
                    ProtocolNode node = pb.CreateNode("IE_USER_QUERY");
                    node.AddAttribute("user_group_id", ID);
                    node.AddAttribute("user_name", "");
                    DataSet tableData = Proxy.DataService.Proxy.ProcessToDataSet(pb.GetXML());
                    m_Customers = new Collection.IDNameCollection<CommonCustomer>();
                    if (tableData != null)
                    {
                        DataTable table = tableData.Tables["IE_USER"];
                        if (table != null)
                        {
                            CommonCustomer customer;
                            foreach (DataRow row in table.Rows)
                            {
                                customer = new CommonCustomer();
                                customer.ID = row["user_id"].ToString();
                                customer.Name = row["user_name"].ToString();
                                customer.Group = this;
                                // A non-numeric value in any of these columns makes Convert throw
                                // from the property getter.
                                customer.Level = Convert.ToInt32(row["user_level"].ToString());
                                customer.LoginCount = Convert.ToInt32(row["login_count"].ToString());
                                customer.State = (State)Convert.ToInt32(row["user_state"].ToString());
                                customer.LoginType = (LoginType)Convert.ToInt32(row["login_client_type"].ToString());
                                customer.AuthorityType = (AuthorityType)Convert.ToInt32(row["authen_type"].ToString());
                                customer.ValidDays = Convert.ToInt32(row["iValidTime"].ToString());
                            }
                        }
                    }
                }
                return m_Customers;
            }
        }
        /// <summary>
        /// 获取用户组内各用户的设备权限
        /// </summary>
        public DeviceAuthorityList DeviceAuthorities
        {
            get
            {
                if (m_DeviceAuthorities == null)
                {
                    m_DeviceAuthorities = new DeviceAuthorityList();
                    InnerRefreshDeviceAuthorities();
                }
                return m_DeviceAuthorities;
            }
        }

        /// <summary>
        /// Rebuilds the list with one entry per known device. A device with no row on the server
        /// gets "0000000", and when there is no response at all every device gets it.
        /// </summary>
        private void InnerRefreshDeviceAuthorities()
        {
            ProtocolBuilder pb = new ProtocolBuilder(50029);
            ProtocolNode node = pb.CreateNode("IE_DEVICE_QUERY");
            node.AddAttribute("login_user_id", ID);
            node.AddAttribute("flag", 1);
            DataSet result = Proxy.DataService.Proxy.ProcessToDataSet(pb.GetXML());
            // The list is cleared only after the query returns, so the old entries stay in place
            // while the request is running.
            m_DeviceAuthorities.Clear();
            Collection.IDNameCollection<Device> devices = ModuleManager.Instance.GetAllItems<Device>();
            DataTable table;
            DeviceAuthority authority;
            DataRow row;
            DeviceAuthority defaultAuthority;
            if (result != null)
            {
                table = result.Tables["IE_USER_DEVICE"];

                foreach (Device device in devices)
                {
                    authority = new DeviceAuthority();
                    authority.Device = device;
                    authority.Group = this;

                    row = GetRow(table, device.ID);
                    if (row != null)
                        authority.AuthorityString = row["privilege_flag"].ToString();
                    else
                        authority.AuthorityString = "0000000";
                    m_DeviceAuthorities.Add(authority);
                   
                }
            }
            else
            {
                foreach (Device device in devices)
                {
                    defaultAuthority = new DeviceAuthority();
                    defaultAuthority.Device = device;
                    defaultAuthority.Group = this;
                    defaultAuthority.AuthorityString = "0000000";
                    m_DeviceAuthorities.Add(defaultAuthority);
                }
            }
        }
        public void RefreshDeviceAuthorities()
        {
            if (m_DeviceAuthorities == null)
                m_DeviceAuthorities = new DeviceAuthorityList();
            InnerRefreshDeviceAuthorities();
        }

        /// <summary>
        /// Linear search on device_id; a null table is treated as no row.
        /// </summary>
        private DataRow GetRow(DataTable dt, string id) 
        {
            if (dt == null)
                return null;
            foreach (DataRow dr in dt.Rows)
                if (dr["device_id"].ToString() == id)
                    return dr;
            return null;
        }

        private State m_State = State.Active;
        /// <summary>
        /// 获取或设置当前组的状态
        /// </summary>
        public State State { get { return m_State; } set { m_State = value; } }

        #region 实现接口方法
        /// <summary>
        /// For a new group this returns the server-assigned ID, and throws when there is no
        /// response. An existing group is resent only after a rename and returns an empty string.
        /// </summary>
        protected internal override string InternalSave()
        {
            base.InternalSave();
            if (IsNew)
            {
                ProtocolBuilder pb = new ProtocolBuilder(50023);
                ProtocolNode node = pb.CreateNode("IE_USER_GROUP_ADD");
                node.AddAttribute("login_user_id", ModuleManager.Instance.Context.User.ID);
                node.AddAttribute("user_group_name", Name);
                DataSet result = Proxy.DataService.Proxy.ProcessToDataSet(pb.GetXML());

                // 成功返回 新建的ID
                if (result != null)
                {
                    DataTable tmpTable = result.Tables["IE_USER_GROUP_ADD_RES"];
                    // Throws when the result table is missing or empty.
                    return tmpTable.Rows[0]["user_group_id"].ToString();
                }
                else
                    throw new TORTAVIAException("New_User_Group operation has not returned a group ID");
               
            }
            else
            {
                if (m_NameChanged)
                {
                    ProtocolBuilder pb = new ProtocolBuilder(50023);
                    ProtocolNode node = pb.CreateNode("IE_USER_GROUP_ADD");
                    node.AddAttribute("login_user_id", ModuleManager.Instance.Context.User.ID);
                    node.AddAttribute("user_group_name", Name);
                    node.AddAttribute("user_group_id", ID);
                    Proxy.DataService.Proxy.ProcessToDataSet(pb.GetXML());

                    m_NameChanged = false;
                }
            }
            return "";
        }

        private string m_Name;
        [RollBack(true)]
        public override string Name
        {
            get { return m_Name; }
            set
            {
                if (m_Name != value)
                {
                    // Only a change made after the first assignment counts as a rename, so the
                    // initial load does not trigger a save.
                    if (m_Name != null)
                        m_NameChanged = true;
                    m_Name = value;
                }
            }
        }
        private bool m_NameChanged;

        /// <summary>
        /// Users are deleted first, then the group on the server, then the group is removed
        /// locally. The loop ends only when each Delete really removes Customers[0].
        /// </summary>
        protected internal override void InternalDelete()
        {
            while (Customers.Count > 0)
            {
                Customers[0].Delete();
            }

            ProtocolBuilder pb = new ProtocolBuilder(50027);
            ProtocolNode node = pb.CreateNode("IE_USER_GROUP_DELETE");
            node.AddAttribute("user_group_id", this.ID);
            Proxy.DataService.Proxy.ProcessToDataSet(pb.GetXML());
            ParentRole.Groups.Remove(this);
            base.InternalDelete();
        }
        #endregion

        #region This class was created to Edit.        
        /// <summary>
        /// 在用户组下创建维护用户
        /// </summary>
        /// <returns>维护用户</returns>
        public CommonCustomer CreateCommonCustomer()
        {
            CommonCustomer customer = new CommonCustomer();
            customer.Group = this;
            ParentRole.Customers.Add(customer);
            return customer;
        }
        #endregion
        #region Implementation of IState

        public void UpdateState(State state)
        {
            if (this.State != state)
            {
                this.State = state;
                ChangeState();
            }
        }

        /// <summary>
        /// Sends type 2 (user group) with the state's integer value as the action, then raises the
        /// item-updated event.
        /// </summary>
        private void ChangeState()
        {
            ProtocolBuilder pb = new ProtocolBuilder(50097);
            ProtocolNode node = pb.CreateNode("IE_S_USER_STOP");
            node.AddAttribute("login_user_id", ModuleManager.Instance.Context.User.ID);
            node.AddAttribute("id", ID);//A 配置的UserGroup
            node.AddAttribute("type", 2);//2用户组
            node.AddAttribute("action", Convert.ToInt32(this.State));
            Proxy.DataService.Proxy.ProcessToDataSet(pb.GetXML());

            //修改后修改图元状态
            OnItemUpdated();
        }

        #endregion

        #region Implementation of IDeviceAuthorityCollection

        /// <summary>
        /// 立即更新组中修改过的设备权限
        /// </summary>
        public void UpdateDeviceAuthorities()
        {
            if (this.IsDirty)
            {
                ProtocolBuilder pb = new ProtocolBuilder(50025);
                ProtocolNode node = pb.CreateNode("IE_USER_GROUP_MODIFY");
                node.AddAttribute("user_group_id", ID);
                ProtocolNode priNode;
                foreach (DeviceAuthority auth in DeviceAuthorities)
                {
                    if (auth.Dirty)
                    {
                        priNode = node.CreateNode("IE_DEVICE_PRIVILEGE");
                        priNode.AddAttribute("device_id", auth.Device.ID);
                        priNode.AddAttribute("privilege_flag", auth.AuthorityString);
                    }
                }
                Proxy.DataService.Proxy.ProcessToDataSet(pb.GetXML());
                IsDirty = false;
                foreach (DeviceAuthority auth in DeviceAuthorities)
                {
                    if (auth.Dirty)
                        auth.Dirty = false;
                }
                OnItemUpdated();
            }
        }

        #endregion

    }

    /// <summary>
    /// Permission flags for one device within one group, kept as a character string that is padded
    /// to at least 7 characters.
    /// </summary>
    public class DeviceAuthority:EditableObject
    {
        private bool m_Dirty;
        public bool Dirty
        {
            get { return m_Dirty; }
            internal set
            {
                // Setting the entry dirty also marks its group dirty. Group must be set before any
                // permission setter runs, or this throws.
                if (m_Dirty != value)
                {
                    if (value)
                        Group.IsDirty = true;
                    m_Dirty = value;
                }
            }
        }

        private Group m_Group;
        /// <summary>
        /// 该设备权限所属的用户组
        /// </summary>
        public Group Group
        {
            get { return m_Group; }
            internal set { m_Group = value; }
        }
        private Device m_Device;
        /// <summary>
        /// 该权限作用的设备
        /// </summary>
        public Device Device { get { return m_Device; } internal set { m_Device = value; } }

        private IList<char> m_AuthorityChars = new List<char>();

        /// <summary>
        /// 获取或设置设备权限的标志串
        /// </summary>
        public string AuthorityString
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                foreach (char ch in m_AuthorityChars)
                {
                    sb.Append(ch);
                }
                return sb.ToString();
            }
            internal set
            {
                m_AuthorityChars.Clear();
                for (int i = 0; i < value.Length; i++)
                {
                    m_AuthorityChars.Add(value[i]);
                }
                // A short string is padded with '0' up to 7 characters. For example, "11" becomes
                // "1100000". A longer string is kept whole.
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
        /// 获取或设置浏览权限
        /// </summary>
        public bool Browse
        {
            get { return m_AuthorityChars[0] == '1'; }
            set
            {
                if (Browse != value)
                {
                    this.Dirty = true;
                    m_AuthorityChars[0] = value ? '1' : '0';
                }
            }
        }

        

        /// <summary>
        /// 获取或设置控制权限
        /// </summary>
        public bool Control
        {
            // Position 2 is not exposed by any property but is kept and sent back unchanged.
            get { return m_AuthorityChars[1] == '1'; }
            set
            {
                if (Control != value)
                {
                    this.Dirty = true;
                    m_AuthorityChars[1] = value ? '1' : '0';
                }
            }
        }
    
        /// <summary>
        /// 获取或设置查询权限
        /// </summary>
        public bool Query
        {
            get { return m_AuthorityChars[3] == '1'; }
            set
            {
                if (Query != value)
                {
                    this.Dirty = true;
                    m_AuthorityChars[3] = value ? '1' : '0';
                }
            }
        }
        /// <summary>
        /// 获取或设置下载配置权限
        /// </summary>
        public bool DownLoad
        {
            get { return m_AuthorityChars[4] == '1'; }
            set
            {
                if (DownLoad != value)
                {
                    this.Dirty = true;
                    m_AuthorityChars[4] = value ? '1' : '0';
                }
            }
        }

        /// <summary>
        /// 获取或设置配置权限
        /// </summary>
        public bool Config
        {
            get { return m_AuthorityChars[5] == '1'; }
            set
            {
                if (Config != value)
                {
                    this.Dirty = true;
                    m_AuthorityChars[5] = value ? '1' : '0';
                }
            }
        }

        /// <summary>
        /// 获取或设置高级配置权限
        /// </summary>
        public bool AdvConfig
        {
            get { return m_AuthorityChars[6] == '1'; }
            set
            {
                if (AdvConfig != value)
                {
                    this.Dirty = true;
                    m_AuthorityChars[6] = value ? '1' : '0';
                }
            }
        }
    }

    /// <summary>
    /// Looks up an entry by device reference, not by ID; returns null for a null or unknown device.
    /// </summary>
    public sealed class DeviceAuthorityList : Collection.EditableCollection<DeviceAuthority>
    {
        public DeviceAuthority this[Device device]
        {
            get
            {
                if (device == null)
                    return null;
                foreach (DeviceAuthority auth in this)
                    if (auth.Device == device)
                        return auth;
                return null;
            }
        }
    }

    public class PropertyBagDescriptor
    {
        public string Class { get; set; }  
        public ICSharpCode.Core.Codon Codon { get; set; }
    }

    
    public class PropertyBagDoozer : ICSharpCode.Core.IDoozer
    {
        #region IDoozer 成员

        /// <summary>
        /// Builds a descriptor from the codon's "class" property. Conditions are not handled by
        /// this doozer.
        /// </summary>
        object ICSharpCode.Core.IDoozer.BuildItem(object caller, ICSharpCode.Core.Codon codon, System.Collections.ArrayList subItems)
        {
            PropertyBagDescriptor pbd = new PropertyBagDescriptor();
            pbd.Class = codon.Properties["class"];
            pbd.Codon = codon;
            return pbd;
        }

        bool ICSharpCode.Core.IDoozer.HandleConditions
        {
            get { return false; }
        }

        #endregion
    }

    public sealed class PropertyBagEventArgs : EventArgs
    {
        private IPropertyBag m_PropertyBag;

        /// <summary>
        /// 获取事件关联的属性包对象
        /// </summary>
        public IPropertyBag PropertyBag
        {
            get { return m_PropertyBag; }
        }

        /// <summary>
        /// 初始化一个PropertyBagEventArgs类型的新实例
        /// </summary>
        /// <param name="bag">属性包</param>
        public PropertyBagEventArgs(IPropertyBag bag)
        { m_PropertyBag = bag; }
    }

    /// <summary>
    /// 该特性用于为类关联属性包
    /// </summary>
    [AttributeUsage(AttributeTargets.Class,Inherited=true,AllowMultiple=true)]
    public sealed class PropertyBagAttribute : System.Attribute
    {
        /// <summary>
        /// 获取属性包的路径
        /// </summary>
        public string Path { get { return m_Path; } }

        private IList<Type> m_PropertyBagTypes;
        /// <summary>
        /// 获取类所关联的属性包类型集合
        /// </summary>
        public IList<Type> PropertyBagTypes
        {
            // Resolved once and cached, so add-ins loaded later are not seen.
            get
            {
                if (m_PropertyBagTypes == null)
                    m_PropertyBagTypes = GetPropertyBagTypes();
                return m_PropertyBagTypes;
            }
        }

        /// <summary>
        /// 根据当前类型所关联的文件中的配置得到属性包的类型集合
        /// </summary>
        /// <returns></returns>
        private IList<Type> GetPropertyBagTypes()
        {
            IList<Type> types = new List<Type>();

            // A path that is missing from the add-in tree gives an empty list, not an error.
            if (!AddInTree.ExistsTreeNode(Path))
                return types;

          

            IList<PropertyBagDescriptor> pbds = AddInTree.BuildItems<PropertyBagDescriptor>(Path, null);
            Type[] all;
            foreach (PropertyBagDescriptor pbd in pbds)
            {
                try
                {
                    if (!string.IsNullOrEmpty(pbd.Class))
                    {
                        // Every runtime assembly of the add-in is scanned for an exact full-name
                        // match, so the same name found in two assemblies adds both types.
                        foreach (ICSharpCode.Core.Runtime runtime in pbd.Codon.AddIn.Runtimes)
                        {

                            all = runtime.LoadedAssembly.GetTypes();
                            foreach (Type tp in all)
                            {
                                if (tp.FullName == pbd.Class)
                                    types.Add(tp);
                            }
                        }

                    }
                }
                catch
                {
                    ICSharpCode.Core.LoggingService.Error("载入" + pbd.Class + "类型的属性包出错！");
                }
                
            }
            return types;
        }
        private string m_Path = string.Empty;

        /// <summary>
        /// 初始化一个PropertyBagAttribute类型的新实例
        /// </summary>
        /// <param name="path">属性路径</param>
        public PropertyBagAttribute(string path)
        { m_Path = path; }
    }

    /// <summary>
    /// 表示抽象属性包
    /// </summary>
    public abstract class AbstratctPropertyBag : ValidItem, IPropertyBag
    {
        private SubItem m_Owner;

        #region IPropertyBag 成员

        /// <summary>
        /// 获取或设置当前属性包的拥有者
        /// </summary>
        public SubItem Owner
        {
            get { return m_Owner; }
            set { m_Owner = value; }
        }

        /// <summary>
        /// 指发当前属性包初始化事件
        /// </summary>
        protected abstract void InternalInitialize();

        /// <summary>
        /// 初始化当前属性包
        /// </summary>
        public void Initialize()
        {
            // Each step runs the subclass work first, then the bag's own event, then the owner's
            // event. Owner must be set, or the owner call throws.
            InternalInitialize();
            if (Initialized != null)
                Initialized(this, EventArgs.Empty);
            Owner.RaisePropertyBagInitializedEvent(this);
        }

        /// <summary>
        /// 指发当前属性包刷新事件
        /// </summary>
        protected abstract void InternalRefresh();

        /// <summary>
        /// 刷新当前属性包
        /// </summary>
        public void Refresh()
        {
            InternalRefresh();
            if (Refreshed != null)
                Refreshed(this, EventArgs.Empty);
            Owner.RaisePropertyBagRefreshedEvent(this);
        }

        /// <summary>
        /// 指发当前属性包更新(保存)事件
        /// </summary>
        protected abstract void InternalUpdate();

        /// <summary>
        /// 更新当前属性包
        /// </summary>
        public void Save()
        {
            // Validation comes before the subclass update, so nothing is saved when the bag is
            // invalid.
            if (!IsValid)
                throw new TORTAVIAValidationException(Owner, Owner.Name + "的" + this.GetType().ToString() + "类型的属性包的属性校验无效");
            InternalUpdate(); 
            if (Updated != null)
                Updated(this, EventArgs.Empty);
            Owner.RaisePropertyBagUpdatedEvent(this);
        }

        /// <summary>
        /// 当属性包初始化时发生
        /// </summary>
        public event EventHandler<EventArgs> Initialized;

        /// <summary>
        /// 当属性包刷新时发生
        /// </summary>
        public event EventHandler<EventArgs> Refreshed;

        /// <summary>
        /// 当属性包更新时发生
        /// </summary>
        public event EventHandler<EventArgs> Updated;

        #endregion
    }


}
