/*
 * Represents a customer account that also acts as an IIdentity. It keeps its group membership in
 * step with the group's Customers list and clamps numeric settings in its setters. Saving and
 * deleting send numbered protocol requests built with ProtocolBuilder through DataService.Proxy: a
 * new account is added and the server's user_id is returned, and an existing one is updated.
 * Deleting also takes the account out of its group before the base class finishes. Group must be
 * set before saving or deleting, since its ID is sent and its Customers list is used.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;


using ICSharpCode.Core;
using TORTAVIA.NetView.Proxy;
using System.Security.Principal;
using TORTAVIA.NetView.Module.Collection;

namespace TORTAVIA.NetView.Module.Entity
{
    /// <summary>
    /// commoncustomer
    /// </summary>
    [DefaultUIInfo("TORTAVIA.NetView.Utility", "TORTAVIA.NetView.Utility.Base.DefaultUIInfo.CommonCustomerUIInfo")]
    [DefaultEditor("TORTAVIA.NetView.Utility", "TORTAVIA.NetView.Utility.DefaultEditor.CommonCustomerEditForm")]
    [PropertyBag("/PropertyBags/CommonCustomer")]
    public class CommonCustomer : Customer, IIdentity
    {
        

        #region 常见客户

        [Browsable(false)]
        string IIdentity.AuthenticationType
        {
            get
            {
                // Reports AuthorityService.CommonCustomer as the authentication type of this
                // identity.
                return AuthorityService.CommonCustomer;
            }
        }
        /// <summary>
        /// 用户登录优先级
        /// </summary>
        private int m_Level = 1;
        /// <summary>
        /// 用户登录允许登录最大数
        /// </summary>
        private int m_LoginCount= 1;

        private Group m_Group;
        /// <summary>
        /// 客户组
        /// </summary>
        [RollBack(true)]
        [Browsable(false)]
        public Group Group
        {
            get { return m_Group; }
            internal set
            {
                // Moving between groups removes this customer from the old group's list and adds
                // it to the new one only if it is absent, so both sides agree and no duplicate is
                // added; setting null only leaves the old group.
                if(m_Group != value)
                {
                    if (m_Group != null)
                        m_Group.Customers.Remove(this);

                    if (value != null && !value.Customers.Contains(this))
                        value.Customers.Add(this);

                    m_Group = value;
                }
            }
        }

        [RollBack(true)]
        public int Level
        {
            get { return m_Level; }
            set 
            {
                // Values are clamped to the range 1 to 64: setting 0 stores 1, 100 stores 64, and
                // 10 stores 10.
                m_Level = value;
                if (value < 1)
                {
                    m_Level = 1;
                }
                if (value > 64)
                {
                    m_Level = 64;
                }
            }
        }
        [RollBack(true)]
        public int LoginCount
        {
            get { return m_LoginCount; }
            set
            {
                // Negative counts are stored as 0, so -3 becomes 0; there is no upper bound.
                m_LoginCount = value;

                if (value < 0)
                    m_LoginCount = 0;
            }
        }

        private AuthorityType m_AuthorityType;
        /// <summary>
        /// 授权方式
        /// </summary>
        [RollBack(true)]
        public AuthorityType AuthorityType
        {
            get
            {
                return m_AuthorityType;
            }

            set
            {
                m_AuthorityType = value;
            } 
        }


        private int m_ValidDays = 30;
        /// <summary>
        /// 有效天数
        /// </summary>
        [RollBack(true)]
        public int ValidDays
        {
            get
            {
                return m_ValidDays;
            }

            set
            {
                m_ValidDays = value;
            }
        }

        protected internal override string InternalSave()
        {
            ProtocolBuilder builder = null;

            // A new account is sent as an add request carrying the default password encrypted by
            // ModuleManager.Encrypt. The ID the server assigns is read from the first row of
            // IE_USER_ADD_RES, and a response without that table or row throws.
            if (IsNew)
            {
                builder = new ProtocolBuilder(50011);

                ProtocolNode node = builder.CreateNode("IE_USER_ADD");
                node.AddAttribute("user_id", ID);
                node.AddAttribute("user_name", Name);
                node.AddAttribute("login_user_id", ModuleManager.Instance.Context.User.ID);
                node.AddAttribute("user_pwd", ModuleManager.Encrypt(Role.DefaultPassWord));

                node.AddAttribute("user_state", Convert.ToInt32(State));
                node.AddAttribute("user_level", Level);
                node.AddAttribute("user_group_id", Group.ID);
                node.AddAttribute("login_client_type", Convert.ToInt32(LoginType));
                node.AddAttribute("login_count", LoginCount);
                node.AddAttribute("authen_type", Convert.ToInt32(AuthorityType));
                node.AddAttribute("iValidTime", ValidDays);

                DataSet set = DataService.Proxy.ProcessToDataSet(builder.GetXML());

                DataTable table = set.Tables["IE_USER_ADD_RES"];

                return table.Rows[0]["user_id"].ToString();
            }
            // An existing account is sent as an update with an empty user_pwd and the same other
            // fields, and an empty string is returned.
            builder = new ProtocolBuilder(50015);

            ProtocolNode node1 = builder.CreateNode("IE_USER_UPDATE");
            node1.AddAttribute("user_id", ID);
            node1.AddAttribute("user_name", Name);
            node1.AddAttribute("login_user_id", ModuleManager.Instance.Context.User.ID);
            node1.AddAttribute("user_pwd", "");
            node1.AddAttribute("user_state", Convert.ToInt32(State));
            node1.AddAttribute("user_level", Level);
            node1.AddAttribute("user_group_id", Group.ID);
            node1.AddAttribute("login_client_type", Convert.ToInt32(LoginType));
            node1.AddAttribute("login_count", LoginCount);
            node1.AddAttribute("authen_type", Convert.ToInt32(AuthorityType));
            node1.AddAttribute("iValidTime", ValidDays);

            DataService.Proxy.ProcessToDataSet(builder.GetXML());
            return ("");
        }

        internal protected override void InternalDelete()
        {
            // The server delete is sent before the local group list changes, so if the request
            // throws, the customer stays in its group and the base delete does not run.
            ProtocolBuilder builder = new ProtocolBuilder(50019);
            ProtocolNode node = builder.CreateNode("IE_USER_DELETE");
            node.AddAttribute("user_id", ID);

            DataService.Proxy.ProcessToDataSet(builder.GetXML());
            Group.Customers.Remove(this);

            base.InternalDelete();
        }

        /// <summary>
        /// 改变未分组中的操作员所属的用户组
        /// </summary>
        /// <param name="g">需要改变的用户组</param>
        /// <remarks>从现有的用户组移除,再添加到需要改变的用户组</remarks>
        /// <exception cref="System.ArgumentNullException">当参数gNull时</exception>
        public void ChangeGroup(Group g)
        {
            // Like the Group setter, this leaves the current group, if there is one, before
            // joining the new one.
            if (g == null)
                throw new ArgumentNullException("ChangeGroup's g can't null");

            // Unlike the Group setter, this adds to the new group's list without first checking
            // Contains.
            if (m_Group != g)
            {
                if (m_Group != null)
                    m_Group.Customers.Remove(this);
                m_Group = g;
                g.Customers.Add(this);
            }
        }

        /// <summary>
        /// 重设密码
        /// </summary>
        public override void ReSetPassWord()
        {
            // Sends a reset request that sets the password to the encrypted default password;
            // nothing changes locally.
            ProtocolBuilder builder = new ProtocolBuilder(50017);
            ProtocolNode node = builder.CreateNode("IE_USER_PSWD_RESET");
            node.AddAttribute("user_id", ID);
            node.AddAttribute("user_pwd", ModuleManager.Encrypt(Role.DefaultPassWord));
            DataService.Proxy.ProcessToDataSet(builder.GetXML());
        }
        protected override string Gettypefor50097Protocol()
        {
            return "3";
        }
        #endregion
    }

}
