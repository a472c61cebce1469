/*
 * Hosts a device tree and a topology view side by side and keeps the view in step with the user's
 * choices. Selecting a device in the tree draws that device's relations. An OfficeChanged event
 * from the view redraws the view at that office. Setting ShowDeviceType redraws the remembered
 * office, or the root office if none is remembered. The control keeps the current office and
 * display mode between calls: ShowOfficeRelation records the office, and ShowDeviceRelation
 * switches the mode to OtherDevice. Every redraw ends by adjusting scroll bars and edges.
 */
using System;
using System.Windows.Forms;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Module.Entity;

namespace TORTAVIA.NetView.AddIn
{
    /// <summary>
    /// 拓扑图控件：左边是设备树（DevicesExplorer），右边是拓扑图（TopographicView），两者都直接放在本控件上。
    /// 在设备树中选中网点或设备、在网点图中双击下级网点，都会在拓扑图中显示其关系；ShowDeviceType 选择网点图、平台图或设备图。
    /// </summary>
    public class TopoGraphicControl : UserControl
    {
        private DevicesExplorer devicesExplorer;
        private Splitter splitter;
        private TopographicView topographicView;
        /// <summary>
        /// Mode that ShowOfficeRelation passes to the view; it starts as office-only and becomes
        /// OtherDevice whenever ShowDeviceRelation runs.
        /// </summary>
        private ShowType m_ShowDeviceType = ShowType.OfficeOnly;
        /// <summary>
        /// Last office shown; it stays null until the first ShowOfficeRelation call, and
        /// ShowDeviceType falls back to the root office while it is null.
        /// </summary>
        private Office m_Office;

        public TopoGraphicControl()
        {
            this.topographicView = new TopographicView();
            this.splitter = new Splitter();
            this.devicesExplorer = new DevicesExplorer();
            this.SuspendLayout();
            this.topographicView.Dock = DockStyle.Fill;
            this.splitter.Dock = DockStyle.Left;
            this.devicesExplorer.Dock = DockStyle.Left;
            this.devicesExplorer.Width = 220;
            // Add order matters for docking: the control added last is docked first, so the
            // explorer takes the left edge, the splitter sits beside it, and the view fills the
            // rest.
            this.Controls.Add(this.topographicView);
            this.Controls.Add(this.splitter);
            this.Controls.Add(this.devicesExplorer);
            this.ResumeLayout(false);

            this.topographicView.OfficeChanged += new TopographicView.SubOfficeChanged(topographicView_OfficeChanged);
            this.devicesExplorer.DeviceSelectChanged += new EventHandler<EntityEventArgs<Device>>(devicesExplorer_DeviceSelectChanged);
            // The root office is drawn at construction only if the user is already logged in and
            // the root office is loaded; otherwise the view starts empty.
            if (ModuleManager.Instance.Context.LoginState == LoginState.Logined && ModuleManager.Instance.RootOffice != null)
            {
                this.ShowOfficeRelation(ModuleManager.Instance.RootOffice);
            }
        }

        /// <summary>
        /// 当前的显示方式；改变时按新方式重新显示当前网点。
        /// </summary>
        public ShowType ShowDeviceType
        {
            get { return this.m_ShowDeviceType; }
            set
            {
                // Setting this after a device relation is shown redraws an office again, not the
                // device.
                this.m_ShowDeviceType = value;
                Office o = this.m_Office ?? ModuleManager.Instance.RootOffice;
                if (o != null)
                {
                    this.ShowOfficeRelation(o);
                }
            }
        }

        /// <summary>
        /// 以当前显示方式显示网点。
        /// </summary>
        public void ShowOfficeRelation(Office o)
        {
            this.m_Office = o;
            this.topographicView.ShowOfficeRelation(o, this.m_ShowDeviceType);
            this.topographicView.AdjustScrollBar();
            this.topographicView.AdjustEdge();
        }

        /// <summary>
        /// 显示设备与其相关设备的关系图。
        /// </summary>
        public void ShowDeviceRelation(Device d)
        {
            if (d == null)
            {
                return;
            }
            // The mode is changed before the type checks, so an unsupported device type still
            // leaves OtherDevice in ShowDeviceType even though nothing is redrawn.
            this.m_ShowDeviceType = ShowType.OtherDevice;
            // Each branch casts to a concrete type so the matching ShowDeviceRelation overload is
            // chosen; a device of any other type returns without adjusting the view.
            if (d is EncoderChildrenDevice)
            {
                this.topographicView.ShowDeviceRelation(d as EncoderChildrenDevice);
            }
            else if (d is EncoderDevice)
            {
                this.topographicView.ShowDeviceRelation(d as EncoderDevice);
            }
            else if (d is DecoderDevice)
            {
                this.topographicView.ShowDeviceRelation(d as DecoderDevice);
            }
            else if (d is PlatformDevice)
            {
                this.topographicView.ShowDeviceRelation(d as PlatformDevice);
            }
            else
            {
                return;
            }
            this.topographicView.AdjustScrollBar();
            this.topographicView.AdjustEdge();
        }

        private void topographicView_OfficeChanged(object o, OfficeEventArgs e)
        {
            this.ShowOfficeRelation(e.Item);
        }

        private void devicesExplorer_DeviceSelectChanged(object sender, EntityEventArgs<Device> e)
        {
            this.ShowDeviceRelation(e.Entity);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.topographicView.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
