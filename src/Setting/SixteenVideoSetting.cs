/*
 * Holds two add-in pieces for the video view. SixteenVideoEditorPanelSetting wraps the video
 * editor panel as a settings page in the same pattern as the other setting wrappers: InitControl
 * builds the panel once, Control places it, and SetInformation forwards OK.
 * SelectSixteenCameraCondition is a condition evaluator that is true only when the active
 * workbench view is a VideoViewContent whose explorer has a CameraDevice selected.
 */
using System;
using System.Text;
using System.Windows.Forms;
using TORTAVIA.NetView.AddIn;
using ICSharpCode.Core;
using SixteenVideo;
using ICSharpCode.SharpDevelop.Gui;

namespace Setting
{
    /// <summary>
    /// 配置视频
    /// </summary>
    class SixteenVideoEditorPanelSetting : ISetting
    {
        private SixteenVideoEditorPanel f_SixteenVideoEditorPanel;
        #region ISetting 成员

        public Control Control
        {
            get
            {
                f_SixteenVideoEditorPanel.Control.Location = new System.Drawing.Point(5, 10);
                f_SixteenVideoEditorPanel.Control.BackColor = System.Drawing.Color.White;

                return f_SixteenVideoEditorPanel.Control;
            }
        }
        private bool m_Inited = false;
        public bool InitControl()
        {
            if (!m_Inited)
            {
                f_SixteenVideoEditorPanel = new SixteenVideoEditorPanel();
                // This page sends the SettingForm message where the other setting pages send
                // Activated, so the panel receives a different message at creation.
                f_SixteenVideoEditorPanel.ReceiveDialogMessage(ICSharpCode.SharpDevelop.DialogMessage.SettingForm);
                m_Inited = true;
            }
            return m_Inited;
        }

        public string Title
        {
            get { return ResourceService.GetString("TORTAVIA.NetView.AddIns.SixteenVideo.VideoConfig"); }
        }

        public bool SetInformation()
        {
            return f_SixteenVideoEditorPanel.ReceiveDialogMessage(ICSharpCode.SharpDevelop.DialogMessage.OK);
        }

        public bool Inited
        {
            get { return m_Inited; }
        }

        #endregion

        #region ICommand Members

        public object Owner
        {
            get
            {
                throw new Exception("The method or operation is not implemented.");
            }
            set
            {
                throw new Exception("The method or operation is not implemented.");
            }
        }

        public void Run()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public event EventHandler OwnerChanged;

        #endregion
    }

    class SelectSixteenCameraCondition : IConditionEvaluator
    {

        #region IConditionEvaluator 成员

        public bool IsValid(object caller, Condition condition)
        {
            // Every open view is scanned, but only the one that is also the active window's view
            // content can match.
            foreach (IViewContent view in ICSharpCode.SharpDevelop.Gui.WorkbenchSingleton.Workbench.ViewContentCollection)
            {
                if (view is VideoViewContent && ICSharpCode.SharpDevelop.Gui.WorkbenchSingleton.Workbench.ActiveWorkbenchWindow.ActiveViewContent == view)
                {
                    try
                    {
                        VideoViewContent v = view as VideoViewContent;
                        // If the selected view's control is not a ClassicalStyleExplorerControl,
                        // the as-cast gives null and the next line throws. The catch below turns
                        // that into a logged error, so nothing escapes the evaluator.
                        ClassicalStyleExplorerControl c = v.Explorer.SelectedViewContent.Control as ClassicalStyleExplorerControl;
                        return c.SelectedItem != null && c.SelectedItem is TORTAVIA.NetView.Module.Entity.CameraDevice;
                    }
                    catch (Exception e)
                    {
                        // After logging, the loop goes on, and if no other active view matches,
                        // the method returns false.
                        LoggingService.Error("十六画面中选择的设备对应的值为空" + e.ToString());
                    }
                }
            }

            return false;
        }

        #endregion
    }

}
