/*
 * Abstract navigation sub-view that adapts the RecordNavigationControl returned by vc to
 * INavigationViewContent. Navigation selections go to the control's SelectedItems, StopItem passes
 * file items to the control's Stop, and Run triggers Search. ItemDoAction and ItemStopAction are
 * raised only through the protected On methods, which derived classes call.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ICSharpCode.Core;
using TORTAVIA.NetView.AddIn;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.UI;

namespace SixteenVideo
{
    /// <summary>
    /// 录像文件导航子视图的基类, 显示派生类给出的 <see cref="RecordNavigationControl"/>
    /// </summary>
    public abstract class RecordNavigationContent : INavigationViewContent
    {
        private object m_NavigateBarButton;
        private object m_Owner;
        /// <summary>
        /// Navigation reads this title once, when it builds the bar button, so setting it after the
        /// view has been added does not change that button.
        /// </summary>
        private string m_TitleName = ResourceService.GetString("TORTAVIA.NetView.AddIn.SixteenVideo.RecordNavigation");

        /// <summary>
        /// 录像文件导航控件
        /// </summary>
        protected abstract RecordNavigationControl vc { get; }

        public Control Control
        {
            // Every member goes through vc, so each acts on whatever instance vc returns at that
            // moment.
            get { return vc; }
        }

        public string TitleName
        {
            get { return m_TitleName; }
            set { m_TitleName = value; }
        }

        public object NavigateBarButton
        {
            get { return m_NavigateBarButton; }
            set { m_NavigateBarButton = value; }
        }

        /// <summary>
        /// 把选中的设备交给导航控件
        /// </summary>
        public virtual void SelectItem(IList<object> items)
        {
            vc.SelectedItems = items;
        }

        /// <summary>
        /// 停止播放这个录像文件
        /// </summary>
        public virtual void StopItem(object Item)
        {
            // Items that are not IIDName are ignored.
            IIDName file = Item as IIDName;
            if (file != null)
            {
                vc.Stop(file);
            }
        }

        public event EventHandler<IDNameEventArgs> ItemDoAction;

        public event EventHandler<IDNameEventArgs> ItemStopAction;

        protected virtual void OnItemDoAction(IDNameEventArgs e)
        {
            if (ItemDoAction != null) ItemDoAction(this, e);
        }

        protected virtual void OnItemStopAction(IDNameEventArgs e)
        {
            if (ItemStopAction != null) ItemStopAction(this, e);
        }

        public object Owner
        {
            get { return m_Owner; }
            set
            {
                m_Owner = value;
                // OwnerChanged fires on every set, even when the value is unchanged.
                if (OwnerChanged != null) OwnerChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// 查询选中设备的录像文件
        /// </summary>
        public void Run()
        {
            vc.Search();
        }

        public event EventHandler OwnerChanged;

        public virtual void Dispose()
        {
            // Disposing the sub-view also disposes the control it shows.
            vc.Dispose();
        }
    }
}
