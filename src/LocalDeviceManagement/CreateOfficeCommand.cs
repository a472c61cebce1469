/*
 * Adds a new LocalOffice below the office selected in the owner tree. The LocalOffice is built
 * from the selected Office and edited in LocalOfficeForm. A child node, tagged with the new
 * entity, is added and the parent expanded only when the dialog returns OK.
 */
using TORTAVIA.NetView.AddIn;
using System.Windows.Forms;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.UI.Base;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Utility.Base;
using TORTAVIA.NetView.Utility;

namespace LocalDeviceManagement
{
    public class CreateOfficeCommand : CatchedExceptionCommand
    {
        protected override void InternalRun()
        {
            TreeView tree = this.Owner as TreeView;
            if (tree != null)
            {
                TreeNode node = tree.SelectedNode;
                Office ofc = node.Tag as Office;

                
                LocalOffice o = new LocalOffice(ofc);
                LocalOfficeForm frm = new LocalOfficeForm(o);
                if (frm.ShowDialog() == DialogResult.OK)
                {
                    TreeNode officeNode = node.Nodes.Add(o.Name);
                    officeNode.Tag = o;
                    // The icon index is looked up by the entity's runtime type, and the selected
                    // image gets the same index so the icon stays the same when the node is
                    // selected.
                    officeNode.ImageIndex = ImageListHelper.GetImageIndex16X16(o.GetType());
                    officeNode.SelectedImageIndex = officeNode.ImageIndex;
                    node.Expand();
                }
            }
            
        }
    }
}
