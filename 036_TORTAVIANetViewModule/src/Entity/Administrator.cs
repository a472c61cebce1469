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
		/// The name check ignores case, so any casing of this one name reports the super
		/// administrator type and every other name reports administrator.
		/// </summary>
		string IIdentity.AuthenticationType
		{
			get 
			{
				//cbuilder是为了测试方便保留达超级管理员用户
				if (this.Name.ToLower() == "cbuilder")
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
