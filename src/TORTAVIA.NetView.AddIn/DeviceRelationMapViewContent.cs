/*
 * Wraps a DeviceRelationMapViewControl in a workbench view content with a fixed title set at
 * construction.
 */
using System.Windows.Forms;
using ICSharpCode.SharpDevelop.Gui;

namespace TORTAVIA.NetView.AddIn
{
    class DeviceRelationMapViewContent:AbstractViewContent
    {
        private DeviceRelationMapViewControl c = new DeviceRelationMapViewControl();
        public DeviceRelationMapViewContent()
        {
            TitleName = "设备关系拓扑图";
        }

        public override Control Control
        {
            get { return c; }
        }
    }
}
