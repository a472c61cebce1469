using System.Windows.Forms;

using ICSharpCode.Core;

using TORTAVIA.NetView.Module.Entity;

namespace TORTAVIA.NetView.AddIn
{
}
