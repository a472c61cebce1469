/*
 * Supplies the alarm box notifier's menu metadata: an icon loaded from resources on each read, and
 * no editor.
 */
using System.Drawing;
using TORTAVIA.NetView.AddIn;
using ICSharpCode.Core;

namespace AlarmBoxLinkageNotify
{
    /// <summary>
    /// UI配置信息类，为网管在“告警联动”菜单下提供UI。功能就是根据资源文件中的图片给菜单提供图标。
    /// 由于声光告警箱联动没有编辑窗口，所以不提供编辑界面。
    /// </summary>
    public class AlarmBoxLinkageNotifyUIInfo : LinkageUIInfo
    {
        // 没有窗口，所以没有编辑器， DefaultEditor不可用
        public override ILinkageNotifyEditor DefaultEditor
        {
            // Always null, so no editor is offered for this notifier.
            get { return null; }
        }

        /// <summary>
        /// 返回当前UI信息类对应的联动通知类所提供的图片资源。
        /// </summary>
        public override Image Image
        {
            get
            {
                return ResourceService.GetBitmap("TORTAVIA.NetView.AddIn.AlarmLinkage.NotifyCollection.AlarmBox.Icon");
            }
        }
    }
}
