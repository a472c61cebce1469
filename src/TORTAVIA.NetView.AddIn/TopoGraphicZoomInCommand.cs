/*
 * Menu command that enlarges the owning TopographicView by adding 10 to its Zoom each time it
 * runs; other owners are ignored.
 */
using ICSharpCode.Core;
using System.Windows.Forms;

namespace TORTAVIA.NetView.AddIn
{
    public class TopoGraphicZoomInCommand : AbstractMenuCommand
    {
        public override void Run()
        {
            TopographicView topoview=this.Owner as TopographicView ;
            if(topoview!=null)
            {
                topoview.Zoom+=10;
            }
        }
    }
}
