/*
 * When the form loads, its accept button is enabled only if GetAuthory grants access. By default
 * this checks the third-party editor permission, and derived forms can override it.
 */
using System.Windows.Forms;
using TORTAVIA.NetView.Module;

namespace TORTAVIA.NetView.Utility.DefaultEditor
{
    public class CustomerFormBase:Form
    {
        protected override void OnLoad(System.EventArgs e)
        {
            if(this.AcceptButton != null)
            {
                Button button = this.AcceptButton as Button;
                button.Enabled = this.GetAuthory();
            }

            base.OnLoad(e);
        }

        public virtual bool GetAuthory()
        {
            return FunctionAuthoryService.Instance.GetAuthory(PermissionID.SYSTEM_Editor_ThirdParty);
        }   
    }
}
