/*
 * Wraps an ExternalToolPane option panel as a settings page that implements both ISetting and
 * ICommand. InitControl creates the pane once and sends it Activated so it loads its stored
 * values. Control and SetInformation then use that same instance, so InitControl must run before
 * either of them. SetInformation saves by sending OK and returns the pane's answer.
 */
using System;
using System.Data;
using System.Windows.Forms;
using ICSharpCode.SharpDevelop;
using ICSharpCode.SharpDevelop.Gui.OptionPanels;
using ICSharpCode.SharpDevelop.Gui;
using ICSharpCode.Core;
using TORTAVIA.NetView.UI;

namespace TORTAVIA.NetView.AddIn
{
	/// <summary>
    /// 系统->环境选项设置->外部工具设置
	/// </summary>
	public class ExternalToolsConfigSetting : ISetting,ICommand
	{
		/// <summary>
		/// Stays null until the first InitControl call.
		/// </summary>
		private ExternalToolPane f_ExternalToolPane = null;

		/// <summary>
		/// 读取控件内容
		/// </summary>
		public Control Control
		{
			get
			{	
				// Position and white background are reset on every read, before the control is
				// handed to the host.
				f_ExternalToolPane.Control.Location = new System.Drawing.Point(1,1);
				f_ExternalToolPane.Control.BackColor = System.Drawing.Color.White;
				return f_ExternalToolPane.Control;
			}
		}

		private bool m_Inited = false;

		/// <summary>
		/// 初始化控件
		/// </summary>
		/// <returns>
		/// true - 初始化成功
		/// false - 初始化失败
		/// </returns>
		public bool InitControl()
		{
			//只实例化一次
			if(!m_Inited)
			{
				f_ExternalToolPane =new ExternalToolPane ();
				// Activated makes the pane fill its controls from stored settings before it is
				// first shown.
				f_ExternalToolPane.ReceiveDialogMessage(DialogMessage.Activated);
				m_Inited = true;
			}
			// After the first call m_Inited is true, so later calls return true without building a
			// new pane.
			return m_Inited;
		}
		
		/// <summary>
		/// 树节点标题
		/// </summary>
		public string Title
		{
			get
			{
				return ResourceService.GetString("Dialog.Options.ExternalToolsText");
			}
		}

		/// <summary>
		/// 设置外部工具设置信息
		/// </summary>
		/// <returns>
		/// true-设置第三方工具信息成功
		/// false-设置第三方工具信息失败
		/// </returns>
		public bool SetInformation()
		{
			// The result is whatever the pane returns for OK.
			return f_ExternalToolPane.ReceiveDialogMessage(DialogMessage.OK);
		}

		/// <summary>
		/// 是否已初始化
		/// </summary>
		public bool Inited
		{
			get
			{
				return m_Inited;
			}
		}

		/// <summary>
		/// 命令的所有者对象
		/// </summary>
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

		/// <summary>
		/// 运行命令时执行
		/// </summary>
		public void Run()
		{
			throw new Exception("The method or operation is not implemented.");
		}

		/// <summary>
		/// 更改命令的所有者对象时发生
		/// </summary>
		public event System.EventHandler OwnerChanged;	
	}
}
