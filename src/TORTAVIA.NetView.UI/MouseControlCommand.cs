/*
 * Checkable menu item for the MouseControl mouse mode. Like the other mouse-mode items, it reads
 * its check state from MouseStateBridge.MouseState. Setting it switches both the owning
 * ViewPlayManager's State and the bridge. The bridge's StateChanged event then lets every
 * mouse-mode item refresh its check mark.
 */
using System;
using System.Windows.Forms;
using ICSharpCode.Core;


namespace TORTAVIA.NetView.UI
{
    /// <summary>
    /// 操作云台功能命令
    /// </summary>
    class MouseControlCommand : AbstractCheckableMenuCommand
    {
        /// <summary>
        /// Each instance subscribes to the static StateChanged event so it stays in step with
        /// whichever mode is active.
        /// </summary>
        public MouseControlCommand()
        {
            MouseStateBridge.StateChanged += new EventHandler(MouseStateBridge_StateChanged);
        }
                
        void MouseStateBridge_StateChanged(object sender, EventArgs e)
        {
            // Writing base.IsChecked avoids re-entering the override setter. The Owner must
            // implement IStatusUpdate for the redraw.
            base.IsChecked = MouseStateBridge.MouseState == MouseFunction.MouseControl;
            (this.Owner as IStatusUpdate).UpdateStatus();
        }

        public override void Run()
        {
            base.Run();
        }

      
         /// <summary>
        /// 是否被选中
        /// </summary>
        public override bool IsChecked
        {
            get
            {
                return MouseStateBridge.MouseState == MouseFunction.MouseControl;
            }
            set
            {
                // No change is made when the caller's grandparent is not a ViewPlayManager.
                ViewPlayManager opeartionManager = (((Owner as MenuCheckBox).Caller as Control).Parent.Parent) as ViewPlayManager;
                if (opeartionManager != null)
                {
                    if (value)
                    {
                        opeartionManager.State = MouseFunction.MouseControl;
                        MouseStateBridge.MouseState = MouseFunction.MouseControl;
                        
                        
                    }
                    else
                    {
                        // Unchecking always sets Normal rather than restoring an earlier mode.
                        opeartionManager.State = MouseFunction.Normal;
                        MouseStateBridge.MouseState = MouseFunction.Normal;
                        
                        
                    }

                }
            }

        }


    }
}
