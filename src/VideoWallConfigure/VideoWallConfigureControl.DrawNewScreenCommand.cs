/*
 * Checkable command that switches shape drawing on the wall panel. Setting IsChecked stores the
 * state in the base class. Only when the owner is a toolbar check box called from a WallPanel is
 * the state also copied to IsUseDrawShape.
 */
using ICSharpCode.Core;

namespace VideoWallConfigure
{
    public class DrawNewScreenCommand : AbstractCheckableMenuCommand
    {
        public override bool IsChecked
        {
            get
            {
                return base.IsChecked;
            }
            set
            {
                base.IsChecked = value;
                if (Owner is ToolBarCheckBox)
                {
                    ToolBarCheckBox tcb = Owner as ToolBarCheckBox;
                    if (tcb.Caller is WallPanel)
                    {
                        (tcb.Caller as WallPanel).wallAbstract.IsUseDrawShape = value;
                    }
                }
            }
        }
    }
}
