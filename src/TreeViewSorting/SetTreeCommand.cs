/*
 * Menu command that opens the SortTree dialog modally, but only when
 * DeviceSequence.Instance.Init() reports success.
 */
using ICSharpCode.Core;
using System.Windows.Forms;
using TORTAVIA.NetView.AddIn;

namespace TreeViewSorting
{
    public class SetTreeCommand : CatchedExceptionCommand
    {
        protected override void InternalRun()
        {
            if (DeviceSequence.Instance.Init())
            {
                SortTree sortTree = new SortTree();
                sortTree.ShowDialog();  
            }            
          
        }
    }
}
