/*
 * Three commands switch which device category the enclosing TopoGraphicControl shows: offices,
 * platforms or other devices. Each one walks up the parent chain from its owning control and sets
 * ShowDeviceType on the first TopoGraphicControl it finds.
 */
using ICSharpCode.Core;
using System.Windows.Forms;

namespace TORTAVIA.NetView.AddIn
{
    public class OfficeViewCommand : CatchedExceptionCommand
    {
        protected override void InternalRun()
        {
            Control control = this.Owner as Control;
            // Requires Owner to sit inside a TopoGraphicControl; otherwise the walk reaches null
            // and throws, and the base Run logs and reports the error.
            while (!(control is TopoGraphicControl))
            {
                control = control.Parent;
            }
            (control as TopoGraphicControl).ShowDeviceType = ShowType.OfficeOnly;
        }
    }
    public class PlatformViewCommand : CatchedExceptionCommand
    {
        protected override void InternalRun()
        {
            Control control = this.Owner as Control;
            while (!(control is TopoGraphicControl))
            {
                control = control.Parent;
            }
            (control as TopoGraphicControl).ShowDeviceType = ShowType.PlatformOnly;
        }
    }
    public class OtherDeviceViewCommand : CatchedExceptionCommand
    {
        protected override void InternalRun()
        {
            Control control = this.Owner as Control;
            while (!(control is TopoGraphicControl))
            {
                control = control.Parent;
            }
            (control as TopoGraphicControl).ShowDeviceType = ShowType.OtherDevice;
        }
    
    }
}
