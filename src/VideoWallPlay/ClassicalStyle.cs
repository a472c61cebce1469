/*
 * Builds the video wall's navigation tree: a navigation class that supplies a fixed view-content
 * path, and an explorer control that fills office nodes. The fill method walks one office,
 * recursing into child offices that have cameras. It then adds each encoder that has cameras as a
 * node whose children are those cameras. Each node's Tag holds the entity it shows, and its
 * selected icon matches its normal icon.
 */
using System.Collections.Generic;

namespace VideoWallPlay
{
    class VideoWallNavigation : SixteenVideo.Navigation
    {
        protected override string ViewContentPath
        {
            get
            {
                return "/Zxvnms/Workbench/VideoWallPlay/Navigation/ViewContent";
            }
        }
    }

    class ClassicStyleControl : SixteenVideo.ClassicalStyleExplorerControl 
    {
        protected override string ContextMenuPath { get { return string.Empty; } }

        protected override void FillOfficeTreeNode(System.Windows.Forms.TreeNode n, TORTAVIA.NetView.Module.Entity.Office AOffice)
        {
            //Loop Offices
            n.Tag = AOffice;
            System.Windows.Forms.TreeNode nestedN;
            foreach (TORTAVIA.NetView.Module.Entity.Office nestedOffice in AOffice.Items.GetItems<TORTAVIA.NetView.Module.Entity.Office>())
            {
                // A child office gets a node only when the helper finds at least one camera for
                // it. An office with none is left out, together with everything below it.
                if (TORTAVIA.NetView.Utility.Base.ModuleManagerHelper.GetItems<TORTAVIA.NetView.Module.Entity.CameraDevice>(nestedOffice).Count > 0)
                {
                    nestedN = n.Nodes.Add(nestedOffice.Name);
                    nestedN.ImageIndex = TORTAVIA.NetView.Utility.ImageListHelperEx.GetImageIndex16X16(typeof(TORTAVIA.NetView.Module.Entity.Office));
                    // Matching the two indexes keeps the icon the same when the node is selected.
                    nestedN.SelectedImageIndex = nestedN.ImageIndex;
                    nestedN.Tag = nestedOffice;
                    // The recursive call sets the same Tag again and then adds this office's own
                    // children, so tree depth follows office nesting.
                    FillOfficeTreeNode(nestedN, nestedOffice);
                }
            }

            System.Windows.Forms.TreeNode officeSubDeviceNode;
            System.Windows.Forms.TreeNode subDeviceSubCameraNode;
            TORTAVIA.NetView.Module.Collection.IDNameCollection<TORTAVIA.NetView.Module.Entity.CameraDevice> cDevices;
            // Encoders are added after the nested offices, so under each office node the child
            // offices come before its encoders.
            ICollection<TORTAVIA.NetView.Module.Entity.EncoderDevice> subDevices = AOffice.Items.GetItems<TORTAVIA.NetView.Module.Entity.EncoderDevice>();
            foreach (TORTAVIA.NetView.Module.Entity.EncoderDevice e in subDevices)
            {
                // An encoder with no camera sub-devices gets no node.
                if (e.GetSubDevices<TORTAVIA.NetView.Module.Entity.CameraDevice>().Count > 0)
                {
                    officeSubDeviceNode = n.Nodes.Add(e.Name);
                    officeSubDeviceNode.Tag = e;
                    officeSubDeviceNode.ImageIndex = TORTAVIA.NetView.Utility.ImageListHelperEx.GetImageIndex16X16(e.GetType());
                    officeSubDeviceNode.SelectedImageIndex = officeSubDeviceNode.ImageIndex;

                    cDevices = e.GetSubDevices<TORTAVIA.NetView.Module.Entity.CameraDevice>();
                    foreach (TORTAVIA.NetView.Module.Entity.CameraDevice camera in cDevices)
                    {
                        subDeviceSubCameraNode = officeSubDeviceNode.Nodes.Add(camera.Name);
                        subDeviceSubCameraNode.Tag = camera;
                        subDeviceSubCameraNode.ImageIndex = TORTAVIA.NetView.Utility.ImageListHelperEx.GetImageIndex16X16(camera.GetType());
                        subDeviceSubCameraNode.SelectedImageIndex = subDeviceSubCameraNode.ImageIndex;
                    }
                }
            }
        }

        public override void UpdateTreeView(System.Windows.Forms.TreeNode Node)
        {

        }

    }
}
