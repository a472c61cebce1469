/*
 * Contract for a view hosted by an explorer. It exposes its control and title, can select an
 * IIDName item, raises events when an item is selected or acted on, and maps a control's tag
 * object to an item.
 */
using System;
using System.Windows.Forms;
using ICSharpCode.SharpDevelop;
using ICSharpCode.Core;
using TORTAVIA.NetView.Module;

namespace TORTAVIA.NetView.AddIn
{
    public interface IExplorerViewContent : IDisposable,ICommand
    {
        /// <summary>
        /// 视图窗口控件
        /// </summary>
        Control Control
        {
            get;
        }

        /// <summary>
        /// 窗口标题
        /// </summary>
        string TitleName
        {
            get;
        }

        void SelectItem(IIDName item);         

        event EventHandler<IDNameEventArgs> ItemSelected;

        event EventHandler<IDNameEventArgs> ItemDoAction;

        IIDName TagConvertToItem(object tag);       

    }
}
