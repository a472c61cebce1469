/*
 * Deletes the office selected in the tree once the user confirms. Before the entity is deleted and
 * its node removed, CloseCameraVideo walks the controls of the shared video view manager. It stops
 * each ControlViewPlay whose player shows a camera listed directly in the office's Items.
 */
using System.Collections.Generic;
using System.Text;
using TORTAVIA.NetView.AddIn;
using ICSharpCode.Core;
using System.Windows.Forms;
using TORTAVIA.NetView.Module.Entity;
using SixteenVideo;
using TORTAVIA.NetView.UI;

namespace LocalDeviceManagement
{
    public class DeleteOfficeCommand : CatchedExceptionCommand
    {
        protected override void InternalRun()
        {
            TreeView tree = this.Owner as TreeView;
            if (tree!=null)
            {
                TreeNode node = tree.SelectedNode;
                Office ofc = node.Tag as Office;

                bool b = MessageService.AskQuestion(ResourceService.GetString("LocalDeviceManagement.DeleteOfficeAsk"));
                if (b)
                {
                    this.CloseCameraVideo(ofc);
                    ofc.Delete();
                    node.Remove();
                }                
            }
        }

        private void CloseCameraVideo(Office o)
        {
            // An office with no items cannot match any player, so the view manager is not touched.
            if(o.Items.Count == 0)
            {
                return;
            }

            ViewPlayManager manager = VideoViewContent.Instance.ViewGroup.Manager;
            if (manager != null)
            {
                ControlViewPlay cvp;
                TORTAVIA.NetView.UI.IViewPlay vp;
                CameraDevice cd;
                foreach (Control c in manager.Controls)
                {
                    cvp = c as ControlViewPlay;
                    if (cvp != null && cvp.Player is TORTAVIA.NetView.UI.IViewPlay)
                    {
                        vp = cvp.Player as TORTAVIA.NetView.UI.IViewPlay;
                        foreach (SubItem si in o.Items)
                        {
                            if (si is CameraDevice)
                            {
                                cd = si as CameraDevice;
                                // Cameras are matched by comparing the player's CameraDevice with
                                // each item, not by any name or identifier.
                                if (cd == vp.CameraDevice)
                                {
                                    cvp.Stop();
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
