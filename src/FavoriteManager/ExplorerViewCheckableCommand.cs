/*
 * Provides a base for toolbar and menu toggle commands that switch an explorer to one kind of
 * view. It finds the explorer through the checkbox that owns the command. The check state is
 * always read live from the explorer's selected view. Running the command reuses an open view of
 * the same type, or creates one.
 */
using System;
using ICSharpCode.Core;

namespace TORTAVIA.NetView.AddIn
{
    /// <summary>
    /// 浏览器（IExplorer）工具栏上的视图切换按钮：选中时浏览器正显示 GetViewContentType 类型的视图，
    /// 点击时显示该视图，浏览器中还没有时先创建它。
    /// 按钮的 Owner 是复选框本身，其 Caller 是浏览器。
    /// </summary>
    public abstract class ExplorerViewCheckableCommand : AbstractCheckableMenuCommand
    {
        /// <summary>
        /// 本按钮切换到的视图类型
        /// </summary>
        protected abstract Type GetViewContentType();

        /// <summary>
        /// Owner is normally the checkbox, so its Caller is taken. Any other owner is cast
        /// directly, and the result is null when it is not an explorer.
        /// </summary>
        protected IExplorer Explorer
        {
            get
            {
                object caller = Owner;
                if (caller is MenuCheckBox)
                {
                    caller = (caller as MenuCheckBox).Caller;
                }
                else if (caller is ToolBarCheckBox)
                {
                    caller = (caller as ToolBarCheckBox).Caller;
                }
                return caller as IExplorer;
            }
        }

        /// <summary>
        /// The setter ignores assignments because the state comes only from the explorer's selected
        /// view.
        /// </summary>
        public override bool IsChecked
        {
            get
            {
                IExplorer explorer = Explorer;
                return explorer != null && explorer.SelectedViewContent != null
                    && GetViewContentType().IsInstanceOfType(explorer.SelectedViewContent);
            }
            set
            {
            }
        }

        public override void Run()
        {
            IExplorer explorer = Explorer;
            if (explorer == null)
            {
                return;
            }
            // The first existing view of the type is reused, so repeated clicks never open
            // duplicates.
            foreach (IExplorerViewContent content in explorer.ViewContentCollection)
            {
                if (GetViewContentType().IsInstanceOfType(content))
                {
                    explorer.ShowView(content);
                    return;
                }
            }
            // The second argument lets Activator call a non-public parameterless constructor.
            explorer.ShowView((IExplorerViewContent)Activator.CreateInstance(GetViewContentType(), true));
        }
    }
}
