/*
 * Menu commands on the device explorer's tree that choose which relation type it displays:
 * dispatch, input, store or master, with the old-style command passing null. Each one walks up the
 * parent chain from its owning control to the first DevicesExplorer and calls
 * SetDisplayRelationType. The shared base only exposes the owner as a TreeView.
 */
using ICSharpCode.Core;
using System.Windows.Forms;

namespace TORTAVIA.NetView.AddIn
{
    public class DispatchMenuCommand : TypeTreeMenuCommand
    {
        public override void Run()
        {
            // Requires Owner to be a Control inside a DevicesExplorer; otherwise the walk reaches
            // null and Parent throws, with no catch in this command.
            Control control = this.Owner as Control;
            while (!(control is DevicesExplorer))
            {
                control = control.Parent;
            }
            (control as DevicesExplorer).SetDisplayRelationType(typeof(TORTAVIA.NetView.Module.DispachRelation));
        }
    }
    public class InputMenuCommand : TypeTreeMenuCommand
    {
        public override void Run()
        {
            Control control = this.Owner as Control;
            while (!(control is DevicesExplorer))
            {
                control = control.Parent;
            }
            (control as DevicesExplorer).SetDisplayRelationType(typeof(TORTAVIA.NetView.Module.InputRelation));
        }
    }
    public class StoreMenuCommand : TypeTreeMenuCommand
    {
        public override void Run()
        {
            Control control = this.Owner as Control;
            while (!(control is DevicesExplorer))
            {
                control = control.Parent;
            }
            (control as DevicesExplorer).SetDisplayRelationType(typeof(TORTAVIA.NetView.Module.StoreRelation));
        }
    }
    public class MasterMenuCommand : TypeTreeMenuCommand
    {
        public override void Run()
        {
            Control control = this.Owner as Control;
            while (!(control is DevicesExplorer))
            {
                control = control.Parent;
            }
            (control as DevicesExplorer).SetDisplayRelationType(typeof(TORTAVIA.NetView.Module.MasterRelation));
        }
    }
    public class OldStyleMenuCommand : TypeTreeMenuCommand
    {
        public override void Run()
        {
            // Uses the same walk as the other commands but passes null instead of a relation type.
            Control control = this.Owner as Control;
            while (!(control is DevicesExplorer))
            {
                control = control.Parent;
            }
            (control as DevicesExplorer).SetDisplayRelationType(null);
        }
    }

    public abstract class TypeTreeMenuCommand : AbstractMenuCommand
    {
        /// <summary>
        /// Returns null when the owner is not a TreeView.
        /// </summary>
        protected TreeView TreeView
        {
            get
            {
                return this.Owner as TreeView;
            }
        }
    }
}
