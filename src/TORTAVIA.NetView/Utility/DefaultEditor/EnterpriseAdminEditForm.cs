/*
 * Reuses the enterprise editing form to edit an enterprise administrator. Through IEditor, Init
 * passes the administrator's enterprise to the base form and then sets an administrator icon and
 * title. ShowEditor and UnInit forward to the base form.
 */
using System.Windows.Forms;
using System.Data;

using TORTAVIA.NetView.Module.Entity;
using BD = ICSharpCode.Core.ResourceService;
using TORTAVIA.NetView.Utility.Base.DefaultUIInfo;
using TORTAVIA.NetView.Utility.Base;

namespace TORTAVIA.NetView.Utility.DefaultEditor
{
	/// <summary>
	/// 企业管理员编辑窗口类
	/// </summary>
	internal class EnterpriseAdminEditForm : EnterpriseEditForm, IEditor
	{
		/// <summary>
		/// 构造函数
		/// </summary>
		public EnterpriseAdminEditForm()
		{
			ShowEnterpriseAdminTab();
		}

		#region IEditor 成员

		void IEditor.Init(BaseItem bi)
		{
			// Any other item type, including null, is ignored and leaves the form uninitialized.
			if (bi is EnterpriseAdmin)
			{
				this.Init((bi as EnterpriseAdmin).Enterprise);
				// Icon and title are taken from the EnterpriseAdmin type's UI info and its role
				// resource string, assigned after the base Init.
				UIInfo uiInfo = UIInfo.GetUIInfo(typeof(EnterpriseAdmin));
				this.Icon = uiInfo.Icon;
				this.Text = BD.GetString("TORTAVIA.NetView.Zxvnms.Roles.EnterpriseAdmin");
			}
		}

		DialogResult IEditor.ShowEditor()
		{
			return this.ShowEditor();
		}

		void IEditor.UnInit()
		{
			this.UnInit();
		}

		#endregion
		
		#region Windows Form Designer generated code
        private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// EnterpriseAdminEditForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.ClientSize = new System.Drawing.Size(363, 376);
			this.Name = "EnterpriseAdminEditForm";
			this.Text = BD.GetString("TORTAVIA.NetView.Module.Entity.EnterpriseAdmin");
			this.ResumeLayout(false);

		}
        #endregion        
	}
}
