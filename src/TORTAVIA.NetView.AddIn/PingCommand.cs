/*
 * Menu command that, when owned by a TopographicView, runs that view's ping handler as if its menu
 * item were clicked; with any other owner it does nothing.
 */
using System;
using ICSharpCode.Core;
using System.Windows.Forms;

namespace TORTAVIA.NetView.AddIn
{
    public class PingCommand : CatchedExceptionCommand
    {

        protected override void InternalRun()
        {
            TopographicView topoview=this.Owner as TopographicView ;
            if(topoview!=null)
            {
                topoview.pingToolStripMenuItem_Click(this, EventArgs.Empty);
            }
        }
    }
}
