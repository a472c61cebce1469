/*
 * Holds four lists of role names, allowing or denying read and write access. Each check returns
 * true as soon as the principal is in any listed role, and false when the list is empty or no role
 * matches. How allow and deny results combine is left to the caller.
 */
using System.Collections.Generic;
using System.Security.Principal;

namespace TORTAVIA.NetView.Module.Entity.Security
{
	/// <summary>
	/// Summary description for RolesForProperty.
	/// </summary>
	internal class RolesForProperty
	{
		/// <summary>
		/// Lists are returned directly, so callers fill them by adding role names.
		/// </summary>
		public List<string> ReadAllowed
		{
			get{return _readAllowed;}
		}
		public List<string> ReadDenied
		{
			get{return _readDenied;}
		}
		public List<string> WriteAllowed
		{
			get{return _writeAllowed;}
		}
		public List<string> WriteDenied
		{
			get{return _writeDenied;}
		}
		private List<string> _readAllowed = new List<string>();
		private List<string> _readDenied = new List<string>();
		private List<string> _writeAllowed = new List<string>();
		private List<string> _writeDenied = new List<string>();

		/// <summary>
		/// Linear scan that stops at the first matching role; the principal must not be null.
		/// </summary>
		public bool IsReadAllowed(IPrincipal principal)
		{
			foreach(string role in ReadAllowed)
				if(principal.IsInRole(role))
					return true;
			return false;
		}
		public bool IsReadDenied(IPrincipal principal)
		{
			foreach(string role in ReadDenied)
				if(principal.IsInRole(role))
					return true;
			return false;
		}
		public bool IsWriteAllowed(IPrincipal principal)
		{
			foreach(string role in WriteAllowed)
				if(principal.IsInRole(role))
					return true;
			return false;
		}
		public bool IsWriteDenied(IPrincipal principal)
		{
			foreach(string role in WriteDenied)
				if(principal.IsInRole(role))
					return true;
			return false;
		}
	}
}
