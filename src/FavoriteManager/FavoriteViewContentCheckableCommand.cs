/*
 * Supplies FavoriteExplorerContent as the view content type for the checkable explorer command it
 * derives from.
 */
using System;
using TORTAVIA.NetView.AddIn;
using System.Windows.Forms;
using ICSharpCode.Core;

namespace FavoriteManager
{
    public class FavoriteViewContentCheckableCommand : ExplorerViewCheckableCommand
    {
        protected override Type GetViewContentType()
		{
			return typeof(FavoriteExplorerContent);
		}
    }
}
