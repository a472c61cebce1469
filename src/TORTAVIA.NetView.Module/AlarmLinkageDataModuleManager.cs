/*
 * Loads per-device alarm linkage rules from AlarmLinkage.xml in the user's config directory, keeps
 * them in a device-keyed dictionary, writes them back, and dispatches alarm, affirm and
 * annunciator events to the configured notify processors. The single instance subscribes to
 * ModuleManager events in its constructor, but dispatching does nothing until a Read has completed
 * and set IsHaveData. Read rebuilds the register table and device list, then parses Device,
 * AlarmType and per-register notify elements, setting LocalSaved properties by reflection; Save
 * writes the same shape back. Logout saves and then empties the rules. The dictionary and the
 * dirty and data flags are shared, and most changes to them happen under lock(this).
 */
using System;
using System.Windows.Forms;
using System.Xml;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Reflection;
using ICSharpCode.Core;
using TORTAVIA.NetView.Module.Collection;
using TORTAVIA.NetView.Module.Entity;

namespace TORTAVIA.NetView.Module
{
    /// <summary>
    /// 说明:此类完成告警联动的数据管理
    /// 由AlarmLinkage.xml读取联动数据
    /// 将联动数据保存到AlarmLinkage.xml
    /// 将联动数据提供给外部调用
    /// 备注信息:无
    /// </summary>
    public class AlarmLinkageDataModuleManager
    {
        #region 文件属性
        /// <summary>
        /// 联动文件读取字段
        /// </summary>
        private IDNameCollection<Device> DeviceList;

        /// <summary>
        /// 联动文件路径
        /// </summary>
        private string FilePath
        {
            get
            {
                // Resolved on every access from the current user's PropertyService, so the path
                // follows whoever is logged in when Read or Save runs.
                return ModuleManager.Instance.Context.User.PropertyService.ConfigDirectory;
            }
        }

        /// <summary>
        /// 得到联动文件名
        /// </summary>
        public string FileName
        {
            get
            {

                // Read and Save both use this full path, and Save creates FilePath first if it is
                // missing.
                return Path.Combine(FilePath, "AlarmLinkage.xml");
            }
        }
        #endregion

        /// <summary>
        /// 告警联动对象类字典
        /// </summary>
        private IDictionary<Entity.Device, DeviceAlarmRelation> m_DeviceAlarmRelationCollection = new Dictionary<Entity.Device, DeviceAlarmRelation>();

        /// <summary>
        /// 响应处理类的字典
        /// </summary>
        private IDictionary<string, ILinkageNotifyRegister> m_NotifyRegisterTable = new Dictionary<string, ILinkageNotifyRegister>();

        /// <summary>
        /// 是否有联动数据
        /// </summary>
        private bool m_IsHaveData;

        /// <summary>
        /// 此对象的唯一实例
        /// </summary>
        private static AlarmLinkageDataModuleManager m_Instance;

        /// <summary>
        /// 构造函数。
        /// </summary>
        private AlarmLinkageDataModuleManager()
        {
            // Reached only through Instance, so these subscriptions are made once and stay
            // attached for the life of the instance; all three alarm-related events are routed to
            // AlarmNotify.
            ModuleManager.Instance.Logouted += new EventHandler<EventArgs>(Instance_Logouted);
            // 告警的发生和清除、报警器的报警都交给联动处理
            ModuleManager.Instance.AlarmRaised += new EventHandler<AlarmEventArgs>(AlarmNotify);
            // 告警确认（IsConfirmAction）也交给联动，告警箱据此在确认后停止声音
            ModuleManager.Instance.AlarmAffirmed += new EventHandler<AlarmEventArgs>(AlarmNotify);
            ModuleManager.Instance.AnnunciateRaised += new EventHandler<AnnunciateEventArgs>(AlarmNotify);
        }

        void Instance_Logouted(object sender, EventArgs e)
        {
            // Saving first writes out any pending edits, since Save does nothing unless IsDirty,
            // before the rules are dropped; after this, Notify ignores events until the next Read
            // sets IsHaveData again.
            Instance.Save();
            lock (this)
            {
                Instance.m_DeviceAlarmRelationCollection.Clear();
                m_IsHaveData = false;
            }
        }

        /// <summary>
        /// 得到此类的唯一实例
        /// </summary>
        public static AlarmLinkageDataModuleManager Instance
        {
            get
            {
                // Created lazily on first access, and creating it also wires the ModuleManager
                // subscriptions.
                if (m_Instance == null)
                {
                    m_Instance = new AlarmLinkageDataModuleManager();
                }
                return m_Instance;
            }
        }

        #region 事件
        /// <summary>
        /// 加载完成事件
        /// </summary>
        public event EventHandler Loaded;

        /// <summary>
        /// 保存完成事件
        /// </summary>
        public event EventHandler Saved;
        #endregion

        #region OnEvent
        /// <summary>
        /// 联动加载完成的处理
        /// </summary>
        /// <param name="sender">源</param>
        /// <param name="e">事件参数</param>
        public virtual void OnLoaded(object sender, EventArgs e)
        {
            // Copying the delegate to a local keeps the null check and the call on the same
            // handler list even if a subscriber detaches in between; loading resets the dirty flag
            // because the rules now match the file.
            EventHandler handler = Loaded;
            LoggingService.Debug("加载AlarmLinkage数据完成");
            m_IsDirty = false;
            if (handler != null)
            {
                handler(sender, e);
            }
        }

        /// <summary>
        /// 保存完成的处理
        /// </summary>
        /// <param name="sender">源</param>
        /// <param name="e">事件参数</param>
        protected virtual void OnSaved(object sender, EventArgs e)
        {
            EventHandler handler = Saved;
            LoggingService.Debug("保存AlarmLinkage数据完成");
            // A finished save also clears the dirty flag, so the next Save, such as the one at
            // logout, returns at once unless something changes first.
            m_IsDirty = false;
            if (handler != null)
            {
                handler(sender, e);
            }
        }
        #endregion

        /// <summary>
        /// 是否存在联动数据
        /// </summary>
        public bool IsHaveData
        {
            get { return m_IsHaveData; }
        }

        /// <summary>
        /// 联动数据是否改变
        /// </summary>
        public bool IsDirty
        {
            get { return m_IsDirty; }
        }

        /// <summary>
        /// 是否改变
        /// </summary>
        private bool m_IsDirty;

        #region 对定义的AlarmLinkageRelation对象的处理

        /// <summary>
        /// 通过设备对象获取设备告警关系对象
        /// </summary>
        /// <param name="Device">设备对象</param>
        /// <returns>设备对象关系对象</returns>
        /// <remarks>若字典对象中不存在此设备对象，那么新建一个返回</remarks>
        public DeviceAlarmRelation GetDeviceAlarmRelationByDevice(Entity.Device Device)
        {
            lock (this)
            {
                DeviceAlarmRelation AlarmRelation = null;
                // Every call marks the data dirty, whether it returns an existing relation or adds
                // an empty one; Notify calls this for each event's device, so an alarm on a device
                // with no rules makes IsDirty true, though Save later skips devices whose relation
                // list is empty.
                if (m_DeviceAlarmRelationCollection.ContainsKey(Device))
                {
                    AlarmRelation = m_DeviceAlarmRelationCollection[Device];
                    m_IsDirty = true;
                }
                else
                {
                    AlarmRelation = new DeviceAlarmRelation(Device);
                    m_DeviceAlarmRelationCollection.Add(Device, AlarmRelation);
                    m_IsDirty = true;
                }
                return AlarmRelation;
            }
        }

        public void RemoveAlarmRelalationByDevice(Entity.Device Device)
        {
            lock (this)
            {
                // Removing a device that has no entry leaves the dirty flag untouched.
                if (m_DeviceAlarmRelationCollection.ContainsKey(Device))
                {
                    m_IsDirty = true;
                    m_DeviceAlarmRelationCollection.Remove(Device);
                }
            }
        }

        public void AddAlarmRelation(DeviceAlarmRelation Relation)
        {
            lock (this)
            {
                // A relation for a device that is already present is ignored, not merged or
                // replaced; to replace one, remove it first.
                if (m_DeviceAlarmRelationCollection.ContainsKey(Relation.Device))
                {
                    return;
                }
                else
                {
                    m_IsDirty = true;
                    m_DeviceAlarmRelationCollection.Add(Relation.Device, Relation);
                }
            }
        }
        #endregion

        #region 得到系统所有的有效设备对象
        /// <summary>
        /// 获取资源数
        /// </summary>
        /// <param name="office">资源数的根节点</param>
        /// <returns>信息容器</returns>
        private IDNameCollection<Device> GetItems(Office office)
        {
            // With no root office this returns null, and Read then has no DeviceList to look
            // devices up in.
            if (office == null)
            {
                return null;
            }
            IDNameCollection<Device> items = new IDNameCollection<Device>();

            // Devices come from the given office and then from every office GetAllChildOffice
            // returns, so Read can match IDs anywhere under the root.
            foreach (Device item in office.Items.GetEnumerator<Device>())
            {
                items.Add(item);
            }
            IDNameCollection<Office> childOffices = office.GetAllChildOffice();

            foreach (Office o in childOffices)
            {
                foreach (Device item in o.Items.GetEnumerator<Device>())
                {
                    items.Add(item);
                }
            }
            return items;
        }

        /// <summary>
        /// 根据所使用的服务器获取系统所有的有效设备对象
        /// </summary>
        private void InitBasicData()
        {
            // Register IDs become the keys that ReadAlarmNotify matches against notify element
            // names; Dictionary.Add throws if two registers share an ID.
            m_NotifyRegisterTable.Clear();
            foreach (ILinkageNotifyRegister notifyRegister in AlarmLinkageService.Registers)
            {
                m_NotifyRegisterTable.Add(notifyRegister.ID, notifyRegister);
            }
            DeviceList = GetItems(ModuleManager.Instance.RootOffice);
            // Clearing the relations here means every Read starts from an empty dictionary,
            // including when the file is missing and Read returns early.
            m_DeviceAlarmRelationCollection.Clear();
        }
        #endregion

        #region 读取XML文件
        /// <summary>
        /// 读取XML文件
        /// </summary>
        public void Read()
        {
            lock (this)
            {
                InitBasicData();

                XmlDocument doc = new XmlDocument();
                // With no resolver, Load does not fetch external DTDs or entities referenced by
                // the document.
                doc.XmlResolver = null;
                // A missing file leaves the relations empty, raises no Loaded event and leaves
                // IsHaveData as it was.
                if (!File.Exists(FileName))
                    return;
                // A load failure is logged, and reading stops with no rules and data marked as
                // absent.
                try
                {
                    doc.Load(FileName);
                }
                catch (Exception e)
                {
                    LoggingService.Error(e);
                    m_IsHaveData = false;
                    return;
                }

                LoggingService.Debug("Loaded AlarmLinkage.xml successfully");
                // GetElementsByTagName finds Device elements at any depth, not only directly under
                // the AlarmLinkageNotify root that Save writes.
                XmlNodeList Nodes = doc.GetElementsByTagName(ResourceStrings.Device);

                LoggingService.Debug("构建设备告警联动关系");
                foreach (XmlNode DeviceNode in Nodes)
                {
                    // IDs are looked up in the current device list, and a Device element whose ID
                    // yields no device is skipped, so its rules are not kept in memory.
                    Device device = DeviceList[DeviceNode.Attributes[ResourceStrings.ID].Value];
                    if (device != null)
                    {
                        DeviceAlarmRelation DeviceAlarmRelation = new DeviceAlarmRelation(device);
                        ReadDeviceAlarm(DeviceAlarmRelation, DeviceNode.ChildNodes);
                        m_DeviceAlarmRelationCollection.Add(device, DeviceAlarmRelation);
                    }
                }
                LoggingService.Debug("告警联动关系构建完成");
                // Only a completed parse sets IsHaveData, which is the switch Notify checks before
                // dispatching anything.
                m_IsHaveData = true;
                OnLoaded(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// 异步读取XML文件
        /// </summary>
        public void ReadAsync()
        {
            // Loaded is raised on this background thread, not on the caller's; because Read locks
            // the instance, a Save or rule edit that takes the same lock waits until loading
            // finishes.
            Thread t = new Thread(new ThreadStart(Read));
            t.IsBackground = true;
            t.Start();
        }

        /// <summary>
        /// 读取设备告警结点
        /// </summary>
        /// <param name="DeviceAlarmRelation"> 设备告警关系对象</param>
        /// <param name="AlarmNodeList">告警结点链表</param>
        private void ReadDeviceAlarm(DeviceAlarmRelation DeviceAlarmRelation, XmlNodeList AlarmNodeList)
        {
            // Only fault types that Alarm reports for the device's runtime type are accepted; an
            // AlarmType element whose ID matches none of them is skipped along with its notify
            // children.
            IDNameCollection<FaultType> FaultTypes = Alarm.GetFaultTypes(DeviceAlarmRelation.Device.GetType());
            foreach (XmlNode AlarmNode in AlarmNodeList)
            {
                string id = AlarmNode.Attributes[ResourceStrings.ID].Value;
                AlarmNotifyRelation AlarmRelation = null;
                foreach (FaultType Ftype in FaultTypes)
                {
                    if (id == Ftype.ID)
                    {
                        AlarmRelation = new AlarmNotifyRelation(Ftype);
                        break;
                    }
                }
                if (AlarmRelation != null)
                {
                    // AddRelation keeps only the first relation for each fault type, so a repeated
                    // AlarmType element for the same device adds nothing to that device.
                    DeviceAlarmRelation.AddRelation(AlarmRelation);
                    ReadAlarmNotify(AlarmRelation, AlarmNode.ChildNodes);
                }
            }
        }

        /// <summary>
        /// 读取响应处理结点
        /// </summary>
        /// <param name="AlarmNotifyRelation"> 告警响应关系对象</param>
        /// <param name="AlarmNotifyNodeList">告警响应结点链表</param>
        public void ReadAlarmNotify(AlarmNotifyRelation AlarmNotifyRelation, XmlNodeList AlarmNotifyNodeList)
        {
            ILinkageNotifyRegister Register;
            ILinkageNotify Notify;
            foreach (XmlNode AlarmNotifyNode in AlarmNotifyNodeList)
            {
                Register = null;
                // The child element's name is the register ID; elements with no matching register,
                // such as those of registers the current user may not load, are ignored.
                if (m_NotifyRegisterTable.ContainsKey(AlarmNotifyNode.Name))
                {
                    Register = m_NotifyRegisterTable[AlarmNotifyNode.Name];
                    if (Register == null)
                    {
                        throw (new TORTAVIAException("AlarmNotifyNodeList中没有包含名称为[" + AlarmNotifyNode.Name + "]的告警联动Register."));
                    }
                    // Each element gets a new notify object from its register. If setting its
                    // properties fails, the error is logged and the object is still added with
                    // whatever values were set, and Add drops it if a notify of the same type is
                    // already attached.
                    Notify = Register.GetLinkageNotify();
                    try
                    {
                        ReadNotify(AlarmNotifyNode, Notify);
                    }
                    catch (Exception e)
                    {
                        LoggingService.Error(e);
                    }
                    AlarmNotifyRelation.Add(Notify);
                }
            }
        }

        /// <summary>
        /// 读取响应结点
        /// </summary>
        /// <param name="Node">结点</param>
        /// <param name="Notify">联动响应对象</param>
        private void ReadNotify(XmlNode Node, ILinkageNotify Notify)
        {
            // Only public properties marked LocalSaved whose name equals an attribute name are
            // set, and other attributes are ignored. Enums are stored as numbers: an attribute
            // value of 2 is parsed with Convert.ToInt16 and becomes the enum member with value 2.
            // Other types go through Convert.ChangeType, which throws for text it cannot convert.
            Type type = Notify.GetType();
            PropertyInfo[] pinfos = type.GetProperties();
            foreach (XmlAttribute attr in Node.Attributes)
            {
                foreach (PropertyInfo pinfo in pinfos)
                {
                    object[] attributes = pinfo.GetCustomAttributes(typeof(LocalSaved), false);
                    foreach (object obj in attributes)
                    {
                        if (obj is LocalSaved && pinfo.Name == attr.Name)
                        {
                            if (pinfo.PropertyType.IsEnum)
                            {
                                pinfo.SetValue(Notify, Enum.ToObject(pinfo.PropertyType, Convert.ToInt16(attr.Value)), null);
                            }
                            else
                            {
                                pinfo.SetValue(Notify, Convert.ChangeType(attr.Value, pinfo.PropertyType), null);
                            }
                        }
                    }
                }
            }
        }
        #endregion

        #region 保存XML文件
        /// <summary>
        /// 写入结点属性
        /// </summary>
        /// <param name="writer"> XML文件写入者</param>
        /// <param name="Name">属性名称</param>
        /// <param name="Value">属性值</param>
        private void WriteAttribute(XmlWriter writer, string Name, string Value)
        {
            // No WriteEndAttribute call is needed, because the writer closes the open attribute
            // when the next attribute, element or end tag is written.
            writer.WriteStartAttribute(Name);
            writer.WriteValue(Value);
        }

        /// <summary>
        /// 保存XML文件
        /// </summary>
        public void Save()
        {
            // The flag is checked before the lock is taken; a Save with no changes since the last
            // load or save writes nothing and raises no Saved event.
            if (!m_IsDirty)
            {
                return;
            }

            lock (this)
            {
                XmlWriterSettings Settings = new XmlWriterSettings();
                Settings.Indent = true;
                Settings.IndentChars = "  ";

                if (!Directory.Exists(FilePath))
                {
                    Directory.CreateDirectory(FilePath);
                }

                LoggingService.Debug("开始保存AlarmLinkage数据");

                // XmlWriter.Create replaces any existing file, so afterwards the file holds only
                // the rules that are in memory at this point.
                using (XmlWriter Writer = XmlWriter.Create(FileName, Settings))
                {
                    Writer.WriteStartElement(ResourceStrings.AlarmLinkageNotify);

                    foreach (KeyValuePair<Device, DeviceAlarmRelation> item in m_DeviceAlarmRelationCollection)
                    {
                        if (item.Value.AlarmRelationCollection.Count == 0)
                        {
                            //此设备没有绑定告警联动关系
                            continue;
                        }
                        // Output nests as AlarmLinkageNotify, then Device with an ID attribute,
                        // then AlarmType with ID and Name, then one element per notify named by
                        // its ID, which is the shape Read parses back.
                        Writer.WriteStartElement(ResourceStrings.Device);
                        Writer.WriteStartAttribute(ResourceStrings.ID);
                        Writer.WriteValue(item.Key.ID);

                        foreach(AlarmNotifyRelation ar in item.Value.AlarmRelationCollection)
                        {
                            Writer.WriteStartElement(ResourceStrings.AlarmType);
                            WriteAttribute(Writer, ResourceStrings.ID, ar.FaultType.ID);
                            WriteAttribute(Writer, ResourceStrings.Name, ar.FaultType.Name);

                            foreach (ILinkageNotify Notify in ar.Processors)
                            {
                                // A failing notify is logged and skipped; WriteNotify closes its
                                // own element in a finally block, so the enclosing AlarmType and
                                // Device elements still close in order.
                                try
                                {
                                    WriteNotify(Writer, Notify);
                                }
                                catch (Exception e)
                                {
                                    LoggingService.Error(e);
                                }
                            }
                            Writer.WriteEndElement();
                        }
                        Writer.WriteEndElement();
                    }
                    Writer.WriteEndElement();
                    Writer.Flush();
                }
                OnSaved(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// 保存(同步执行)
        /// </summary>
        public void SaveAsync()
        {
            // Runs on the caller's thread and blocks until the file is written, unlike ReadAsync.
            Save();
        }

        /// <summary>
        /// 写入响应结点
        /// </summary>
        /// <param name="Writer">XML文件写入者</param>
        /// <param name="Notify">响应类</param>
        private void WriteNotify(XmlWriter Writer, ILinkageNotify Notify)
        {
            // The element is named by the notify's ID, which must equal its register's ID for
            // ReadAlarmNotify to find the register when loading.
            Writer.WriteStartElement(Notify.ID);
            try
            {
                Type type = Notify.GetType();
                PropertyInfo[] pinfos = type.GetProperties();
                foreach (PropertyInfo pinfo in pinfos)
                {
                    object[] attributes = pinfo.GetCustomAttributes(typeof(LocalSaved), false);
                    foreach (object obj in attributes)
                    {
                        if (obj is LocalSaved)
                        {
                            string Value = string.Empty;
                            // Enum values are written as their integer value and other values with
                            // ToString, the forms ReadNotify converts back; if reading a property
                            // throws, the finally block still closes the element.
                            if (pinfo.PropertyType.IsEnum)
                            {
                                Value = Convert.ToString((int)pinfo.GetValue(Notify, null));
                            }
                            else
                            {
                                Value = pinfo.GetValue(Notify, null).ToString();
                            }
                            WriteAttribute(Writer, pinfo.Name, Value);
                        }
                    }
                }
            }
            finally
            {
                Writer.WriteEndElement();
            }
        }
        #endregion 保存XML文件
        #region 告警联动实现

        /// <summary>
        /// 联动的实现
        /// </summary>
        /// <param name="e">AlarmEventArgs或AnnunciateEventArgs的实例</param>
        private void Notify(object e)
        {
            // Until a Read has completed, events are dropped without any lookup.
            if (!IsHaveData)
            {
                return;
            }

            if (e is AlarmEventArgs)
            {
                AlarmEventArgs AlarmArgs = e as AlarmEventArgs;
                // This lookup adds an empty relation for a device with no rules and marks the data
                // dirty.
                DeviceAlarmRelation AlarmRelation = GetDeviceAlarmRelationByDevice(AlarmArgs.Alarm.Device);

                foreach (AlarmNotifyRelation ar in AlarmRelation.AlarmRelationCollection)
                {
                    // For a matching fault type, every processor runs when State is true; when
                    // State is false, a processor runs only if its IsNotifyAlarmElimination is
                    // set. Each processor's exception is logged, so the remaining processors still
                    // run.
                    if (ar.FaultType == AlarmArgs.Alarm.Fault)
                    {
                        LoggingService.Debug(AlarmArgs.Alarm.Device.Name + "::" + AlarmArgs.Alarm.Fault.Name + "::" + AlarmArgs.State);

                        foreach (ILinkageNotify Notify in ar.Processors)
                        {
                            try
                            {
                                if (AlarmArgs.State)
                                {
                                    Notify.DoNotify(AlarmArgs);
                                }
                                else
                                {
                                    if (Notify.IsNotifyAlarmElimination)
                                    {
                                        Notify.DoNotify(AlarmArgs);
                                    }
                                }
                            }
                            catch (Exception ae)
                            {
                                LoggingService.Error(ae);
                            }
                        }
                    }
                }
            }
            else if (e is AnnunciateEventArgs)
            {
                AnnunciateEventArgs Args = e as AnnunciateEventArgs;
                DeviceAlarmRelation Relation = GetDeviceAlarmRelationByDevice(Args.Annunciate.AnnunciateDevice);

                foreach (AlarmNotifyRelation ar in Relation.AlarmRelationCollection)
                {
                    // Any relation whose fault type is an AnnunciatorFaultType fires, whichever
                    // one it is, and only a Raise state leads to a call.
                    if (ar.FaultType is AnnunciatorFaultType)
                    {
                        LoggingService.Debug("报警联动");

                        foreach (ILinkageNotify Notify in ar.Processors)
                        {
                            try
                            {
                                if (Args.AnnunciateState == AnnunciateState.Raise)
                                {
                                    // Processors take AlarmEventArgs, so the annunciator raise is
                                    // passed on as a new alarm on the annunciator's device with
                                    // State true.
                                    AlarmEventArgs al = new AlarmEventArgs();
                                    al.Alarm = new Alarm();
                                    al.Alarm.Device = Args.Annunciate.AnnunciateDevice;
                                    if (al.Alarm.Device != null)
                                    {
                                        al.Alarm.State = AlarmState.NewAlarm;
                                        al.State = true;
                                        Notify.DoNotify(al);
                                    }
                                    else
                                    {
                                        LoggingService.Error("AnnunciateDevice is null");
                                    }
                                }
                            }
                            catch (Exception ae)
                            {
                                LoggingService.Error(ae);
                            }
                        }
                    }
                }
            }
        }

        public void AlarmNotify(object sender, EventArgs e)
        {
            // Each event is handled on its own background thread, so the raising code is not held
            // up by processors; several notifications can run at once in no set order.
            Thread t = new Thread(new ParameterizedThreadStart(Notify));
            t.IsBackground = true;
            t.Start(e);
        }
        #endregion
    }
}
