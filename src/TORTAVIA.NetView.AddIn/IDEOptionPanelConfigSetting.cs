/*
 * Wraps an IDEOptionPanel as a settings page that implements both ISetting and ICommand. The first
 * InitControl call builds the panel and sends it Activated so it shows the stored interface
 * settings. Control and SetInformation both reach that one instance, so they depend on InitControl
 * having run. Saving is done by sending OK, and the panel's return value is passed back.
 */
using System;
using System.Drawing;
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
    /// 系统->环境选项设置->界面属性设置
	/// </summary>
	public class IDEOptionPanelConfigSetting : ISetting,ICommand
	{
		/// <summary>
		/// Null until InitControl creates it; Control and SetInformation read it directly.
		/// </summary>
		private IDEOptionPanel f_IDEOptionPanel = null;

		/// <summary>
		/// 读取控件内容
		/// </summary>
		public Control Control
		{
			get
			{
				// Placement at (5,10) and a white background are applied again on each read.
				f_IDEOptionPanel.Control.Location = new System.Drawing.Point(5,10);
				f_IDEOptionPanel.Control.BackColor = Color.White;
				return f_IDEOptionPanel.Control;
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
				f_IDEOptionPanel = new IDEOptionPanel();
				// Activated loads the saved values into the new panel before it is displayed.
				f_IDEOptionPanel.ReceiveDialogMessage(DialogMessage.Activated);
				m_Inited = true;
			}
			// Once m_Inited is set, repeat calls return true and keep the existing panel.
			return m_Inited;
		}
		
		/// <summary>
		/// 树节点标题
		/// </summary>
		public string Title
		{
			get
			{
				// The page title comes from the resource service, so it follows the current
				// interface language.
				return ResourceService.GetString("TORTAVIA.Option.Dialog.LanguageSetting");
			}
		}

		/// <summary>
        /// 设置界面属性设置信息
		/// </summary>
		/// <returns>
        /// true-界面属性设置信息成功
        /// false-界面属性设置信息失败
		/// </returns>
		public bool SetInformation()
		{
			// Returns the panel's result for OK unchanged.
			return f_IDEOptionPanel.ReceiveDialogMessage(DialogMessage.OK);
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
