/*
 * Toggle menu command that asks the exceptions search control to show or hide its tree view and
 * copies the returned flag into its checked state, which starts checked.
 */
using System.Windows.Forms;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop.Gui;

namespace SearchAddIns.ExceptionsSearch
{
    class HidSearchTreesCommand:AbstractCheckableMenuCommand
    {
        public HidSearchTreesCommand()
        {
            this.IsChecked = true;
        }
        public override void Run()
        {
            ExceptionsSearchCtrl searchCtrl = ExceptionsSearchViewContent.Instance.Control as ExceptionsSearchCtrl;
            bool isHide = searchCtrl.ShowTreeView();
            this.IsChecked = isHide;
        }

    }
}
