/*
 * Adds a customer management view to the workbench and the commands, conditions and toolbar entry
 * that drive it. CustomManagerViewContent wraps the single shared CustomManagerView.Instance
 * control. ShowCustomManagerCommand brings an open view of that type to the front, or opens a new
 * one if none is open. The add, edit, reset, delete and level commands each call the matching
 * method on the same shared view. Two condition evaluators enable items: one checks deletion
 * state, the other checks for a logged-in EnterpriseAdmin. The big toolbar entry takes its images
 * and text from resources and runs the show command.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using ICSharpCode.Core;
using ICSharpCode.SharpDevelop.Gui;

using TORTAVIA.NetView.AddIn;
using TORTAVIA;
using TORTAVIA.NetView.LocalDBService;
using TORTAVIA.NetView.Module;

namespace LocalCustomManager
{
    [LogoutClosedAttribute]
    public class CustomManagerViewContent : AbstractViewContent, IDisposable
    {
        public CustomManagerViewContent()
        {
            TitleName = ResourceService.GetString("LocalCustomManager.TitleName");
        }

        /// <summary>
        /// The static constructor runs before the first instance is built, so the string table is
        /// registered before the instance constructor looks up the title.
        /// </summary>
        static CustomManagerViewContent()
        {
            ResourceService.RegisterImages("LocalCustomManager.BitmapResources", typeof(CustomManagerViewContent).Assembly);
            ResourceService.RegisterStrings("LocalCustomManager.StringResources", typeof(CustomManagerViewContent).Assembly);
        }

        public override System.Windows.Forms.Control Control
        {
            // Every view content returns the same control, so two open views would share it; the
            // show command avoids this by reusing the open one.
            get { return CustomManagerView.Instance; }
        }

        #region IDisposable 成员

        /// <summary>
        /// Disposing the view content leaves the shared control untouched.
        /// </summary>
        void IDisposable.Dispose()
        {
        }

        #endregion
    }

    public class ShowCustomManagerCommand : CatchedExceptionCommand
    {
        protected override void InternalRun()
        {
            // The first open view of this type is selected and the method returns, so at most one
            // new view is created per run.
            foreach (IViewContent vc in WorkbenchSingleton.Workbench.ViewContentCollection)
            {
                if (vc is CustomManagerViewContent)
                {
                    ((IBaseViewContent)vc).WorkbenchWindow.SelectWindow();
                    return;
                }
            }
            WorkbenchSingleton.Workbench.ShowView(new CustomManagerViewContent());
        }
    }

    public class ShowCustomDelCondition : IConditionEvaluator
    {
        #region IConditionEvaluator member
        public bool IsValid(object caller, Condition condition)
        {
            Control control = caller as Control;
            // The caller must be a Control with at least three levels of parents; the item is
            // valid only when that ancestor's handle is created and the view allows deletion.
            return control.Parent.Parent.Parent.Created && CustomManagerView.Instance.CanDel();
        }
        #endregion
    }


	public class AddCustomCommand : CatchedExceptionCommand
	{
		protected override void InternalRun()
		{
			CustomManagerView.Instance.AddCustom();
		}
	}
    
	public class EditCustomCommand : CatchedExceptionCommand
	{
		protected override void InternalRun()
		{
			CustomManagerView.Instance.EditCustom();
		}
	}

    public class ResetPassworldCommand : CatchedExceptionCommand
    {
        protected override void InternalRun()
        {
            CustomManagerView.Instance.ResetPassworld();
        }
    }

	public class DelCustomCommand : CatchedExceptionCommand
	{
		protected override void InternalRun()
		{
			CustomManagerView.Instance.DeleteCustom();
		}
	}

    public class SetPassWordLevelCommand : CatchedExceptionCommand
    {
        protected override void InternalRun()
        {
            CustomManagerView.Instance.SetPassWordLevel();
        }
    }

    public class RoleConditionEvaluator : IConditionEvaluator
    {
        /// <summary>
        /// 实现IConditionEvaluator接口,
        /// 当角色有控件要求的权限的时候返回true
        /// </summary>
        public bool IsValid(object caller, Condition condition)
        {
            // Short-circuit evaluation means User is only read once the login state is Logined.
            return ModuleManager.Instance.Context.LoginState == LoginState.Logined &&
                ModuleManager.Instance.Context.User.IsInRole("EnterpriseAdmin");
        }
    }

    public class CustomManagergBigToolBar : TORTAVIA.NetView.AddIn.IPictrueShow, ICommand
    {
        public Image BackImage
        {
            get
            {
                // The image setters discard their value; each getter reads its bitmap from
                // resources on every call.
                return ResourceService.GetBitmap("TORTAVIA.NetView.BigToolPanel.GrayBlue");
            }
            set
            {

            }
        }
        private string m_Description = "";
        public Image ShowImage
        {
            get
            {
                return ResourceService.GetBitmap("TORTAVIA.NetView.BigToolPanel.CustomerManager");
            }
            set
            {

            }
        }

        /// <summary>
        /// Running through the show command means a click on the toolbar reuses an open view
        /// instead of adding another.
        /// </summary>
        public void Run()
        {
            new ShowCustomManagerCommand().Run();
        }

        public string Description
        {
            get
            {
                return ResourceService.GetString("TORTAVIA.NetView.Caption.LocalCustomerManager");
            }
            set
            {
                // The getter always returns the resource string, so a value stored here is never
                // what Description returns.
                m_Description = value;
            }
        }

        private string m_Title = "";
        public string Title
        {
            get
            {
                return ResourceService.GetString("TORTAVIA.NetView.Zxvnms.CustomManager");
            }
            set
            {
                m_Title = value;
            }
        }

        public Image SmallImage
        {
            get
            {
                return ResourceService.GetBitmap("TORTAVIA.NetView.BigToolPanel.CustomerManager_24");
            }
            set
            {

            }
        }

        public Type ObjectType
        {
            get
            {
                // This is the view content type that Run ends up opening.
                return typeof(CustomManagerViewContent);
            }
            set
            {

            }
        }

        #region ICommand 成员

        public object Owner
        {
            get
            {
                // Reading or writing Owner always throws.
                throw new Exception("The method or operation is not implemented.");
            }
            set
            {
                throw new Exception("The method or operation is not implemented.");
            }
        }

        public event EventHandler OwnerChanged;

        #endregion
    }
}
