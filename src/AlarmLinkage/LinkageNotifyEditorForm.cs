/*
 * Base for modal linkage editor forms: a derived Init sets m_Notify and fills the controls,
 * ShowEditor opens the dialog, and UnInit drops the notify object and disposes the form, so an
 * instance cannot be shown again afterwards.
 */
using System.Drawing;
using System.Windows.Forms;
using TORTAVIA.NetView.AddIn;
using TORTAVIA.NetView.Module;

namespace AlarmLinkage
{
    /// <summary>
    /// 联动编辑窗口（摄像头、开关量、短信、语音联动）的共同部分：以模态对话框显示，UnInit时放开联动对象并释放窗口。
    /// 派生类在Init中取得联动对象（m_Notify）并填充控件。
    /// </summary>
    public abstract class LinkageNotifyEditorForm<T> : Form, ILinkageNotifyEditor where T : class, ILinkageNotify
    {
        protected T m_Notify;

        #region ILinkageNotifyEditor 成员

        public abstract void Init(ILinkageNotify bi);

        public DialogResult ShowEditor()
        {
            return this.ShowDialog();
        }

        public void ShowEditor(Point Location)
        {
            // Manual is needed, or the Location set next is ignored when the dialog opens.
            this.StartPosition = FormStartPosition.Manual;
            this.Location = Location;
            this.ShowDialog();
        }

        public void UnInit()
        {
            m_Notify = null;
            this.Dispose();
        }

        #endregion
    }
}
