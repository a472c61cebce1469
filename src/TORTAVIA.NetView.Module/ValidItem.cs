/*
 * Tracks validation as a dictionary of broken rules, each keyed by rule ID with a description.
 * RuleBroken adds or removes a rule, and IsValid holds while the dictionary is empty. Invalided
 * fires when a new rule is added, and Valided fires when the last rule is removed. Static regex
 * helpers check IP and email text.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Collections;
using System.Windows.Forms;
using TORTAVIA.NetView.Module.Entity;
using System.Xml.Serialization;
using TORTAVIA.NetView.Proxy;
using TORTAVIA.NetView.Module.Entity.Security;
using System.Security.Principal;
using ICSharpCode.Core;

namespace TORTAVIA.NetView.Module
{
	/// <summary>
	/// Summary description for ValidItem.
	/// </summary>
	public class ValidItem : IValidChecker
	{
		[Browsable(false)]
		public bool IsValid
		{
			get
			{
				return BrokenRules.Count == 0;
			}
		}

		private IDictionary<string, string> m_BrokenRules;

		[Browsable(false)]
		public IDictionary<string,string> BrokenRules{
			get{
				// Created on first access, so IsValid works before any rule is recorded.
				if(m_BrokenRules == null)
				{
					m_BrokenRules = new Dictionary<string, string>();
				}

				return m_BrokenRules;
			}
		}

		public static bool IsValidIPAddress(string ip)
		{
			string format =@"^(0|[1-9][0-9]?|1[0-9]{2}|2[0-4][0-9]|25[0-5])\.(0|[1-9][0-9]?|1[0-9]{2}|2[0-4][0-9]|25[0-5])\.(0|[1-9][0-9]?|1[0-9]{2}|2[0-4][0-9]|25[0-5])\.(0|[1-9][0-9]?|1[0-9]{2}|2[0-4][0-9]|25[0-5])$"; 
			return Regex.IsMatch(ip, format) && Regex.IsMatch(ip, format);
		}

		public static bool IsValidEmail(string email)
		{
			string format = @"\w{1,}@\w{1,}\.";
			return Regex.IsMatch(email, format);
		}

		#region Events
		[field:NonSerialized]
		private EventHandler<Entity.ValidationEventArgs> m_Invalidated;
		public event EventHandler<Entity.ValidationEventArgs> Invalided
		{ 
			add{m_Invalidated += value;}
			remove{m_Invalidated -= value;}
		}

		[field:NonSerialized]
		private EventHandler<EventArgs> m_Validated;
		public event EventHandler<EventArgs> Valided
		{
			add{m_Validated +=value;}
			remove{m_Validated -= value;}
		}
		#endregion

		#region Internal members

		private void AddBrokenRule(string ruleId, string description)
		{
			// A duplicate rule ID is ignored: the first description is kept and no second
			// Invalided event fires.
			if (!this.BrokenRules.ContainsKey(ruleId))
			{
				this.BrokenRules.Add(ruleId, description);
				Entity.ValidationEventArgs args = new TORTAVIA.NetView.Module.Entity.ValidationEventArgs(description);

				if (m_Invalidated != null)
					m_Invalidated(this, args);
			}
		}

		private void RemoveBrokenRule(string ruleId)
		{
			if (this.BrokenRules.ContainsKey(ruleId))
			{
				this.BrokenRules.Remove(ruleId);

				// Valided fires only on the change to zero broken rules.
				if(m_BrokenRules.Count == 0)
				{
					if(m_Validated != null)
						m_Validated(this,EventArgs.Empty);
				}
			}
		}

		#endregion

		/// <summary>
		/// For example, an empty Name adds "Name"; setting "x" later removes it and fires Valided
		/// if no other rules remain.
		/// </summary>
		protected virtual void RuleBroken(string ruleId, bool isBroken, string description)
		{
			if (isBroken)
				AddBrokenRule(ruleId, description);
			else
				RemoveBrokenRule(ruleId);
		}

	}
}
