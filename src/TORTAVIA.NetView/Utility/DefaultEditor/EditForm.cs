/*
 * Plain Windows Forms base with only an empty constructor.
 */
using System.Windows.Forms;


namespace TORTAVIA.NetView.Utility.DefaultEditor
{
    public class EditForm : Form
    {
        public EditForm()
        {

        }
    }
}
