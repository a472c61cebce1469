/*
 * Represents an ordinary user account that also acts as an IIdentity. It keeps login settings
 * within set ranges, and it keeps its place in a Group's Customers collection in step with its
 * Group reference. Save, delete, password reset and state change each build a numbered protocol
 * request with ProtocolBuilder and send it through DataService. The request goes to the proxy for
 * the Group's ForeignRoute path when one exists, and to the default proxy otherwise. Each of these
 * server calls reads Group.ForeignRoute, so the customer must be attached to a Group before any of
 * them runs.
 */
using System;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Security.Principal;
using TORTAVIA.NetView.Proxy;

namespace TORTAVIA.NetView.Module.Entity
{
    /// <summary>
    /// 描述  ：普通用户
    /// </summary>
    [DefaultUIInfo("TORTAVIA.NetView.Utility", "TORTAVIA.NetView.Utility.Base.DefaultUIInfo.CommonCustomerUIInfo")]
    [DefaultEditor("TORTAVIA.NetView.Utility", "TORTAVIA.NetView.Utility.DefaultEditor.CommonCustomerEditForm")]
    [PropertyBag("/PropertyBags/CommonCustomer")]
    public class CommonCustomer : Customer, IIdentity
    {

        #region --成员变量--
        /// <summary>
        /// Starts at 1, the lowest value the Level setter allows; the setter keeps it within 1 to
        /// 64.
        /// </summary>
        private int m_Level = 1;            //登录的安全级别
        private Group m_Group;              //客户所属的集团
        /// <summary>
        /// Defaults to 1; the LoginCount setter raises any negative value to 0.
        /// </summary>
        private int m_LoginCount = 1;       //登录次数
        /// <summary>
        /// Defaults to 30 and is sent as iValidTime on save; the setter accepts any value
        /// unchanged.
        /// </summary>
        private int m_ValidDays = 30;       //有效期
        private AuthorityType m_AuthorityType;        //授权方式
        #endregion

        #region --公开属性--
        [System.ComponentModel.Browsable(false)]
        string IIdentity.AuthenticationType
        {
            // Reports the constant AuthorityService.CommonCustomer as the authentication type, the
            // same for every instance.
            get { return AuthorityService.CommonCustomer; }
        }

        /// <summary>
        /// 所属集团
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        [RollBack(true)]
        public Group Group
        {
            get { return m_Group; }
            // Internal, so only this assembly can move a customer. The setter removes it from the
            // old group's Customers and adds it to the new one unless it is already listed.
            // Assigning null just detaches it, and assigning the current group does nothing.
            internal set
            {
                if (m_Group != value)
                {
                    if (m_Group != null)
                    {
                        m_Group.Customers.Remove(this);
                    }
                    if (value != null && !value.Customers.Contains(this))
                    {
                        value.Customers.Add(this);
                    }
                    m_Group = value;
                }
            }
        }

        /// <summary>
        /// 用户级别
        /// </summary>
        [RollBack(true)]
        public int Level
        {
            get { return m_Level; }
            set
            {
                // Clamps into 1..64: for example 0 becomes 1, 100 becomes 64 and 10 stays 10.
                m_Level = value < 1 ? 1 : (value > 64 ? 64 : value);
            }
        }

        /// <summary>
        /// 登录次数
        /// </summary>
        [RollBack(true)]
        public int LoginCount
        {
            get{ return m_LoginCount;}
            set
            {
                // Stores the value first and then overwrites negatives, so -3 ends as 0 while 0
                // and above are kept.
                m_LoginCount = value;
                if(value < 0)
                {
                    m_LoginCount = 0;
                }
            }
        }

        /// <summary>
        /// 用户的授权方式
        /// </summary>
        [RollBack(true)]
        public AuthorityType AuthorityType
        {
            get{ return m_AuthorityType;}
            set{ m_AuthorityType = value;}
        }

        /// <summary>
        /// 有效天数
        /// </summary>
        [RollBack(true)]
        public int ValidDays
        {
            get{ return m_ValidDays;}
            set{ m_ValidDays = value;}
        }

        private string m_Email;
        /// <summary>
        /// 邮件地址
        /// </summary>
        [RollBack(true)]
        public string Email
        {
            get { return m_Email; }
            set { m_Email = value; }
        }

        private string m_Phone;
        /// <summary>
        /// 手机号
        /// </summary>
        [RollBack(true)]
        public string Phone
        {
            get { return m_Phone; }
            set { m_Phone = value; }
        }

        private string m_Password;
        /// <summary>
        /// 新建用户的登录密码（明文，保存时加密发送），未设置时为默认密码
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public string Password
        {
            // Falls back to Role.DefaultPassWord while no password has been set, so a new user
            // saved without one is sent the encrypted default password.
            get { return m_Password ?? Role.DefaultPassWord; }
            set { m_Password = value; }
        }
        #endregion

        #region --持久化--
        override protected internal string InternalSave()
        {
            ProtocolBuilder pb = null;
            ProtocolNode protocolnode;
            // Read before branching, so both add and update need a Group; a null ForeignRoute
            // means the default proxy is used.
            Route route = Group.ForeignRoute;
            if (IsNew)
            {
                // New users go through protocol 50011 with the encrypted password; existing users
                // use 50015 below.
                pb = new ProtocolBuilder(50011);
                protocolnode = pb.CreateNode("IE_USER_ADD");
                protocolnode.AddAttribute("user_id", ID);
                protocolnode.AddAttribute("user_name", Name);
                protocolnode.AddAttribute("login_user_id", ModuleManager.Instance.Context.User.ID);
                // Sent encrypted via ModuleManager.Encrypt; the plain value in m_Password is left
                // as it is.
                protocolnode.AddAttribute("user_pwd", ModuleManager.Encrypt(Password));
                protocolnode.AddAttribute("user_state", Convert.ToInt32(State));
                protocolnode.AddAttribute("user_level", Level);
                protocolnode.AddAttribute("user_group_id", Group.ID);
                protocolnode.AddAttribute("login_client_type", Convert.ToInt32(LoginType));
                protocolnode.AddAttribute("login_count", LoginCount);
                protocolnode.AddAttribute("email", Email);
                protocolnode.AddAttribute("phone", Phone);
                protocolnode.AddAttribute("authen_type", Convert.ToInt32(AuthorityType));
                protocolnode.AddAttribute("iValidTime", ValidDays);

                DataSet ds = null;
                if (route == null)
                {
                    ds = DataService.Proxy.ProcessToDataSet(pb.GetXML());
                }
                else
                {
                    ds = DataService.GetProxy(route.RoutePath).ProcessToDataSet(pb.GetXML());
                }
                // The server-assigned id is taken from the first row of IE_USER_ADD_RES and
                // returned as the result of InternalSave.
                DataTable table = ds.Tables["IE_USER_ADD_RES"];
                return table.Rows[0]["user_id"].ToString();
            }
            else
            {
                pb = new ProtocolBuilder(50015);
                protocolnode = pb.CreateNode("IE_USER_UPDATE");
                protocolnode.AddAttribute("user_id", ID);
                protocolnode.AddAttribute("user_name", Name);
                protocolnode.AddAttribute("login_user_id", ModuleManager.Instance.Context.User.ID);
                // Updates send an empty user_pwd, so the value in Password is only transmitted
                // when the user is new.
                protocolnode.AddAttribute("user_pwd", "");
                protocolnode.AddAttribute("user_state", Convert.ToInt32(State));
                protocolnode.AddAttribute("user_level", Level);
                protocolnode.AddAttribute("user_group_id", Group.ID);
                protocolnode.AddAttribute("login_client_type", Convert.ToInt32(LoginType));
                protocolnode.AddAttribute("login_count", LoginCount);
                protocolnode.AddAttribute("email", Email);
                protocolnode.AddAttribute("phone", Phone);
                protocolnode.AddAttribute("authen_type", Convert.ToInt32(AuthorityType));
                protocolnode.AddAttribute("iValidTime", ValidDays);


                if (route == null)
                {
                    DataService.Proxy.ProcessToDataSet(pb.GetXML());
                }
                else
                {
                    DataService.GetProxy(route.RoutePath).ProcessToDataSet(pb.GetXML());
                }
                // An update returns an empty string because no id is read from the response.
                return "";
            }
        }
        #endregion

        #region --持久化--   
        /// <summary>
        /// 永久删除对象
        /// </summary>
        override protected internal void InternalDelete()
        {
            ProtocolBuilder pb = new ProtocolBuilder(50019);
            ProtocolNode protocolnode = pb.CreateNode("IE_USER_DELETE");
            protocolnode.AddAttribute("user_id", ID);
            // Order matters here: the delete request goes out first, then the customer leaves
            // Group.Customers, then the base class finishes its own deletion.
            Route route = Group.ForeignRoute;
            if (route == null)
            {
                DataService.Proxy.ProcessToDataSet(pb.GetXML());
            }
            else
            {
                DataService.GetProxy(route.RoutePath).ProcessToDataSet(pb.GetXML());
            }
            Group.Customers.Remove(this);

            base.InternalDelete();
        }
        #endregion
         
        #region --公开方法--
        /// <summary>
        /// 改变Customer所属的Group
        /// </summary>
        /// <param name="g"></param>
        public void ChangeGroup(Group g)
        {
            // Unlike the Group setter, null is rejected here instead of detaching the customer.
            if (g == null)
            {
                throw new ArgumentNullException("ChangeGroup's g can't null");

            }
            if (m_Group != g)
            {
                if (m_Group != null)
                {
                    m_Group.Customers.Remove(this);
                }
                m_Group = g;
                // Added without a Contains check, unlike the Group setter.
                g.Customers.Add(this);
            }
        }

        /// <summary>
        /// 重置登录的用户的密码
        /// </summary>
        public override void ReSetPassWord()
        {
            ProtocolBuilder pb = new ProtocolBuilder(50017);
            ProtocolNode protocolnode = pb.CreateNode("IE_USER_PSWD_RESET");
            protocolnode.AddAttribute("user_id", ID);
            // Sends the encrypted Role.DefaultPassWord; the local Password value is not changed by
            // this reset.
            protocolnode.AddAttribute("user_pwd", ModuleManager.Encrypt(Role.DefaultPassWord));
            Route route = Group.ForeignRoute;
            if (route == null)
            {
                DataService.Proxy.ProcessToDataSet(pb.GetXML());
            }
            else
            {
                DataService.GetProxy(route.RoutePath).ProcessToDataSet(pb.GetXML());
            }
        }

        /// <summary>
        /// 更改用户状态
        /// </summary>
        /// <param name="state">状态</param>
        public override void UpdateState(State state)
        {
            // Setting the same state again sends nothing and raises no update notification.
            if (this.State != state)
            {
                // The local State is assigned before the request is built and sent.
                this.State = state;
                ProtocolBuilder pb = new ProtocolBuilder("50097");
                ProtocolNode pn = pb.CreateNode("IE_S_USER_STOP");
                pn.AddAttribute("login_user_id", ModuleManager.Instance.Context.User.ID);
                pn.AddAttribute("id", this.ID);
                // Supplies the type code from Gettypefor50097Protocol, which this class overrides
                // to return "3".
                pn.AddAttribute("type", this.Gettypefor50097Protocol());
                pn.AddAttribute("action", Convert.ToInt32(state));
                Route route = Group.ForeignRoute;

                if (route == null)
                {  
                    DataService.Proxy.ProcessToDataSet(pb.GetXML());
                }
                else
                {
                    DataService.GetProxy(route.RoutePath).ProcessToDataSet(pb.GetXML());
                }
                // Raised only after the request has been sent, so listeners are notified once the
                // server call has been made.
                this.OnItemUpdated();
            }
        }

        /// <summary>
        /// Type code this class sends in the 50097 state-change request.
        /// </summary>
        protected override string Gettypefor50097Protocol()
        {
            return "3";
        }
        #endregion
    }
}
