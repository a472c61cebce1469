/*
 * Models a networked device as an entity that loads its attributes from a server query, keeps
 * parent and child relations to other devices, holds alarms, and answers privilege checks from a
 * flag string. Refresh calls InternalRefresh, which calls InternalInitProperties. That method
 * sends a query through the proxy for the device's route, copies the first result row into the
 * properties, and returns the row so subclasses can read further columns. Rename, office moves and
 * deletion each pair a local change with a message sent through DataService.Proxy. Relation
 * collections, the alarm list and the Permission object are created on first access, so their
 * getters never return null.
 */
using System;
using System.Collections.Generic;
using System.Text;
using TORTAVIA.NetView.Module.Collection;
using System.ComponentModel;
using TORTAVIA.NetView.Proxy;
using System.Data;
using ICSharpCode.Core;
using System.Drawing;

namespace TORTAVIA.NetView.Module.Entity
{
    /// <summary>
    /// 设备的基类，所有的设备都是属于该类，它包括设备的基本属性，也包括设备与设备之间的连接类型属性
    /// </summary>
    [DefaultUIInfo("TORTAVIA.NetView.Utility", "TORTAVIA.NetView.Utility.Base.DefaultUIInfo.DeviceUIInfo")]
    [PropertyBag("/PropertyBags/Device")]
    public class Device : SubItem, IDevice, ICanRefresh, IParentOfficeChangeable, IIDName
    {
        #region 成员.

        /// <summary>
        /// Starts as Active and is overwritten from device_use_state whenever
        /// InternalInitProperties finds a row.
        /// </summary>
        private DeviceState m_DeviceUseState = DeviceState.Active;    //设备目前的状态.
        /// <summary>
        /// Starts as Lan and is replaced by connect_mode on each successful property load.
        /// </summary>
        private ConnectMode m_ConnectMode = ConnectMode.Lan;           //与目前父节点的连接状态.

        /// <summary>
        /// Both relation collections stay null until the Parents or Children getter first runs, so
        /// read them through those getters rather than these fields.
        /// </summary>
        private RelationCollection m_Parents = null;   //父亲设备关系集合.
        private RelationCollection m_Children = null;  //孩子设备关系集合.

        /// <summary>
        /// Set only after a successful refresh of a device that is not new; Refresh() skips the
        /// server query while it is true.
        /// </summary>
        private bool m_Refreshed;               //是否已经刷新过设备属性.

        /// <summary>
        /// Each character is one permission position read by GetAuthorityByString; '1' grants and
        /// any other character denies.
        /// </summary>
        private string m_PrivilegeFlag = string.Empty;

        /// <summary>
        /// Zero until a subclass sets it (PlatformDevice uses 1); the value is sent as the kind
        /// attribute of the property query.
        /// </summary>
        private int m_DeviceKind = 0;           //设备的类别，CMS得到的设备类别有 设备 、CrossConnector（交换机）、MasterControl(主控) 三种。
        /// <summary>
        /// 获取设备的类别，可选的返回值可参见DeviceKind类型
        /// </summary>
        [Browsable(false)]
        public int DeviceKind
        {
            get { return m_DeviceKind; }
            protected set { m_DeviceKind = value; }
        }

        /// <summary>
        /// 内部函数，重命名某个节点，会修改到数据库中.
        /// </summary>
        /// <param name="name">新名称.</param>
        protected internal override void InternalRename(string name)
        {
            //修改数据库.
            ProtocolBuilder pb = new ProtocolBuilder(50299);
            ProtocolNode pn = pb.CreateNode("device");
            pn.AddAttribute("device_id", ID);
            // Name still holds the old value here; assigning Name before this line would make
            // old_name equal new_name.
            pn.AddAttribute("old_name", Name);
            pn.AddAttribute("new_name", name);
            // The returned DataSet is not read; Name is assigned once this call returns without
            // throwing.
            DataService.Proxy.ProcessToDataSet(pb.GetXML());
            //重命名自己
            Name = name;
        }

        #endregion 成员

        /// <summary>
        /// 本地数据库中设备表的设备类别(TypeID)，与DeviceKind相同
        /// </summary>
        public static class DEVICE_TYPES
        {
            /// <summary>
            /// Each constant is the DeviceKind enum value cast to int, so the two stay in step if
            /// the enum values change.
            /// </summary>
            public const int ENCODER_DEVICE = (int)Module.DeviceKind.Encoder;
            public const int DECODER_DEVICE = (int)Module.DeviceKind.Decoder;
            public const int CAMERA = (int)Module.DeviceKind.Camera;
            public const int SCREENWALL = (int)Module.DeviceKind.TVWALL;
        }

        #region 方法.

        /// <summary>
        /// 获取当前设备的父节点.
        /// </summary>
        [Browsable(false)]
        public RelationCollection Parents
        {
            get
            {
                // Created on first read, so callers can enumerate or add to it without a null
                // check.
                if (m_Parents == null)
                {
                    m_Parents = new RelationCollection();
                }
                return m_Parents;
            }
        }

        /// <summary>
        /// 获取当前设备的孩子.
        /// </summary>
        [Browsable(false)]
        public RelationCollection Children
        {
            get
            {
                // Same on-demand creation as Parents.
                if (m_Children == null)
                {
                    m_Children = new RelationCollection();
                }
                return m_Children;
            }
        }

        /// <summary>
        /// 获取子设备，类别为T.
        /// 如果t类型的设备为子类，则返回这些设备.
        /// </summary>
        /// <typeparam name="T">设备类别（设备）</typeparam>
        /// <returns></returns>
        public IDNameCollection<T> GetSubDevices<T>() where T : Device
        {
            // Walks only direct children, one level deep, and keeps each child whose runtime type
            // is T or derives from T. For example, with T = DisConnectDevice a PlatformDevice
            // child is kept because it derives from DisConnectDevice, while a plain Device child
            // is skipped.
            IDNameCollection<T> list = new IDNameCollection<T>();
            Type con;
            Type tp;
            foreach (IDeviceRelation dr in this.Children)
            {
                con = dr.ChildDevice.GetType();
                tp = typeof(T);

                //类型相同，或类型继承于该类型.
                if (con == tp || con.IsSubclassOf(tp))
                {
                    list.Add(dr.ChildDevice as T);
                }
            }
            return list;
        }

        /// <summary>
        /// 获取子设备，类别为T.
        /// 如果t类型的设备为子类，则返回这些设备.
        /// </summary>
        /// <typeparam name="T">设备类别（设备）</typeparam>
        /// <param name="t">只获取该设备类型的对象</param>
        /// <returns></returns>
        public IDNameCollection<T> GetSubDevices<T>(Type t) where T : Device
        {
            // Same one-level walk, but the filter is the runtime Type t rather than T; T only sets
            // the element type of the returned collection.
            IDNameCollection<T> list = new IDNameCollection<T>();
            Type tp;
            foreach (IDeviceRelation dr in this.Children)
            {
                tp = dr.ChildDevice.GetType();

                //类型相同，或类型继承于该类型.
                if (tp == t || tp.IsSubclassOf(t))
                {
                    list.Add(dr.ChildDevice as T);
                }
            }
            return list;
        }

        #endregion 方法.

        #region 方法.

        /// <summary>
        /// 内部删除函数.
        /// </summary>
        protected internal override void InternalDelete()
        {
            // Removes each relation object from the other device's collection, so neither
            // neighbour keeps pointing at this device. This device's own Parents and Children are
            // not changed here before base.InternalDelete runs.
            foreach (IDeviceRelation rr in this.Parents)
            {
                rr.ParentDevice.Children.Remove(rr);
            }
            foreach (IDeviceRelation rr in this.Children)
            {
                rr.ChildDevice.Parents.Remove(rr);
            }
            base.InternalDelete();
        }

        /// <summary>
        /// 获取所选中设备的属性
        /// </summary>
        /// <exception cref="TORTAVIAException">获取失败后抛出ZTEException,详细信息为获取设备属性失败 </exception>
        protected virtual DataRow InternalInitProperties()
        {
            // The query goes to the proxy for this device's route, while the device_id attribute
            // has the route part removed by RouteService.IDWithoutRoute; the current user's ID is
            // sent with it.
            LoggingService.Info("Init " + this.Name + " 属性.");
            ProtocolBuilder pb = new ProtocolBuilder(50339);
            ProtocolNode pn = pb.CreateNode("IE_D_DEVICE_QUERY");
            pn.AddAttribute("kind", this.DeviceKind);
            pn.AddAttribute("device_id", RouteService.IDWithoutRoute(this.ID));
            pn.AddAttribute("user_id", ModuleManager.Instance.Context.User.ID);

            string protocol = pb.BuildString();

            DataSet ds = DataService.GetProxy(this.IncludedRoute.RoutePath).ProcessToDataSet(protocol);
            // A null DataSet, a missing IE_D_DEVICE_QUERY_RES table or an empty table falls
            // through to the exception at the end; only the first row is ever used.
            if (ds != null)
            {
                DataTable dt = ds.Tables["IE_D_DEVICE_QUERY_RES"];
                if (dt != null && dt.Rows.Count > 0)
                {
                    //读取当前设备的使用状态.
                    DataRow dr = dt.Rows[0];
                    // Columns are read as strings and converted, so an empty or non-numeric
                    // device_use_state, connect_mode, use_years, X or Y value, or an unparsable
                    // date, throws from Convert instead of reaching the final throw.
                    this.DeviceUseState = (DeviceState)Convert.ToInt32(dr["device_use_state"].ToString());

                    this.ParentOfficeID = dr["office_id"].ToString();

                    this.Name = dr["device_name"].ToString();

                    this.ConnectMode = (ConnectMode)Convert.ToInt32(dr["connect_mode"].ToString());

                    this.DeviceModel = dr["device_model"].ToString();
                    string manufactureID = dr["manufacture_id"].ToString().Trim();
                    // The ID is trimmed before the lookup; if the lookup yields null, the
                    // Manufacture setter reports its broken rule.
                    this.Manufacture = Manufacture.Manufactures[manufactureID];
                    this.InstallSite = dr["install_site"].ToString();
                    this.Principal = dr["device_principal"].ToString();
                    this.PrincipalPhone = dr["principal_tel"].ToString();
                    this.PurchaseTime = Convert.ToDateTime(dr["purchase_time"].ToString());
                    this.UseTime = Convert.ToDateTime(dr["use_time"].ToString());
                    this.UseYears = Convert.ToInt32(dr["use_years"].ToString());
                    this.PrincipalEmail = dr["principal_email"].ToString();
                    // The stored X and Y columns become the device's Location point.
                    this.Location = new Point(Convert.ToInt32(dr["X"].ToString()),
                                              Convert.ToInt32(dr["Y"].ToString()));

                    // Returning the row lets overrides such as
                    // PlatformDevice.InternalInitProperties read their own columns after this base
                    // pass.
                    return dr;
                }
            }

            // The message is two resource strings with the device ID between them.
            throw (new TORTAVIAException(ResourceService.GetString("TORTAVIA.NetView.Zxvnms.Device.Can'tReceive")+ this.ID + ResourceService.GetString("TORTAVIA.NetView.Zxvnms.Device.deviceInfo")));
        }

        /// <summary>
        /// 设备的刷新函数，新建的设备不从服务器刷新.
        /// </summary>
        protected virtual void InternalRefresh()
        {
            // New devices are not queried and m_Refreshed stays false, so a later Refresh() tries
            // again once IsNew is false.
            if (IsNew)
            {
                return;
            }

            this.InternalInitProperties();
            // Set after the load, so a throwing InternalInitProperties leaves the flag false and
            // skips OnItemUpdated.
            m_Refreshed = true;
            OnItemUpdated();
        }

        /// <summary>
        /// 设备属性是否已经从服务器刷新过.
        /// </summary>
        [Browsable(false)]
        public bool IsRefreshed
        {
            get { return m_Refreshed; }
            protected set { m_Refreshed = value; }
        }

        /// <summary>
        /// 刷新设备属性.
        /// </summary>
        public void Refresh()
        {
            // Loads at most once: after a successful refresh this call does nothing, and the data
            // stays as loaded until Refresh(true) is called.
            if (!m_Refreshed)
            {
                this.InternalRefresh();
            }
        }

        /// <summary>
        /// 刷新设备属性.
        /// </summary>
        /// <param name="force">是否强制刷新 </param>
        public void Refresh(bool force)
        {
            // force bypasses the m_Refreshed check; false behaves exactly like Refresh().
            if (force)
            {
                InternalRefresh();
                return;
            }
            this.Refresh();
        }

        #endregion 方法.

        #region 属性.

        /// <summary>
        /// 获取或设置设备的使用状态，可选值参见DeviceState 
        /// </summary>
        [RollBack(true)]
        public DeviceState DeviceUseState
        {
            get
            {
                return m_DeviceUseState;
            }
            set
            {
                m_DeviceUseState = value;
            }
        }

        /// <summary>
        /// 设备的连接状态，可选值参见ConnectState.
        /// </summary>
        public ConnectMode ConnectMode
        {
            get
            {
                return m_ConnectMode;
            }
            set
            {
                m_ConnectMode = value;
            }
        }

        private string m_DeviceModel;
        /// <summary>
        /// 获取或设置设备型号.
        /// </summary>
        [RollBack(true)]
        public string DeviceModel
        {
            get { return m_DeviceModel; }
            set { m_DeviceModel = value; }
        }

        private Manufacture m_Manufacture;
        /// <summary>
        /// 获取或设置设备的厂商.
        /// </summary>
        [RollBack(true)]
        public Manufacture Manufacture
        {
            get
            {
                try
                {
                    if (m_Manufacture == null)
                    {
                        // A missing manufacturer falls back to the first entry of
                        // Manufacture.Manufactures and caches it; if that lookup throws, the
                        // exception is swallowed and null is returned.
                        m_Manufacture = Manufacture.Manufactures[0];
                    }
                }
                catch { }//取消错误日志的提示
                return m_Manufacture;
            }
            set
            {
                // The rule is evaluated before the assignment; if RuleBroken returns, the value is
                // stored even when it is null.
                RuleBroken("Manufacture", value == null, ResourceService.GetString("TORTAVIA.NetView.Zxvnms.Editor.ManufactureNull"));
                m_Manufacture = value;
            }
        }

        private DateTime m_PurchaseTime;
        /// <summary>
        /// 获取或设置购入时间.
        /// </summary>
        [RollBack(true)]
        public DateTime PurchaseTime
        {
            get { return m_PurchaseTime; }
            set { m_PurchaseTime = value; }
        }

        private DateTime m_UseTime;
        /// <summary>
        /// 获取或设置启用时间.
        /// </summary>
        [RollBack(true)]
        public DateTime UseTime
        {
            get { return m_UseTime; }
            set { m_UseTime = value; }
        }

        /// <summary>
        /// 99 is the initial value, kept until a property load replaces it from use_years.
        /// </summary>
        private int m_UseYears = 99;
        /// <summary>
        /// 获取或设置使用年限.
        /// </summary>
        [RollBack(true)]
        public int UseYears
        {
            get { return m_UseYears; }
            set { m_UseYears = value; }
        }

        private string m_InstallSite = string.Empty;
        /// <summary>
        /// 获取或设置设备安装地点.
        /// </summary>
        [RollBack(true)]
        public string InstallSite
        {
            get { return m_InstallSite; }
            set { m_InstallSite = value; }
        }

        private string m_Principal;
        /// <summary>
        /// 获取或设置负责人.
        /// </summary>
        [RollBack(true)]
        public string Principal
        {
            get { return m_Principal; }
            set { m_Principal = value; }
        }

        private string m_PrincipalPhone;
        /// <summary>
        /// 获取或设置负责人的联系电话.
        /// </summary>
        [RollBack(true)]
        public string PrincipalPhone
        {
            get { return m_PrincipalPhone; }
            set { m_PrincipalPhone = value; }
        }

        private string m_PrincipalEmail;
        /// <summary>
        /// 获取或设置负责人的E_Mail地址.
        /// </summary>
        [RollBack(true)]
        public string PrincipalEmail
        {
            get { return m_PrincipalEmail; }
            set { m_PrincipalEmail = value; }
        }

        private IList<Alarm> m_Alarms;
        /// <summary>
        /// 当前设备的告警列表
        /// </summary>
        public IList<Alarm> Alarms
        {
            get
            {
                // Created on first read; DisConnectDevice.ConnectionState scans this list for
                // DisConnect alarms.
                if (m_Alarms == null)
                {
                    m_Alarms = new List<Alarm>();
                }
                return m_Alarms;
            }
        }

        #endregion 属性.

        #region 告警相关.

        /// <summary>
        /// Backing delegate for the explicit add and remove accessors; OnAlarmRaised invokes it.
        /// </summary>
        private EventHandler<AlarmEventArgs> m_AlarmRaised;
        /// <summary>
        /// 触发未知设备的告警事件
        /// </summary>
        public event EventHandler<AlarmEventArgs> AlarmRaised
        {
            add { m_AlarmRaised += value; }
            remove { m_AlarmRaised -= value; }
        }

        protected internal virtual void OnAlarmRaised(AlarmEventArgs e)
        {
            // Copying the delegate to a local first means a handler removed on another thread
            // between the null check and the call cannot turn the invocation into a null call.
            EventHandler<AlarmEventArgs> tmp = m_AlarmRaised;
            if (tmp != null)
            {
                tmp(this, e);
            }
        }

        private EventHandler<AlarmEventArgs> m_AlarmAffirmed;
        /// <summary>
        /// 触发已知设备的告警事件
        /// </summary>
        public event EventHandler<AlarmEventArgs> AlarmAffirmed
        {
            add { m_AlarmAffirmed += value; }
            remove { m_AlarmAffirmed -= value; }
        }

        protected internal virtual void OnAlarmAffirmed(AlarmEventArgs e)
        {
            // Same copy-then-invoke pattern as OnAlarmRaised, applied to the affirmed-alarm event.
            EventHandler<AlarmEventArgs> tmp = m_AlarmAffirmed;
            if (tmp != null)
            {
                tmp(this, e);
            }
        }

        #endregion 告警相关.

        #region 设备转移.
        /// <summary>
        /// 内部转移.
        /// </summary>
        /// <param name="o">目标局站.</param>
        protected override void InternalMoveToOffice(Office o)
        {
            //父类的内部转移
            base.InternalMoveToOffice(o);
            //修改数据库.
            ProtocolBuilder pb = new ProtocolBuilder("50223");
            // base.InternalMoveToOffice has already run, so the local move is done before the
            // belong-change message is sent; if sending throws, the local move has still happened.
            ProtocolNode pn = pb.CreateNode("IE_DEVICE_BELONG_CHANGE");
            pn.AddAttribute("device_id", this.ID);
            pn.AddAttribute("office_id", o.ID);
            DataService.Proxy.ProcessToDataSet(pb.GetXML());
        }

        /// <summary>
        /// 当设备的局站被修改之后，则需要触发局站改变事件.
        /// </summary>
        protected override void OnParentOfficeChanged()
        {
            //调用父类的局站改变事件.
            base.OnParentOfficeChanged();
            //最终触发ModuleManager的全部局站改变事件.
            ModuleManager.Instance.OnParentOfficeChanged(new EntityEventArgs<IParentOfficeChangeable>(this));
        }
        #endregion 设备转移.

        #region 权限相关

        /// <summary>
        /// The setter is protected internal while the getter is protected, so code in the assembly
        /// can assign the flag string but only subclasses can read it.
        /// </summary>
        protected internal string PrivilegeFlag
        {
            protected get
            {
                return m_PrivilegeFlag;
            }
            set
            {
                m_PrivilegeFlag = value;
            }
        }
        /// <summary>
        /// 新增 根据index得到相应权限
        /// </summary>
        protected bool GetAuthorityByString(int index)
        {
            bool bReturn = false;
            try
            {
                // A bad index throws inside the try and yields false; this covers -1 from an
                // unknown control string, an index past the end, or a null flag. For example, with
                // the flag "101", index 0 gives true and index 1 gives false.
                bReturn = PrivilegeFlag[index]=='1';
            }
            catch
            {
                //取消错误日志的提示
            }
            return bReturn;
        }
        Permission m_Permission;
        protected Permission GetPermission()
        {
            // Created once and cached; later calls return the same Permission instance.
            if (m_Permission == null)
            {
                m_Permission = new Permission(this as IAuthorityControl);
            }
            return m_Permission;
        }

        protected virtual int ConvertControlStringToInt(string s)
        {
            // Matching is exact and case-sensitive, and the string overload lowercases first.
            // Unknown words return -1, which GetAuthorityByString(int) turns into false.
            if (s == "browse")
            {
                return (int)DevicePrivilege.BrowseData;
            }
            else if (s == "control")
            {
                return (int)DevicePrivilege.ControlDevice;
            }
            else if (s == "query")
            {
                return (int)DevicePrivilege.QueryState;
            }
            else if (s == "download")
            {
                return (int)DevicePrivilege.Download;
            }
            else if (s == "config")
            {
                return (int)DevicePrivilege.Configration;
            }
            else if (s == "advconfig")
            {
                return (int)DevicePrivilege.ADVConfig;
            }
            return -1;
           
        }
        protected bool GetAuthorityByString(string controlstring)
        {
            // Lowercasing lets "Browse" and "browse" resolve to the same privilege position.
            controlstring = controlstring.ToLower();
            int index = ConvertControlStringToInt(controlstring);
            return GetAuthorityByString(index);
        }
        #endregion
    }
}
