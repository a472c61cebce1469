using System;
using System.Collections.Generic;
using ICSharpCode.Core;
using System.Collections;
using System.Windows.Forms;
using TORTAVIA.NetView.AddIn;

namespace TORTAVIA.NetView.UI
{
    /// <summary>
    /// 导航视图的子视图要实现此接口
    /// </summary>
    public interface INavigationViewContent:IDisposable, ICommand
    {
        /// <summary>
        /// 普通的Control
        /// </summary>
        Control Control { get;}
        /// <summary>
        /// 拿到标题栏的名称
        /// </summary>
        string TitleName { get; set; }
        /// <summary>
        /// 设置标题栏上的按钮
        /// </summary>
        object NavigateBarButton { get; set; }

        /// <summary>
        /// 子视图选中一条
        /// </summary>
        /// <param name="items">ITreeNode(由Item.GetTag()拿到)</param>
        void SelectItem(IList<object> items);
        /// <summary>
        /// 子视图停止ITreeNode
        /// </summary>
        /// <param name="Item">ITreeNode(由Item.GetTag()拿到)</param>
        void StopItem(object Item);

        /// <summary>
        /// 通知导航视图进行相应的操作,比方说打开菜单,软硬件设备的操作
        /// </summary>
        event EventHandler<IDNameEventArgs> ItemDoAction;
        
        /// <summary>
        /// 需要子视图被停止。比方说：摄像机设备视图的列表,刚加载软硬件设备视图的播放窗口。
        /// </summary>
        event EventHandler<IDNameEventArgs> ItemStopAction;
    }
}
