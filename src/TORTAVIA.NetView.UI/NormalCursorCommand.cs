/*
 * Checkable menu item for the Normal mouse mode. It is checked whenever
 * MouseStateBridge.MouseState is Normal, and setting it true returns the owning ViewPlayManager
 * and the bridge to Normal. Setting it false does nothing; the mode leaves Normal only when
 * another mouse-mode item sets a different value.
 */
using System;
using ICSharpCode.Core;
using System.Windows.Forms;

namespace TORTAVIA.NetView.UI
{
    /// <summary>
    /// 正常鼠标功能方式
    /// </summary>
    class NormalCursorCommand : AbstractCheckableMenuCommand
    {
        public NormalCursorCommand()
        {
            MouseStateBridge.StateChanged += new EventHandler(MouseStateBridge_StateChanged);
        }
                
        void MouseStateBridge_StateChanged(object sender, EventArgs e)
        {
            // Writing base.IsChecked keeps the override setter from running. The Owner must
            // implement IStatusUpdate.
            base.IsChecked = MouseStateBridge.MouseState == MouseFunction.Normal;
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
                return MouseStateBridge.MouseState == MouseFunction.Normal;
            } 
            
            set
            {
                if (value)
                {
                    // The caller's grandparent must be a ViewPlayManager here; otherwise the State
                    // assignment below throws.
                    ViewPlayManager opeartionManager = (((Owner as MenuCheckBox).Caller as Control).Parent.Parent) as ViewPlayManager;
                    opeartionManager.State = MouseFunction.Normal;
                    MouseStateBridge.MouseState = MouseFunction.Normal;
                
                }
                
            }
            
           
        }
    }
}
