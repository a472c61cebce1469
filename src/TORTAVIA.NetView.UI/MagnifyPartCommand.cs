/*
 * Checkable menu item for the MagnifyPart mouse mode. Its check state mirrors the shared
 * MouseStateBridge.MouseState. Checking it puts both the owning ViewPlayManager and the bridge
 * into MagnifyPart and subscribes a handler to the manager's NotifySelectRECT event. The class
 * also holds a handler that turns a selected rectangle into a ControlPTZ PZIN request scaled to a
 * 704 by 576 frame and sends it asynchronously through DataService.Proxy, plus completion handlers
 * that log the reply or report its result code. Every instance listens to the bridge's
 * StateChanged event, so choosing another mouse mode unchecks this one.
 */
using System;
using ICSharpCode.Core;
using System.Windows.Forms;
using TORTAVIA.NetView.Proxy;
using TORTAVIA.NetView.Module.Entity;
using System.Data;

namespace TORTAVIA.NetView.UI
{
    /// <summary>
    /// 局部放大
    /// </summary>
    class MagnifyPartCommand : AbstractCheckableMenuCommand
    {
        /// <summary>
        /// The static event keeps a reference to this instance, and each new instance adds its own
        /// handler.
        /// </summary>
        public MagnifyPartCommand()
        {
            MouseStateBridge.StateChanged += new EventHandler(MouseStateBridge_StateChanged);
        }

        void MouseStateBridge_StateChanged(object sender, EventArgs e)
        {
            // Writes base.IsChecked so the override setter, which changes the bridge state, is not
            // re-entered. The Owner must implement IStatusUpdate so it can redraw.
            base.IsChecked = MouseStateBridge.MouseState == MouseFunction.MagnifyPart;
            (this.Owner as IStatusUpdate).UpdateStatus();
        }

        public override void Run()
        {
            base.Run();
        }
         /// <summary>
        /// 是否被选中
        /// </summary>
        public override bool IsChecked
        {
            get
            {
                // The check state is derived from the shared bridge rather than a stored field, so
                // all mouse-mode items read the same mode.
                return MouseStateBridge.MouseState == MouseFunction.MagnifyPart;
            }
            set
            {
                // Nothing changes when the caller's grandparent is not a ViewPlayManager.
                ViewPlayManager opeartionManager = (((Owner as MenuCheckBox).Caller as Control).Parent.Parent) as ViewPlayManager;
                if (opeartionManager != null)
                {
                    if (value)
                    {
                        opeartionManager.State = MouseFunction.MagnifyPart;
                        MouseStateBridge.MouseState = MouseFunction.MagnifyPart;
                        // Removing before adding keeps exactly one subscription when the item is
                        // checked again. Delegates built from the same instance method compare
                        // equal.
                        opeartionManager.NotifySelectRECT -= new EventHandler<NotifySelectRECTArgs>(TransparentControl);
                        opeartionManager.NotifySelectRECT += new EventHandler<NotifySelectRECTArgs>(TransparentControl);
                    }
                    else
                    {
                        // Unchecking detaches the rectangle handler and returns both the manager
                        // and the bridge to Normal. The bridge raises StateChanged only if the
                        // mode actually changed.
                        opeartionManager.NotifySelectRECT -= new EventHandler<NotifySelectRECTArgs>(TransparentControl);
                        opeartionManager.State = MouseFunction.Normal;
                        MouseStateBridge.MouseState = MouseFunction.Normal;
                    }
                }
            }

        }

        /// <summary>
        /// Builds a ControlPTZ request with the camera's Port as ptzId and cmd PZIN. The selected
        /// rectangle is rescaled from the view's pixel size to a 704 by 576 frame, and the request
        /// is sent to the camera's encoder device. CameraDevice must be an EncoderChildrenDevice,
        /// or the cast throws.
        /// </summary>
        private void vp_NotifySelectRECT(object sender, NotifySelectRECTArgs e)
        {
            ViewPlay viewPlay = sender as ViewPlay;
            if (viewPlay != null)
            {
                if (viewPlay.CameraDevice != null)
                {
                    ProtocolBuilder builder = new ProtocolBuilder("ControlPTZ");
                    ProtocolNode parameters = builder.CreateNode("parameters");
                    ProtocolNode areaCode = parameters.CreateNode("ptzId");
                    areaCode.Value = ((EncoderChildrenDevice)viewPlay.CameraDevice).Port.ToString();
                    ProtocolNode Cmd = parameters.CreateNode("cmd");
                    Cmd.Value = "PZIN";
                    // Integer scaling truncates. On a 352-pixel-wide view, e.X = 100 gives 100 *
                    // 704 / 352 = 200.
                    int x = e.X * 704 / viewPlay.Width;
                    ProtocolNode Areaxnode = parameters.CreateNode("AreaX");
                    Areaxnode.Value = x.ToString();
                    LoggingService.Debug(e.X + ":" + viewPlay.Width);
                       
                   
  
                    // The vertical axis uses the same scaling. On a 288-pixel-high view, e.Y = 50
                    // gives 50 * 576 / 288 = 100.
                    int y = e.Y * 576 / viewPlay.Height;
                    ProtocolNode Areaynode = parameters.CreateNode("AreaY");
                    Areaynode.Value = y.ToString();
                    LoggingService.Debug(e.Y + ":" + viewPlay.Height);

                    int width = e.Width * 704 / viewPlay.Width;
                    ProtocolNode Areawidthnode = parameters.CreateNode("AreaWidth");
                    Areawidthnode.Value = width.ToString();
                    LoggingService.Debug(e.Width + ":" + viewPlay.Width);


                    int height = e.Height * 576 / viewPlay.Height;
                    ProtocolNode areaHeightNode = parameters.CreateNode("AreaHeight");
                    areaHeightNode.Value = height.ToString();
                    LoggingService.Debug(e.Height + ":" + viewPlay.Height);


                    // The request is sent when either scaled side exceeds 5, so a selection of at
                    // most 5 by 5 scaled units is dropped.
                    if (width > 5 || height > 5)
                    {
                        DataService.Proxy.AsyncProcess(((EncoderChildrenDevice)viewPlay.CameraDevice).EncoderDevice.ID, builder.GetXML(),
                            null, Proxy_AsyncProcessCompleted);

                    }

                   


                }

            }
        }

        /// <summary>
        /// Only logs the returned protocol text at debug level; a null protocol is ignored.
        /// </summary>
        void Proxy_AsyncProcessCompleted(object sender, AsyncProcessCompletedEventArgs e)
        {
            if (e.Protocol != null)
            {
                LoggingService.Debug("控制协议" + e.Protocol);
            }
           
        }

        /// <summary>
        /// This is the method that the IsChecked setter attaches to and detaches from
        /// NotifySelectRECT.
        /// </summary>
        private void TransparentControl(object sender, NotifySelectRECTArgs e)
        {
        }

        /// <summary>
        /// Shows the error text on failure. Otherwise it reads code from the first row of the
        /// result table: 0 means success, 46 has its own message, and any other non-zero code shows
        /// a general failure.
        /// </summary>
        private void TransparentCompleted(object sender, AsyncProcessCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                LoggingService.Error(e.Error);
                MessageService.ShowError(e.Error.Message);
            }
            else
            {
                LoggingService.Error(e.Protocol);
                if (e.DataSet != null)
                {
                    // Needs a result table with at least one row and a numeric code column;
                    // otherwise this line throws.
                    int code = Convert.ToInt32(e.DataSet.Tables["result"].Rows[0]["code"].ToString());
                    if (code != 0)
                    {
                        if (code == 46)
                        {
                            MessageService.ShowMessage("串口1已被占用，球机局部放大失败");

                        }
                        else
                        {
                            MessageService.ShowError( "球机局部放大失败");
                        }
                    }
                }

            }

        }


       


    }
}
