/*
 * Menu command that opens a modal alarm linkage form for a device, but only when the selected node
 * of its owner tree is tagged with a Device.
 */
using System.Windows.Forms;
using ICSharpCode.Core;
using TORTAVIA.NetView.Module.Entity;

namespace AlarmLinkage
{
    internal class AlarmLinkageConfigCommand : AbstractMenuCommand
    {
        public override void Run()
        {
            TreeView treeView = this.Owner as TreeView;

            if (treeView.SelectedNode != null)
            {
                if (treeView.SelectedNode.Tag is Device)
                {
                    Device d = treeView.SelectedNode.Tag as Device;
                    AlarmLinkageForm alarmLinkageForm = new AlarmLinkageForm(d);
                    // ShowDialog is modal, so Run returns only after the form closes.
                    alarmLinkageForm.ShowDialog();
                }
            }
        }

    }
}
