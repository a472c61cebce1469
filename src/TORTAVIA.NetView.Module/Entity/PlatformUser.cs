/*
 * Models a platform user account as a Role that belongs to an Office, with an online-session
 * limit, a verification type, a validity period and a permission category. Saving goes through
 * Protocols.P50051_IE_D_USER_SAVE and then records the chosen AuthoryType with
 * FunctionAuthoryService. The public Delete always throws, so removal goes through DoLogout, which
 * calls the base Delete instead. A move to another office is sent to the data service as a 50223
 * protocol message, and office changes are reported to ModuleManager. Operator adds an IIdentity
 * view whose authentication type comes from AuthorityService.
 */
using System;
using System.ComponentModel;
using System.Security.Principal;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Module.Collection;
using TORTAVIA.NetView.Proxy;
using ICSharpCode.Core;
using TORTAVIA.NetView.Utility;
using TORTAVIA.NetView.Utility.Base;
using TORTAVIA.NetView.Utility.DefaultEditor;

namespace TORTAVIA.NetView.Module.Entity
{
	[DefaultUIInfo("TORTAVIA.NetView.Utility","TORTAVIA.NetView.Utility.Base.DefaultUIInfo.PlatformUserUIInfo")]
	[DefaultEditor("TORTAVIA.NetView.Utility", "TORTAVIA.NetView.Utility.DefaultEditor.PlatformUserEditForm")]
	[PropertyBag("/PropertyBags/PlatformUser")]
	public class PlatformUser:Role,IParentOfficeChangeable,IIDName
	{
		/// <summary>
		/// 最大同时上线用户“1个”
		/// </summary>
		private int m_MaxOnlineCount = 1;
		/// <summary>
		/// Starts at int.MaxValue until a validity period is assigned.
		/// </summary>
		private int m_ValidDays =int.MaxValue;
		private Office m_ParentOffice;
        public override string ToString()
        {
            return ResourceService.GetString("TORTAVIA.NetView.Zxvnms.Roles.PlatformUser");
        }
		public override Office ParentOffice
		{
			get
			{					
				return m_ParentOffice;
			}
			protected internal set
			{
				m_ParentOffice = value;
			}
		}
		
		private UserType m_UserType;		
		[RollBack(true)]
		internal UserType UserType
		{
			get
			{
				return m_UserType;
			}
			set
			{
				m_UserType = value;
			}
		}
		[RollBack(true)]
		public int MaxOnlineCount
		{
			get
			{
				return m_MaxOnlineCount;
			}
			set
			{
				m_MaxOnlineCount = value;
			}
		}
		private int m_VerificationType;		
		[RollBack(true)]
		public int VerificationType
		{
			get
			{
				return m_VerificationType;
			}
			set
			{
				m_VerificationType = value;
			}
		}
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
		public override string Description
		{
			get
			{				
				// The name "admin" is checked first, so it gets the super-administrator text
				// whatever its UserType. Users whose UserType matches none of the three cases fall
				// back to base.Description.
				if(this.Name=="admin")
				{
					return ResourceService.GetString("TORTAVIA.NetView.Zxvnms.Roles.SuperAdministrator");
				}
				if(this.UserType==UserType.Administrator)
				{					
					return ResourceService.GetString("TORTAVIA.NetView.Zxvnms.Roles.Administrator");
				}
				else if(this.UserType==UserType.Operator)
				{					
					return ResourceService.GetString("TORTAVIA.NetView.Zxvnms.Roles.Operator");
				}
				else if(this.UserType==UserType.Watch)
				{					
                    return ResourceService.GetString("TORTAVIA.NetView.Zxvnms.Roles.Watch");
				}
				return base.Description;
			}
			set
			{
				base.Description = value;
			}
		}	
		#region Internal methods
		protected internal override string InternalSave()
		{
			// For a new user, the permission link is keyed by the ID returned from the save call.
			// For an existing user it uses this.ID. The link is written only when an AuthoryType
			// has been assigned, or has been cached by a read of the AuthoryType property.
			string id = Protocols.P50051_IE_D_USER_SAVE(this);
			if (m_AuthoryType != null)
			    FunctionAuthoryService.Instance.SetAuthoryStringByID(IsNew?id:this.ID, m_AuthoryType.ID);
			return id;
			
		}
		
		protected internal override void InternalDelete()
		{
			// The logged-out state is saved before the user is removed from its office's Items and
			// ParentOffice is cleared. ParentOffice must be non-null when this runs.
			this.State = Module.State.Logout;
			this.InternalSave();
			ParentOffice.Items.Remove(this);
			ParentOffice = null;
		}
		#endregion
		#region Public methods
		public override int Delete()
		{			
			throw new Exception(ResourceService.GetString("TORTAVIA.NetView.Zxvnms.PlatformUser.DeletePlatformUserInfo"));
        }
		public void DoLogout()
		{
			base.Delete();
		}
		
		protected override void InternalMoveToOffice(Office o)
		{
			base.InternalMoveToOffice (o);
			// Runs after the base move has updated the object locally, then informs the data
			// service of the new office. o must not be null, since o.ID is read.
			ProtocolBuilder p = new ProtocolBuilder("50223");
			ProtocolNode pn = p.CreateNode ("IE_DEVICE_BELONG_CHANGE" );
			pn.AddAttribute("device_id",this.ID );
			pn.AddAttribute("office_id",o.ID  );
			pn.AddAttribute("fg",1  );
			DataService.Proxy.ProcessToDataSet (p.GetXML ());
		}

		protected override void OnParentOfficeChanged()
		{
			base.OnParentOfficeChanged ();
			// After the base handling, the change is raised through ModuleManager with this user
			// as the event's entity.
			ModuleManager.Instance.OnParentOfficeChanged (new EntityEventArgs<IParentOfficeChangeable>(this));
		}
		#endregion


		private AuthoryType m_AuthoryType;
		public AuthoryType AuthoryType
		{
			get
			{
				// Each read asks FunctionAuthoryService for the stored ID and replaces the cached
				// value when that ID matches a known entry. So a value set through the setter is
				// overridden on the next read whenever the store holds a known ID. If the ID
				// matches no entry, the last cached or assigned value is returned.
				string id = FunctionAuthoryService.Instance.GetAuthoryStringByID(this.ID);
				if(AuthoryType.AuthoryTypeList[id] != null)
				{
					m_AuthoryType = AuthoryType.AuthoryTypeList[id];
				}
				return m_AuthoryType;
			}
			set
			{
				m_AuthoryType = value;
			}
		}
		
	}

    public class Operator:PlatformUser,IIdentity 
	{
		#region IIdentity 成员

		string System.Security.Principal.IIdentity.AuthenticationType
		{
			get
			{
				return AuthorityService.Operator ;
			}
		}
        #endregion
    }
}
