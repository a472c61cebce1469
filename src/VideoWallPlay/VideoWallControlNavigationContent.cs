/*
 * Navigation pane content wrapping a VideoWallControlNavigationControl. The host reads Control and
 * TitleName and can assign a navigate bar button; selecting a ScreenWallUnit passes that unit's
 * camera to the control as its selected camera. StopItem and Dispose do nothing.
 */
using System;
using System.Collections.Generic;
using System.Text;
using TORTAVIA.NetView.UI;
using MT.WindowsUI.NavigationPane;
using System.Windows.Forms;
using TORTAVIA.NetView.AddIn;
using ICSharpCode.Core;


namespace VideoWallPlay
{
    class VideoWallControlNavigationContent : INavigationViewContent
    {
        #region IViewContent Members
        #region iNavigetionViewContent
        /// <summary>
        /// Created with the content and returned unchanged by Control, so both share one control
        /// for the object's lifetime.
        /// </summary>
        VideoWallControlNavigationControl m_Control = new VideoWallControlNavigationControl();

        private NavigateBarButton m_Button;
        public Control Control
        {
            get { return m_Control; }            
        }
        /// <summary>
        /// Default title read from resources when the object is built; a later set replaces it.
        /// </summary>
        string title = ResourceService.GetString("TVWall.CloudMirrorControl");
        public string TitleName
        {
            get
            {
                return title;
            }
            set
            {
                title = value;
            }
        }
        public object NavigateBarButton
        {
            get
            {
                return m_Button;
            }
            set
            {
                // Values of any other type, including null, are ignored and the previous button is
                // kept.
                if (value is NavigateBarButton)
                {
                    m_Button = value as NavigateBarButton;
                }
            }
        }
        #endregion
        #endregion

        #region iNavgationContent
        public void SelectItem(System.Collections.Generic.IList<object> items)
        {
            // Only the first item is considered, and only when it is a ScreenWallUnit; an empty
            // list or another type leaves the selected camera unchanged.
            if (items.Count > 0 && (items[0] is ScreenWallUnit))
            {

                m_Control.SelectedCamera = (items[0] as ScreenWallUnit).Camera;            
            }
        }

        public void StopItem(object Item)
        {

        }

        public event EventHandler<IDNameEventArgs> ItemDoAction;

        public event EventHandler<IDNameEventArgs> ItemStopAction;

        #endregion

        #region IDisposable 成员

        public void Dispose()
        {

        }
        #endregion

        #region ICommand 成员
       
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
}
