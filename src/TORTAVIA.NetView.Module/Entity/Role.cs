/*
 * Role is the base class for user roles and maps user-type values and id strings to its concrete
 * subclasses. An instance carries a login flag, a lower-cased name and a state. It talks to the
 * server through protocol requests sent to DataService.Proxy: one resets the password, one changes
 * the state and one loads the role's groups. Groups are loaded lazily and cached, and customers
 * are held only locally. Subclasses supply the type code for the state request. Customer adds a
 * login type on top of Role.
 */
using System;
using System.Data;

using System.Xml.Serialization;
using TORTAVIA.NetView.Proxy;
using System.Security.Principal;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using TORTAVIA.NetView.Module.Entity.Security;
using System.Security.Permissions;
using System.Reflection;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Module.Collection;
using System.Runtime.CompilerServices;
using ICSharpCode.Core;

namespace TORTAVIA.NetView.Module.Entity
{
	/// <summary>
	/// 本质上FixedRole后面的角色不再用来表示具体用户的权限，而是表示用户某一种类型
	/// 权限的确定将由对象拥有的各种的属性来决定
	/// </summary>
	public class Role : SubItem, IIdentity, IState
	{
        
        /// <summary>
        /// An unlisted user type returns null.
        /// </summary>
        public static Role BuildRole(UserType usertype)
        {
            Role role = null;
            if(usertype == UserType.Administrator)
            {
                role = new Administrator();
            }
            else if(usertype == UserType.CommonCustomer)
            {
                role = new CommonCustomer();
            }
            else if(usertype == UserType.EnterpriseAdmin)
            {
                role = new EnterpriseAdmin();
            }
            else if(usertype == UserType.Operator)
            {
                role = new Operator();
            }
            else if(usertype == UserType.Watch)
            {
                role = new Watch();
            }
            return role;
        }

        /// <summary>
        /// 得到固定用户的类型
        /// 该函数不应该出现在该基类中
        /// </summary>
        /// <param name="id">值为1～5</param>
        /// <returns></returns>
        public static Type GetRoleType(string id)
        {
            // A null id throws here. Surrounding spaces are removed, so " 3 " still maps to
            // EnterpriseAdmin.
            id = id.Trim();
            if (id == "1")
            {
                return typeof(Administrator);
            }
            else if (id == "2")
            {
                return typeof(Operator);
            }
            else if (id == "3")
            {
                return typeof(EnterpriseAdmin);
            }
            else if (id == "4")
            {
                return typeof(CommonCustomer);
            }
            else if (id == "5")
            {
                return typeof(Watch);
            }
            else
            {
                // Any other id, such as "0" or "6", yields the base Role type rather than null,
                // unlike BuildRole.
                return typeof(Role);
            }
        }
		#region IIdentity member

		/// <summary>
		/// Starts false and can only be set from inside this assembly, through the internal setter.
		/// </summary>
		private bool m_IsAuthenticated;

		/// <summary>
		/// 表示是否登陆过
		/// </summary>
		[Browsable(false)]
		public bool IsAuthenticated
		{
			get{return m_IsAuthenticated;}
			internal set{m_IsAuthenticated = value;}
		}
		
        /// <summary>
        /// Subclasses may override this; the base class reports AuthorityService.Unknown.
        /// </summary>
        public virtual string AuthenticationType
        {
            get { return AuthorityService.Unknown; } 
        }

		/// <summary>
		/// Static and shared by every role, so setting it changes the password that every later
		/// ReSetPassWord sends.
		/// </summary>
		public static string DefaultPassWord
		{
			get
			{
				return m_DefaultPassWord;
			}
			set
			{
				m_DefaultPassWord = value;
			}
		}

		public virtual void ReSetPassWord()
		{
			ProtocolBuilder builder = new ProtocolBuilder(50055);
			ProtocolNode Node = builder.CreateNode("IE_D_pwd_reset");
			// login_user_id is the current logged-in user from the module context, while user_id
			// is the role being reset.
			Node.AddAttribute("login_user_id", ModuleManager.Instance.Context.User.ID);
			Node.AddAttribute("user_id",this.ID);
			// The default password is encrypted before it is sent, and the reply is not inspected.
			Node.AddAttribute("pwd",ModuleManager.Encrypt(DefaultPassWord));
			DataSet ds = Proxy.DataService.Proxy.ProcessToDataSet(builder.GetXML());
		}

		/// <summary>
		/// New roles start Active, so UpdateState(State.Active) on a fresh role sends nothing.
		/// </summary>
		private State m_State = State.Active;
		[RollBack(true)]
		public State State
		{
			get
			{
				return m_State;
			}
			set
			{
				m_State = value;
			}
		}
		
		/// <summary>
		/// A plain Role instance; its Gettypefor50097Protocol is the base version, which logs a
		/// warning.
		/// </summary>
		public static Role UnKnownUser = new Role();

		// The password that a reset, or a new user, is given; a setting, "888888" unless set.
		private static string m_DefaultPassWord = PropertyService.Get("TORTAVIA.NetView.DefaultPassWord", "888888");

		#endregion

		#region Name与基类不同之处所在
		[RollBack(true)]
		public override string Name
		{
			get
			{
				return base.Name;
			}
			// ToLower is called on the value, so assigning a null name throws.
			set
			{
				// Names of roles are stored lower-cased, so "Admin" and "admin" are the same name.
				base.Name = value.ToLower();
			}
		}

		/// <summary>
		/// Subclasses override this to give the type code for the state-change request; the base
		/// version logs a warning and sends "-1".
		/// </summary>
		protected virtual string Gettypefor50097Protocol()
		{
			LoggingService.Warn("代码不应该执行到这里");
			return "-1";
		}
		/// <summary>
		/// Does nothing if the state is unchanged; the local state is set before the server call,
		/// so a failed call leaves it changed.
		/// </summary>
		public virtual void UpdateState(State state)
		{
			if(this.State != state)
			{
				this.State = state;
				ProtocolBuilder builder = new ProtocolBuilder("50097");
				ProtocolNode node = builder.CreateNode("IE_S_USER_STOP");
				node.AddAttribute("login_user_id", ModuleManager.Instance.Context.User.ID);
				node.AddAttribute("id", this.ID);
				node.AddAttribute("type", Gettypefor50097Protocol());
				// The action is the integer value of the State enum.
				node.AddAttribute("action", Convert.ToInt32(state));
				Proxy.DataService.Proxy.ProcessToDataSet(builder.GetXML());
				// Listeners are told of the update once the request returns, whatever the reply
				// contains.
				OnItemUpdated();
			}
		}

        private IDNameCollection<CommonCustomer> m_Customers;

        public IDNameCollection<CommonCustomer> Customers
        {
            get
            {
                // Created empty on first access; nothing in this class fills it from the server.
                if(m_Customers == null)
                {
                    m_Customers = new IDNameCollection<CommonCustomer>();
                }
                return m_Customers;
            }
        }

        #region Groups
        private IDNameCollection<Group> m_Groups;

        /// <summary>
        /// Loaded from the server once on first access and cached; a missing result or table leaves
        /// the collection empty.
        /// </summary>
        public IDNameCollection<Group> Groups
        {
            get
            {
                if(m_Groups == null)
                {
                    // The field is set before the request, so if the request throws, later reads
                    // get the empty list and never retry.
                    m_Groups = new IDNameCollection<Group>();
                    ProtocolBuilder pb = new ProtocolBuilder(50021);
                    ProtocolNode pn = pb.CreateNode("IE_USER_GROUP_QUERY");
                    // Here login_user_id is this role's own ID, not the context user's as in
                    // ReSetPassWord; the empty group name is sent as the name filter.
                    pn.AddAttribute("login_user_id", this.ID);
                    pn.AddAttribute("user_group_name", "");
                    DataSet ds = TORTAVIA.NetView.Proxy.DataService.Proxy.ProcessToDataSet(pb.GetXML());
                    if (ds != null)
                    {
                        DataTable dt = ds.Tables["IE_USER_GROUP"];
                        if (dt != null)
                        {
                            foreach (DataRow row in dt.Rows)
                            {
                                Group group = new Group();
                                group.ID = row["user_group_id"].ToString();
                                group.Name = row["user_group_name"].ToString();
                                // iStateFlag is parsed as an integer and cast to State, so a
                                // non-numeric value throws a FormatException.
                                group.State =(State) Convert.ToInt32(row["iStateFlag"].ToString());
                                // Each loaded group points back to this role as its parent.
                                group.ParentRole = this;
                                m_Groups.Add(group);
                            }
                        }
                    }
                }
                return m_Groups;
            }
        }

        /// <summary>
        /// The new group has no ID yet and is only added to the local list, not sent to the server.
        /// </summary>
        public Group CreateGroup()
        {
            Group group = new Group();
            group.ParentRole = this;
            // Going through the Groups property means the first call loads the server's groups
            // before the new one is added.
            Groups.Add(group);
            return group;

        }
        #endregion
        #endregion
	}

	/// <summary>
	/// Abstract base for customer roles; it adds only a login type, marked RollBack like Name and
	/// State.
	/// </summary>
	public abstract class Customer : Role
	{
		private LoginType m_LoginType;
		[RollBack(true)]
		public LoginType LoginType
		{
			get{return m_LoginType;}
			set{m_LoginType = value;}
		}
	}
}
