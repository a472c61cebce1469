/*
 * Command whose Run has an empty body, so invoking it has no effect.
 */
using System.Windows.Forms;
using ICSharpCode.Core;

namespace TORTAVIA.NetView.AddIn
{
    public class ShowFlatFormCommand : AbstractCommand
    {
        public override void Run() 
        {
        }
    }
}
