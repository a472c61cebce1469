/*
 * Links one parent device to one child device by putting the same relation object in the parent's
 * Children and in the child's Parents; Remove takes it out of both. A relation built with either
 * device null registers nowhere and keeps both fields null, so its ParentDevice getter throws.
 */
using System;
using System.Collections.Generic;
using ICSharpCode.Core;
namespace TORTAVIA.NetView.Module
{
	public abstract class AbstractDeviceRelation : IDeviceRelation
	{
		private Entity.Device m_ParentDevice = null;
		private Entity.Device m_ChildDevice = null;

		/// <summary>
		/// With both devices given, the relation adds itself to both sides. The setters can later
		/// change the fields, but they do not move these registrations.
		/// </summary>
		public AbstractDeviceRelation(Entity.Device pd, Entity.Device cd)
		{
			if (pd == null || cd == null)
			{
				return;
			}
			m_ParentDevice = pd;
			m_ChildDevice = cd;
            m_ParentDevice.Children.Add(this);
            m_ChildDevice.Parents.Add(this);
		}

		#region IRelation 成员
		public TORTAVIA.NetView.Module.Entity.Device ParentDevice
		{
			get
			{
				if (m_ParentDevice == null)
					throw new System.NullReferenceException();
				return m_ParentDevice;
			}
			set
			{
				m_ParentDevice = value;
			}
		}
		public TORTAVIA.NetView.Module.Entity.Device ChildDevice
		{
			get
			{
				if (m_ParentDevice == null)
					throw new System.NullReferenceException();
				return m_ChildDevice;
			}
			set
			{
				m_ChildDevice = value;
			}
		}

		/// <summary>
		/// 在相关联的设备上移除。异常不会抛出
		/// </summary>
		public void Remove()
		{
			// Each side is detached in its own try block, the parent side first.
			try
			{
				if (this.ParentDevice != null)
				{
					this.ParentDevice.Children.Remove(this);
				}
			}
			catch
			{
				LoggingService.Error(this.ParentDevice.Name
					+ "删除" + this.GetType() + "类型的Children关系出错");
			}

			try
			{
				if (this.ChildDevice != null)
				{
					this.ChildDevice.Parents.Remove(this);
				}
			}
			catch
			{
				LoggingService.Error(this.ChildDevice.Name
					+ "删除" + this.GetType() + "类型的Parent关系出错");
			}
		}

		#endregion
	}
}
