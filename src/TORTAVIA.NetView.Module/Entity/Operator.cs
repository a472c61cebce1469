/*
 * Defines the platform user entity and the property-bag plumbing that entities use. PlatformUser
 * saves through a protocol call and blocks Delete, while DoLogout reaches the base deletion
 * directly. Moving a user to another office also sends a belong-change request.
 * PropertyBagAttribute holds an add-in tree path; its PropertyBagTypes builds
 * PropertyBagDescriptor items through PropertyBagDoozer, then scans the assemblies of each
 * descriptor's add-in for the named class. AbstratctPropertyBag fixes the order of each operation:
 * the subclass hook runs, then the bag's own event fires, then the owner is notified.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;

using TORTAVIA.NetView.Proxy;
using System.Security.Principal;
using ICSharpCode.Core;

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
            // The setter is protected internal, so only this assembly and subclasses can reassign
            // the parent office.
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
        /// <summary>
        /// Defaults to one concurrent session until a value is assigned.
        /// </summary>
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


        /// <summary>
        /// Starts at int.MaxValue until a value is assigned.
        /// </summary>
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
        private string m_Password;
        /// <summary>
        /// 新建平台人员的登录密码（明文，保存时加密发送），未设置时为默认密码
        /// </summary>
        public string Password
        {
            // A never-set or null password reads as DefaultPassWord. Setting null brings the
            // default back, but an empty string is returned as it is.
            get { return m_Password ?? DefaultPassWord; }
            set { m_Password = value; }
        }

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
                // The name "admin" is tested first, so it gets the super-administrator label
                // whatever its UserType. Users of any other type fall back to base.Description.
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
                // The setter writes only the base value, so a value set here shows only for users
                // not named "admin" whose type is none of the three listed.
                base.Description = value;
            }
        }

        #region 实现接口方法

        protected internal override string InternalSave()
        {
            return Protocols.P50051_IE_D_USER_SAVE(this);
        }

        protected internal override void InternalDelete()
        {
            // The Logout state is saved to the server first, then the user is removed from its
            // office. Items.Remove must run before ParentOffice is cleared, because it reads
            // ParentOffice.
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
            // Delete always throws with a localized message. DoLogout skips this override by
            // calling base.Delete directly.
            throw new Exception(ResourceService.GetString("TORTAVIA.NetView.Zxvnms.PlatformUser.DeletePlatformUserInfo"));
        }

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
            // The base move runs first, then protocol 50223 reports the change. It sends the
            // user's ID as device_id, the target office ID and fg 1, and the returned DataSet is
            // not used.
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
            // Forwards the change to ModuleManager with this user wrapped in the event arguments,
            // after the base handling has run.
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
            // Returns AuthorityService.Operator as the identity's authentication type.
            get { return AuthorityService.Operator; }//维护人员的身份验证类型
        }

        #endregion
    }

    public class PropertyBagDescriptor
    {
        /// <summary>
        /// Holds the full type name taken from the codon's "class" property; it is matched later
        /// against Type.FullName.
        /// </summary>
        public string Class { get; set; }  
        public ICSharpCode.Core.Codon Codon { get; set; }
    }

    
    public class PropertyBagDoozer : ICSharpCode.Core.IDoozer
    {
        #region IDoozer 成员

        /// <summary>
        /// Ignores caller and subItems. The codon itself is kept so that GetPropertyBagTypes can
        /// reach its add-in's runtimes.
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
            // Returns false, leaving condition handling to the add-in tree rather than this
            // doozer.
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
            // Read-only; the bag is fixed by the constructor.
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

        /// <summary>
        /// Stays null until PropertyBagTypes is first read. After that the built list, even an
        /// empty one, is reused without rescanning.
        /// </summary>
        private IList<Type> m_PropertyBagTypes;
        /// <summary>
        /// 获取类所关联的属性包类型集合
        /// </summary>
        public IList<Type> PropertyBagTypes
        {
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

            // A path with no tree node gives an empty list without building any items.
            if (!AddInTree.ExistsTreeNode(Path))
                return types;

          

            IList<PropertyBagDescriptor> pbds = AddInTree.BuildItems<PropertyBagDescriptor>(Path, null);
            Type[] all;
            foreach (PropertyBagDescriptor pbd in pbds)
            {
                try
                {
                    // Descriptors without a class name add nothing.
                    if (!string.IsNullOrEmpty(pbd.Class))
                    {
                        foreach (ICSharpCode.Core.Runtime runtime in pbd.Codon.AddIn.Runtimes)
                        {

                            // Every type of every runtime assembly is compared by FullName. Each
                            // match is added, so a name found in two runtimes yields two entries.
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
                    // Any exception, for example from GetTypes, is logged and skips the rest of
                    // that descriptor. Types already found for it stay in the list.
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
        /// <summary>
        /// Must be set before Initialize, Refresh or Save, since each of them ends by calling a
        /// method on Owner.
        /// </summary>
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
            // The subclass work runs first, then Initialized fires, then the owner is told. If
            // InternalInitialize throws, neither notification happens.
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
            // Same order as Initialize: InternalRefresh runs, then Refreshed fires, then the owner
            // is notified.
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
            // Validity is checked before any work. An invalid bag throws with the owner and its
            // name, and it neither updates nor raises Updated or the owner notification.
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
