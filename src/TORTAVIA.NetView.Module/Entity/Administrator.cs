using System;
using System.Security.Principal;

namespace TORTAVIA.NetView.Module.Entity
{
	/// <summary>
	/// 管理员
	/// </summary>
	public class Administrator : PlatformUser, IIdentity
	{
		#region IIdentity 成员

		/// <summary>
		/// A super administrator instance reports the super administrator type and every
		/// other administrator reports administrator.
		/// </summary>
		string IIdentity.AuthenticationType
		{
			get 
			{
				//超级管理员实例返回超级管理员类型
				if (this is SuperAdministrator)
				{
					return AuthorityService.SuperAdministrator;
				}
				else
				{
					return AuthorityService.Administrator;
				}
			}
		}

		#endregion

	}

	/// <summary>
	/// 超级管理员
	/// </summary>
    class SuperAdministrator : Administrator
    {

    }
}
