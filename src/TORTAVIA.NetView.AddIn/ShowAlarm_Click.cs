/*
 * Menu command that, when owned by a TopographicView, runs that view's alarm handler as if its
 * menu item were clicked; with any other owner it does nothing.
 */
using System;
using ICSharpCode.Core;
using System.Windows.Forms;

namespace TORTAVIA.NetView.AddIn
{
    public class ShowAlarm_Click : CatchedExceptionCommand
    {

        protected override void InternalRun()
        {
            TopographicView topoview=this.Owner as TopographicView ;
            if(topoview!=null)
            {
                topoview.tsmiAlarm_Click(this, EventArgs.Empty);
            }
        }
    }
}
