/*
 * Declares no members of its own, so it behaves exactly like a plain Windows Forms Form.
 */
using System.Windows.Forms;
using ICSharpCode.Core;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Utility.Interface.TreeNode;
using TORTAVIA.NetView.UI.Base.TreeViewUI;
namespace TORTAVIA.NetView.Utility.DefaultEditor
{
    public class EditForm : Form
    {
    }
}
