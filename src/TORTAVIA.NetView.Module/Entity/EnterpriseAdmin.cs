/*
 * Represents an enterprise's administrator account and talks to the data service through requests
 * built with ProtocolBuilder. Saving runs InternalSave, which rejects an empty name and sends the
 * account fields. For a new account it adopts the server's user ID and registers the object in its
 * parent office; existing accounts continue into the base save. Deleting sends a delete request
 * and unlinks the administrator from its Enterprise. GetDistribution loads camera and storage
 * quotas into fields that the capacity and remaining-count properties read, with -1 meaning
 * unrestricted.
 */
using System;
using System.Text;
using System.ComponentModel;
using System.Drawing.Design;
using System.Security.Principal;
using System.Data;
using ICSharpCode.Core;
using TORTAVIA.NetView.Proxy;
using TORTAVIA.NetView.Module.Collection;

namespace TORTAVIA.NetView.Module.Entity
{
    [DefaultUIInfo("TORTAVIA.NetView.Utility", "TORTAVIA.NetView.Utility.Base.DefaultUIInfo.EnterpriseAdminUIInfo")]
    [PropertyBag("/PropertyBags/EnterpriseAdmin")]
    public class EnterpriseAdmin : Customer, IIdentity 
    {
        #region Ext

        /// <summary>
        /// Always reports AuthorityService.EnterpriseAdmin, regardless of the AuthenticationType
        /// property.
        /// </summary>
        string IIdentity.AuthenticationType
        {
            get { return AuthorityService.EnterpriseAdmin; }
        }

        /// <summary>
        /// Derived from the linked Enterprise, so it throws NullReferenceException while Enterprise
        /// is null. The setter discards its value, so assignments such as those from
        /// SubItemCollection have no effect on this type.
        /// </summary>
        public override Office ParentOffice
        {
            get
            {
                return this.Enterprise.ParentOffice;
            }
            protected internal set
            {

            }
        }

        private Enterprise m_Enterprise;
        public Enterprise Enterprise
        {
            get { return m_Enterprise; }
            set { m_Enterprise = value; }
        }

        private string m_Email;
        [RollBack(true)]
        public string Email
        {
            get { return m_Email; }
            set { m_Email = value; }
        }

        private string m_AAAUserName;
        [RollBack(true)]
        public string AAAUserName
        {
            get { return m_AAAUserName; }
            set { m_AAAUserName = value; }
        }

        private string m_Phone;
        [RollBack(true)]
        public string Phone
        {
            get { return m_Phone; }
            set { m_Phone = value; }
        }

        /// <summary>
        /// Starts as DataBase; the setter silently ignores any value other than AAA or DataBase.
        /// </summary>
        private AuthenticationType m_AuthenticationType = AuthenticationType.DataBase;
        [RollBack(true)]
        public AuthenticationType AuthenticationType
        {
            get { return m_AuthenticationType; }
            set 
            {
                if (value != AuthenticationType.AAA && value != AuthenticationType.DataBase)
                {
                    return;
                }
                m_AuthenticationType = value; 
            }
        }

        private int m_MaxLoginCount = 3;
        [RollBack(true)]
        public int MaxLoginCount
        {
            get { return m_MaxLoginCount; }
            set { m_MaxLoginCount = value; }
        }


        /// <summary>
        /// The server request runs first; if it throws, the Enterprise link and the base delete are
        /// skipped. Enterprise must be non-null at that point.
        /// </summary>
        protected internal override void InternalDelete()
        {
            ProtocolBuilder proBuilder = new ProtocolBuilder("50073");

            ProtocolNode attrNode = proBuilder.CreateNode("IE_D_ENTERPRISE_ADMIN_DELETE");

            attrNode.AddAttribute("login_user_id",ModuleManager.Instance.Context.User.ID);
            attrNode.AddAttribute("user_id", ID);

            DataService.Proxy.ProcessToDataSet(proBuilder.ToString());

            Enterprise.EnterpriseAdmin = null;
            base.InternalDelete();
        }

        int m_VerificationType = 0;
        [RollBack(true)]
        public int VerificationType
        {
            get { return m_VerificationType; }
            set { m_VerificationType = value; }
        }

        /// <summary>
        /// Defaults to int.MaxValue and is sent unchanged as iValidTime.
        /// </summary>
        int m_ValidDays = 2147483647;
        [RollBack(true)]
        public int ValidDays
        {
            get { return m_ValidDays; }
            set { m_ValidDays = value; }
        }

        protected internal override string InternalSave()
        {
            TORTAVIAException exception;
            // Only an exactly empty Name is rejected here; a null or whitespace name goes on to
            // the request.
            if (Name == "")
            {
                exception = new TORTAVIAException(ResourceService.GetString("TORTAVIA.NetView.Zxvnms.Editor.EnterpriseAdminNull"));
                exception.ExceptionID = TORTAVIAException.CustomGroupAdminNameIsNull;
                throw exception;
            }

            ProtocolBuilder proBuilder = new ProtocolBuilder("50071");
            ProtocolNode attrNode = proBuilder.CreateNode("IE_D_ENTERPRISE_ADMIN_SAVE");

            attrNode.AddAttribute("login_user_id", ModuleManager.Instance.Context.User.ID);
            attrNode.AddAttribute("user_id", ID);
            attrNode.AddAttribute("user_name", Name);
            // The password sent is always the encrypted Role.DefaultPassWord, not a value held by
            // this object.
            attrNode.AddAttribute("user_pwd", ModuleManager.Encrypt(Role.DefaultPassWord));
            attrNode.AddAttribute("user_type", "3");
            attrNode.AddAttribute("user_state", System.Convert.ToInt32(this.State));     
            attrNode.AddAttribute("email", this.Email);
            attrNode.AddAttribute("phone", this.Phone);
            attrNode.AddAttribute("authentication_type", System.Convert.ToInt32(this.AuthenticationType));
            attrNode.AddAttribute("aaa_user_name", this.AAAUserName);
            // Enterprise must be set, or this throws NullReferenceException before any request is
            // sent.
            attrNode.AddAttribute("enterprise_id", this.Enterprise.ID);
            attrNode.AddAttribute("login_count", MaxLoginCount);
            attrNode.AddAttribute("login_client_type", System.Convert.ToInt32(LoginType));       
            attrNode.AddAttribute("authen_type", VerificationType);
            attrNode.AddAttribute("iValidTime", ValidDays);
            try
            {
                DataSet ds = DataService.Proxy.ProcessToDataSet(proBuilder.ToString());
                // An empty ID marks a new account. The server-assigned user_id from the first row
                // of the save result becomes the ID, and the method returns without calling
                // base.InternalSave. Existing accounts reach the base save after the request.
                if (ID == "")
                {
                    ID = ds.Tables["IE_D_ENTERPRISE_ADMIN_SAVE_RES"].Rows[0]["user_id"].ToString();
                    // The Contains check keeps the object from being listed twice if it was
                    // already added.
                    if (!ParentOffice.Items.Contains(this))
                    {
                        ParentOffice.Items.Add(this);
                    }
                    InitCreateInfomation();
                    return ID;
                }
            }
            catch (TORTAVIAException exp)
            {
                // This server exception ID is turned into the duplicate-name exception. Other
                // TORTAVIAExceptions are rethrown, and exceptions of other types pass through
                // uncaught.
                if (exp.ExceptionID == -536861920)
                {
                    exception = new TORTAVIAException("大客户管理员重名!");
                    exception.ExceptionID = TORTAVIAException.CustomGroupAdminNameIsExist;
                    throw exception;
                }
                else
                {
                    throw exp;
                }
            }

            return base.InternalSave();
        }

        public override int Save()
        {
            int result = base.Save();
            return result;
        }

        /// <summary>
        /// Overrides the base hook to return the constant "1" for this type.
        /// </summary>
        protected override string Gettypefor50097Protocol()
        {
            return "1";
        }

        /// <summary>
        /// 分配给大客户的摄像头个数
        /// </summary>
        [Description("分配给大客户的摄像头个数")]
        public int CameraCapacity
        {
            get
            {
                return m_CameraCapacity;
            }
        }

        /// <summary>
        /// False while the capacity is -1, which is also its value before GetDistribution runs.
        /// </summary>
        public bool RestrictedCameraCount
        {
            get { return m_CameraCapacity != -1; }
        }

        /// <summary>
        /// 当前拥有的摄像头个数
        /// </summary>
        [Description("当前拥有的摄像头个数")]
        public int CurrentCameraCount
        {
            get { return m_CurrentCameraCount; }
        }

        public int LeftCameraCount
        {
            get
            {
                // Example: capacity 10 with 4 in use gives 6, and with 12 in use gives 0, never a
                // negative number. A capacity of -1 gives -1 for unlimited.
                if (m_CameraCapacity != -1)
                {
                    if ((m_CameraCapacity - m_CurrentCameraCount) <= 0)
                    {
                        return 0;
                    }
                    else
                    {

                        return (m_CameraCapacity - m_CurrentCameraCount);
                    }
                }
                return -1;
            }
        }
        /// <summary>
        /// 分配给大客户的存储空间
        /// </summary>
        [Description("分配给大客户的存储空间，单位：M")]
        public int StorageCapacity
        {
            get { return m_StorageCapacity; }
        }

        public bool RestrictedStorage
        {
            get { return m_StorageCapacity != -1; }
        }

        /// <summary>
        /// 大客户当前用掉的存储空间
        /// </summary>
        [Description("大客户当前用掉的存储空间，单位：M")]
        public int UsedStorage
        {
            get { return m_UsedStorage; }
        }

        public int LeftStorage
        {
            get
            {
                if (m_StorageCapacity != -1)
                {
                    // Clamped like LeftCameraCount: a capacity of 500 with 620 used gives 0, 500
                    // with 120 used gives 380, and a capacity of -1 gives -1.
                    if ((m_StorageCapacity - m_UsedStorage) < 0)
                    {
                        return 0;
                    }
                    else
                    {
                        return (m_StorageCapacity - m_UsedStorage);
                    }
                }
                return -1;
            }
        }

        /// <summary>
        /// Quota state that only GetDistribution fills. Capacities of -1 read as unrestricted, and
        /// the counts start at 0.
        /// </summary>
        int m_CameraCapacity = -1;
        int m_StorageCapacity = -1;
        int m_CurrentCameraCount = 0;
        int m_UsedStorage = 0;

        public void GetDistribution()
        {
            ProtocolBuilder proBuilder = new ProtocolBuilder(59003);

            ProtocolNode attrNode = proBuilder.CreateNode("IE_GET_VIEWCONTROLBYU");
            attrNode.AddAttribute("user_id", ID);

            DataSet ds = DataService.Proxy.ProcessToDataSet(proBuilder.GetXML());
            // A missing dataset or table leaves the fields unchanged. An empty table throws at
            // Rows[0], and non-numeric values throw FormatException from Convert.ToInt32.
            if (ds != null)
            {
                DataTable dt = ds.Tables["IE_GET_VIEWCONTROLBYU"];
                if (dt != null)
                {
                    m_CameraCapacity = System.Convert.ToInt32(dt.Rows[0]["MaxchannelNum"].ToString());
                    m_CurrentCameraCount = System.Convert.ToInt32(dt.Rows[0]["viewNum"].ToString());
                    m_StorageCapacity = System.Convert.ToInt32(dt.Rows[0]["MaxSpace"].ToString());
                    m_UsedStorage = System.Convert.ToInt32(dt.Rows[0]["viewSpace"].ToString());
                }
            }
        }

      
        #endregion
    }
}
