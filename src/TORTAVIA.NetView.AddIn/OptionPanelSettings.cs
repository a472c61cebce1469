/*
 * Adapts option panels to the ISetting interface. InitControl creates the panel lazily and sends
 * it the Activated message once. Control and SetInformation both use that panel, so InitControl
 * must be called first. SetInformation returns the panel's answer to the OK message. The two
 * subclasses only choose the panel type and the title.
 */
using System.Drawing;
using System.Windows.Forms;
using ICSharpCode.SharpDevelop;
using ICSharpCode.SharpDevelop.Gui;

namespace TORTAVIA.NetView.AddIn
{
    /// <summary>
    /// 把一个选项面板（AbstractOptionPanel）作为设置页：创建时发 Activated，保存时发 OK。
    /// </summary>
    public abstract class OptionPanelSetting : ISetting
    {
        private AbstractOptionPanel m_Panel;

        protected abstract AbstractOptionPanel CreatePanel();

        public abstract string Title
        {
            get;
        }

        public Control Control
        {
            get
            {
                // Every read sets the panel's position and colour again, so the host gets the same
                // placement each time it asks.
                this.m_Panel.Location = new Point(5, 10);
                this.m_Panel.BackColor = Color.White;
                return this.m_Panel;
            }
        }

        public bool InitControl()
        {
            // Later calls keep the first panel and do not send Activated again; the method always
            // returns true.
            if (this.m_Panel == null)
            {
                this.m_Panel = this.CreatePanel();
                this.m_Panel.ReceiveDialogMessage(DialogMessage.Activated);
            }
            return true;
        }

        public bool SetInformation()
        {
            // The panel's result for the OK message is passed to the caller unchanged.
            return this.m_Panel.ReceiveDialogMessage(DialogMessage.OK);
        }

        public bool Inited
        {
            get { return this.m_Panel != null; }
        }
    }

    /// <summary>
    /// 转发代理设置页（DispatchDelegate）。
    /// </summary>
    public class DispatchDelegateSetting : OptionPanelSetting
    {
        protected override AbstractOptionPanel CreatePanel()
        {
            return new DispatchDelegate();
        }

        public override string Title
        {
            get { return "转发代理"; }
        }
    }

    /// <summary>
    /// 工作台移动效果设置页（ShowWorkBenchMoveControl）。
    /// </summary>
    public class ShowWorkBenchMoveSetting : OptionPanelSetting
    {
        protected override AbstractOptionPanel CreatePanel()
        {
            return new ShowWorkBenchMoveControl();
        }

        public override string Title
        {
            get { return ICSharpCode.Core.ResourceService.GetString("Dialog.Options.TreeViewOptions.ISShowEffect"); }
        }
    }
}
