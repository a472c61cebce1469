/*
 * Abstract Role subtype that adds a LoginType property, marked RollBack(true) like other entity
 * fields.
 */
using TORTAVIA.NetView.Module.Collection;

namespace TORTAVIA.NetView.Module.Entity
{
	public abstract class Customer:Role
	{
		private LoginType m_LoginType;
		[RollBack(true)]
		public  LoginType LoginType 
		{	
			get
			{
				return this.m_LoginType ;
			}
			set
			{
				this.m_LoginType =value ;
			}	
		}
	}
}
