/*
 * Shows the alarm delay settings as a settings page. On the first InitControl call,
 * AlarmDelayConfigSetting builds a DialogPanel and sends it a Load message, so the wrapped list
 * view fills itself once. Control then hands the styled list to the caller, and SetInformation
 * forwards an OK message that makes the list save. InitControl must run before Control or
 * SetInformation, because both dereference the panel it creates.
 */
using System;
using System.Data;
using System.Windows.Forms;

using TORTAVIA.NetView.AddIn;
using TORTAVIA.NetView.SPLibrary.Configuration;
using TORTAVIA.NetView.SPLibrary.Data;
using TORTAVIA.NetView.UI.Controls;
using TORTAVIA.NetView.UI.Controls.Behaviors.Interfaces;
using TORTAVIA.NetView.UI.Controls.ListView;

using ICSharpCode.Core;
using ICSharpCode.SharpDevelop;

namespace AlarmDelay
{
	//----------------------------------------------------
	// 报警配置窗口
	internal class DialogPanel : IDialogPanel
	{
		/// <summary>
		/// The single list that Control exposes and that the Load and OK messages act on, so the
		/// items that are loaded are the ones saved.
		/// </summary>
		private ListItemView liv = new ListItemView(); // 设置 ListView 对象
		public DialogPanel()
		{}
		
		#region IDialogPanel Members

		public object CustomizationObject
		{
			get
			{
				return null;
			}
			set
			{}
		}

		public Control Control
		{
			get
			{
				return liv;
			}
		}

		public bool EnableFinish
		{
			get
			{
				return true;
			}
		}
	
		/// <summary>
		/// OK saves and Load loads; any other message is ignored. True is returned in every case,
		/// even when Save or Load returns false.
		/// </summary>
		public bool ReceiveDialogMessage(DialogMessage message)
		{
			switch (message)
			{
				case DialogMessage.OK : // 保存当前的配置
					liv.Save();
					break;

				case DialogMessage.Load : // 先载入当前的配置
					liv.Load();
					break;
			}
			return true;
		}

		private EventHandler enableFinishChanged;
		public event EventHandler EnableFinishChanged
		{
			add
			{
				enableFinishChanged += value;
			}
			remove
			{
				enableFinishChanged -= value;
			}
		}
		#endregion
	}

	// AlarmDelayConfigSetting是 Tools 菜单下配置中的菜单项
	public class AlarmDelayConfigSetting : ISetting, ICommand
	{
		private DialogPanel f_DialogPanel;
		/// <summary>
		/// Lets InitControl build and load the panel only once; later calls return true without
		/// reloading.
		/// </summary>
		private bool m_Inited = false;

		public Control Control
		{
			get
			{
				// 配置窗体位置
				f_DialogPanel.Control.Location = new System.Drawing.Point(5, 10);
				f_DialogPanel.Control.BackColor = System.Drawing.Color.White;
				f_DialogPanel.Control.Dock = System.Windows.Forms.DockStyle.Fill;
				return f_DialogPanel.Control;
			}
		}

		/// <summary>
		/// Must be called before Control or SetInformation, or f_DialogPanel is still null there.
		/// </summary>
		public bool InitControl()
		{
			if (!m_Inited)
			{
				f_DialogPanel = new DialogPanel(); // 把配置窗口加入到对应菜单项中
				f_DialogPanel.ReceiveDialogMessage(DialogMessage.Load); // 发送配置信息已装入的信号
				
				m_Inited = true;
			}
			return m_Inited;
		}
		
		public string Title
		{
			get
			{
				// Title是SettingsGroup中所显示的菜单项的标题。具体显示的内容由String资源决定
				return ResourceService.GetString( "TORTAVIA.NetView.Galnolio.Alarm.AlarmDelay");
			}
		}

		/// <summary>
		/// Always true, because ReceiveDialogMessage never returns false, so a failed save is not
		/// reported here.
		/// </summary>
		public bool SetInformation()
		{
			// 发送配置信息修改后保存的信号
			return f_DialogPanel.ReceiveDialogMessage(DialogMessage.OK);
		}

		public bool Inited
		{
			get
			{
				return m_Inited;
			}
		}

        //以下三个为ICommand的成员
        #region ICommand 成员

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

        public void Run()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public event EventHandler OwnerChanged;

        #endregion


    }
    //----------------------------------------------------
}
