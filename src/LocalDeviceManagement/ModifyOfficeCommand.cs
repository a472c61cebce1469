/*
 * Opens LocalOfficeForm on the Office in the selected tree node and, when the dialog returns OK,
 * refreshes the node text from the office's Name, which the form may have changed.
 */
using TORTAVIA.NetView.AddIn;
using System.Windows.Forms;
using TORTAVIA.NetView.UI.Base;
using TORTAVIA.NetView.Module.Entity;

namespace LocalDeviceManagement
{
    public class ModifyOfficeCommand : CatchedExceptionCommand
    {
        protected override void InternalRun()
        {
            TreeView tree = this.Owner as TreeView;
            if (tree != null)
            {
                TreeNode node = tree.SelectedNode;
                Office ofc = node.Tag as Office;
                
                LocalOfficeForm frm = new LocalOfficeForm(ofc);
                if (frm.ShowDialog() == DialogResult.OK)
                {
                    node.Text = ofc.Name;
                }
            }
           
        }
    }
}
