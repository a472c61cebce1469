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
				// Every administrator counts as plain administrator.
				return AuthorityService.Administrator;
			}
		}
		#endregion
	}
}
