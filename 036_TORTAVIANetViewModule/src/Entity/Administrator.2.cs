using System;

using System.Security.Principal;

namespace TORTAVIA.NetView.Module.Entity
{
	/// <summary>
	/// 슥뻣痰빵섯痰빵綾뻣朞琦
	/// </summary>
	public class Administrator : PlatformUser, IIdentity
	{
		#region IIdentity 냥엥傑

		string IIdentity.AuthenticationType
		{
			get
			{
				// The "cbuilder" account, in any letter case, counts as super administrator; every
				// other name counts as plain administrator.
				if (Name.ToLower() == "cbuilder")
					return AuthorityService.SuperAdministrator;					
				return AuthorityService.Administrator;
			}
		}
		#endregion
	}
}
