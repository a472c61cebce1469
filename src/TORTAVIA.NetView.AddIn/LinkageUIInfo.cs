/*
 * Gives linkage notifications their default user interface: no editor, and a shared icon loaded
 * from resources on each read. Subclasses override either virtual property to supply their own.
 */
using System.Drawing;
using ICSharpCode.Core;

namespace TORTAVIA.NetView.AddIn
{
    /// <summary>
    /// 联动通知的界面信息：图标和编辑器。联动通知类用 DefaultLinkageNotifyUIInfo 属性指定其派生类；
    /// 没有指定时使用本类（没有编辑器，图标为通用的联动图标）。
    /// </summary>
    public class LinkageUIInfo
    {
        public virtual ILinkageNotifyEditor DefaultEditor
        {
            get { return null; }
        }

        public virtual Image Image
        {
            get { return ResourceService.GetBitmap("TORTAVIA.NetView.AddIn.AlarmLinkage.NotifyCollection.Icon"); }
        }
    }
}
