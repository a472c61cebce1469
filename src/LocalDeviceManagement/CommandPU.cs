/*
 * Context-menu commands for a device tree: each reads the selected node's Tag as an encoder or
 * camera, opens an edit dialog or a confirmation prompt, and then applies the result to the tree
 * node. Edits refresh only the node caption from the entity's Name once the dialog returns OK,
 * creation adds a child node under the encoder, and deletions first stop any live preview of the
 * affected cameras before deleting the entity and removing its node. Every command expects Owner
 * to be the TreeView and a node to be selected.
 */
using System.Collections.Generic;
using System.Text;
using TORTAVIA.NetView.AddIn;
using TORTAVIA.NetView.Module.Entity;
using System.Windows.Forms;
using TORTAVIA.NetView.Module;
using ICSharpCode.Core;
using TORTAVIA.NetView.UI.Base;
using SixteenVideo;
using TORTAVIA.NetView.UI;

namespace LocalDeviceManagement
{
    /// <summary>
    /// 编辑编码器或者周界报警主机功能菜单命令类
    /// </summary>
    public class ModifyPUCommand : CatchedExceptionCommand
    {
        protected override void InternalRun()
        {
            // Owner is cast rather than assumed, so a command hosted by anything other than a
            // TreeView does nothing.
            TreeView tv = this.Owner as TreeView;
            if (tv != null)
            {
                TreeNode tn = tv.SelectedNode;
                EncoderDevice ed = tn.Tag as EncoderDevice;
                LocalEncderForm form = new LocalEncderForm(ed);
                // The form is given ed itself, so only after OK is the node caption resynced from
                // the possibly changed Name.
                if (form.ShowDialog() == DialogResult.OK)
                {
                    tn.Text = ed.Name;
                }
            }
        }

    }
    /// <summary>
    /// 删除编码器或者周界报警主机功能菜单命令类
    /// </summary>
    public class DeletePUCommand : CatchedExceptionCommand
    {
        protected override void InternalRun()
        {
            TreeView tv = this.Owner as TreeView;
            if (tv != null)
            {
                TreeNode tn = tv.SelectedNode;
                EncoderDevice ed = tn.Tag as EncoderDevice;
                // Nothing is deleted unless the user confirms the localized question.
                bool b = MessageService.AskQuestion(ResourceService.GetString("LocalDeviceManagement.DeleteEncoderAsk"));
                if (b)
                {
                    //删除编码器及其子摄像 或者摄像机 若正在预览，则需要先关闭
                    CloseCameraVideo(ed);
                    // Players are stopped before the entity is deleted, and the tree node is
                    // removed only after the entity is gone.
                    ed.Delete();
                    tn.Remove();
                }
            }
        }
        private void CloseCameraVideo(EncoderDevice ed)
        {
            // An encoder with no camera children has nothing to stop, so the player scan is
            // skipped.
            if (ed.GetSubDevices<CameraDevice>().Count == 0)
                return;
            ViewPlayManager vpm = VideoViewContent.Instance.ViewGroup.Manager;

            if (vpm != null)
            {
                // Each view control is compared against every camera of the encoder; with two
                // cameras and four players that is up to eight comparisons, and each player whose
                // CameraDevice equals one of them is stopped.
                foreach (Control c in vpm.Controls)
                {
                    ControlViewPlay cvp = c as ControlViewPlay;
                    if (cvp != null && cvp.Player is TORTAVIA.NetView.UI.IViewPlay)
                    {
                        var ivp = cvp.Player as TORTAVIA.NetView.UI.IViewPlay;
                        foreach (CameraDevice cd in ed.GetSubDevices<CameraDevice>())
                        {
                            if (cd == ivp.CameraDevice)
                            {
                                cvp.Stop();
                            }
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// 添加摄像机功能
    /// </summary>
    public class CreateCameraCommand : CatchedExceptionCommand
    {
        protected override void InternalRun()
        {
            TreeView tv = this.Owner as TreeView;
            if (tv != null)
            {
                TreeNode tn = tv.SelectedNode;
                EncoderDevice ed = tn.Tag as EncoderDevice;
                // The new camera is built against the selected encoder, but it is attached to the
                // tree only when the dialog returns OK; a cancel leaves no node.
                LocalCamera cd = new LocalCamera(ed);
                LocalCameraForm form = new LocalCameraForm(cd);
                if (form.ShowDialog() == DialogResult.OK)
                {
                    TreeNode cameraNode = tn.Nodes.Add(cd.Name);
                    cameraNode.Tag = cd;
                    // The icon is chosen by the camera's runtime type, and the same index is
                    // reused for the selected state so the icon stays the same when the node is
                    // clicked.
                    cameraNode.ImageIndex = TORTAVIA.NetView.Utility.ImageListHelper.GetImageIndex16X16(cd.GetType());
                    cameraNode.SelectedImageIndex = cameraNode.ImageIndex;
                    // Expanding the encoder node makes the newly added camera visible.
                    tn.Expand();
                }
            }
        }
    }
    /// <summary>
    /// 编辑摄像机功能
    /// </summary>
    public class ModifyCameraCommand : CatchedExceptionCommand
    {
        protected override void InternalRun()
        {
            TreeView tv = this.Owner as TreeView;
            if (tv != null)
            {
                TreeNode tn = tv.SelectedNode;
                CameraDevice cd = tn.Tag as CameraDevice;
                LocalCameraForm form = new LocalCameraForm(cd);
                if (form.ShowDialog() == DialogResult.OK)
                {
                    tn.Text = cd.Name;
                }
            }
        }
    }
    /// <summary>
    /// 删除摄像头功能
    /// </summary>
    public class DeleteCameraCommand : CatchedExceptionCommand
    {
        protected override void InternalRun()
        {
            TreeView tv = this.Owner as TreeView;
            if (tv != null)
            {
                TreeNode tn = tv.SelectedNode;
                CameraDevice cd = tn.Tag as CameraDevice;
                bool b = MessageService.AskQuestion(ResourceService.GetString("LocalDeviceManagement.DeleteCameraAsk"));
                if (b)
                {
                    // Only players showing this one camera are stopped, then the record is deleted
                    // and its node removed.
                    CloseCameraVideo(cd);
                    cd.Delete();
                    tn.Remove();
                }
            }
        }
        private void CloseCameraVideo(CameraDevice cd)
        {
            // Unlike the encoder variant there is no early return; a null manager simply means
            // there are no players to stop.
            ViewPlayManager vpm = VideoViewContent.Instance.ViewGroup.Manager;

            if (vpm != null)
            {
                foreach (Control c in vpm.Controls)
                {
                    ControlViewPlay cvp = c as ControlViewPlay;
                    if (cvp != null && cvp.Player is TORTAVIA.NetView.UI.IViewPlay)
                    {
                        var ivp = cvp.Player as TORTAVIA.NetView.UI.IViewPlay;
                        if (cd == ivp.CameraDevice)
                        {
                            cvp.Stop();
                        }
                    }
                }
            }
        }
    }
}
