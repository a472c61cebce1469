/*
 * Registers the assembly's string and image resources once and hands out alarm box linkage
 * notifiers on request. The ID and display name are read from AlarmBoxLinkageNotifyString.
 */
using System;
using ICSharpCode.Core;
using TORTAVIA.NetView.Module;

namespace AlarmBoxLinkageNotify
{
	public class AlarmBoxLinkageNotifyRegister : ILinkageNotifyRegister, IIDName, ICommand
	{
		/// <summary>
		/// The static constructor runs once, before the first instance is made or a static member
		/// is used, so the resources are registered before any notifier built here needs them.
		/// </summary>
		static AlarmBoxLinkageNotifyRegister()
		{
			//注册语言资源
			ResourceService.RegisterStrings("AlarmBoxLinkageNotify.StringResources", typeof(AlarmBoxLinkageNotify).Assembly);
			//注册图片资源
			ResourceService.RegisterImages("AlarmBoxLinkageNotify.BitmapResources", typeof(AlarmBoxLinkageNotify).Assembly);

		}

		public ILinkageNotify GetLinkageNotify()
		{
			// Each call builds a new notifier and passes this register to it.
			return new AlarmBoxLinkageNotify(this);
		}

		#region IIDName Members

		public string ID
		{
			get 
			{
					return AlarmBoxLinkageNotifyString.AlarmBoxLinkageNotify;
			}
		}

		public string Name
		{
			get 
			{
				return AlarmBoxLinkageNotifyString.AlarmBoxLinkageNotifyName;
			}
		}

		#endregion

		#region ICommand Members

		public object Owner
		{
			get
			{
				throw new Exception("The method or operation is not implemented.");
			}
			set
			{
				throw new Exception("The method or operation is not implemented.");
			}
		}

		
		public event EventHandler OwnerChanged
		{
			add
			{
				// Delegate.Combine appends the handler to the stored multicast delegate; Remove
				// drops its last occurrence and leaves null when no handlers remain.
				this.m_OwnerChanged = (EventHandler) Delegate.Combine(this.m_OwnerChanged, value);
			}
			remove
			{
				this.m_OwnerChanged = (EventHandler) Delegate.Remove(this.m_OwnerChanged, value);
			}
		}
		private EventHandler m_OwnerChanged;

		public void Run()
		{
			throw new Exception("The method or operation is not implemented.");
		}

		#endregion

	}
}
