using System;
using ICSharpCode.Core;
using TORTAVIA.NetView.Module;

namespace CameraLinkageNotify
{
	public class CameraLinkageNotifyRegister : ILinkageNotifyRegister, IIDName, ICommand
	{
		/// <summary>
		/// Runs once, before the type is first used, so the string and image resources are
		/// registered before any notifier is built.
		/// </summary>
		static CameraLinkageNotifyRegister()
		{
			//注册语言资源
			ResourceService.RegisterStrings("CameraLinkageNotify.StringResources", typeof(CameraLinkageNotify).Assembly);
			//注册图片资源
			ResourceService.RegisterImages("CameraLinkageNotify.BitmapResources", typeof(CameraLinkageNotify).Assembly);
		}

		public ILinkageNotify GetLinkageNotify()
		{
			// Each call returns a new notifier that holds a reference back to this register.
			return new CameraLinkageNotify(this);
		}

		#region IIDName Members

		public string ID
		{
			get { return CameraLinkageNotifyString.CameraLinkageNotify; }
		}

		public string Name
		{
			get { return CameraLinkageNotifyString.CameraLinkageNotifyName; }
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

		public event EventHandler OwnerChanged;

		public void Run()
		{
			throw new Exception("The method or operation is not implemented.");
		}

		#endregion
	}
}
