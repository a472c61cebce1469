/*
 * Marked obsolete; shows the title of the explorer's selected view content in a message box when
 * the owner is an IExplorer.
 */
using System;
using TORTAVIA.NetView.AddIn;
using ICSharpCode.Core;

namespace FavoriteManager
{
    /// <summary>
    /// Obsolete.
    /// </summary>
    [Obsolete()]
    internal class FavoriteCommand : CatchedExceptionCommand
    {
        protected override void InternalRun()
        {
            IExplorer explorer = Owner as IExplorer;
            if (explorer != null)
            {
                MessageService.ShowMessage(explorer.SelectedViewContent.TitleName);
            }
        }
    }
}
