/*
 * Represents one split screen of a video wall as a drawable image shape. It pairs a SingleScreen
 * configuration with two players: a hidden ViewPlay control for local preview, and an ITVPlayer
 * that sends cameras to the wall decoder. Setting Screen binds the first decode channel of the
 * screen's output channel. Setting DecodeChannel moves the decode event subscriptions to that
 * channel and hands it to the player. Decode changes from the channel or player are passed on to
 * FormatText, SetPlayImageText and SetViewPlayStateByScreen. The first two rewrite the text, icon
 * and coloured status line, and the third starts or stops the preview to match. DoSiteChange adds
 * the preview to the hosting GraphControl, which must happen before the preview can appear.
 */
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using GraphLib.Shapes;
using ICSharpCode.SharpDevelop;
using System.Drawing.Drawing2D;
using System.Xml.Serialization;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Module.Collection;
using ICSharpCode.Core;
using System.Windows.Forms;
using GraphLib.UI;
using TORTAVIA.NetView.Module;
using System;
using System.Runtime;
using TORTAVIA.NetView.AddIn;
using ICSharpCode.SharpDevelop.Gui;
using TORTAVIA.NetView.UI;
using GraphicsLib.Basic;
using TORTAVIA.NetView.Utility.Base;

namespace VideoWallPlay
{
    /// <summary>
    /// 电视墙分割屏元素
    /// </summary>
    public class ScreenShape : ImageShape
    {
        #region 字段

        /// <summary>
        /// Configuration of this split screen, created in the constructor and replaced through the
        /// Screen setter.
        /// </summary>
        private SingleScreen screen;
        /// <summary>
        /// Owning wall; its Wall is cast to ScreenWall whenever a SingleScreen is built, so it must
        /// hold a ScreenWall.
        /// </summary>
        internal WallProcession wall;
        internal ScreenShape ParentShape;
        private ITVPlayer playerControl;
        
        private MultiScreen multiScreen;

        /// <summary>
        /// Camera taken from the current timing decode; SetViewPlayStateByScreen compares it with
        /// the preview's camera to decide whether to restart the preview.
        /// </summary>
        internal CameraDevice cameraDevice;

        /// <summary>
        /// Initialised here; ChildScreens still recreates the list if the field is found null.
        /// </summary>
        private List<ScreenShape> childScreens = new List<ScreenShape>();

        #endregion

        #region 构造函数

        public ScreenShape(WallProcession wall)
        {
            // Order matters: the wall must be stored before the SingleScreen is built from it, and
            // viewPlay must exist before CreateWallContentMenu attaches a menu to it.
            this.wall = wall;
            //初始化Screen对象
            this.screen = new SingleScreen((ScreenWall)wall.Wall);
            playerControl = new TVPlayer();
            playerControl.CameraPlayed += new EventHandler<IDNameEventArgs>(playerControl_CameraPlayed);
            playerControl.Stoped += new EventHandler(playerControl_Stoped);
            viewPlay = new ViewPlay();
            // The preview connects with the server address, port and user ID from the module
            // context, so the module manager must be set up before any shape is constructed.
            viewPlay.Initialize(ModuleManager.Instance.Context.IP, ModuleManager.Instance.Context.Port, 
                ModuleManager.Instance.Context.User.ID);
            // Preview starts hidden; ChangeViewPlayVisible toggles it.
            viewPlay.Visible = false;
            viewPlay.MouseDown+=new MouseEventHandler(viewPlay_MouseDown);
            viewPlay.MouseClick += new MouseEventHandler(viewPlay_MouseClick);
            viewPlay.DragDrop += new DragEventHandler(viewPlay_DragDrop);
            viewPlay.DragEnter += new DragEventHandler(viewPlay_DragEnter);
            CreateWallContentMenu();
        }

        /// <summary>
        /// Factory that applies the standard look: text anchored top-left, shadow on, blue text and
        /// a one-pixel blue border, with data stored as given.
        /// </summary>
        public static ScreenShape NewScreenShape(string text, object data, WallProcession wall)
        {
            return new ScreenShape(wall)
            {
                Text = text,
                TextFormat = { Alignment = System.Drawing.StringAlignment.Near, LineAlignment = System.Drawing.StringAlignment.Near },
                Shadow = true,
                TextColor = Color.FromArgb(0x00, 0x53, 0xAC),
                BorderPen = new System.Drawing.Pen(Color.FromArgb(0x00, 0x67, 0xAC), 1.0f)
                , Data = data
            };
        }

        #endregion

        #region 属性

        public List<ScreenShape> ChildScreens
        {
            get
            {
                if (this.childScreens == null)
                {
                    this.childScreens = new List<ScreenShape>();
                }

                return this.childScreens;
            }
        }

        public MultiScreen MultiScreen
        {
            get
            {
                if (multiScreen == null)
                {
                    // Created on first access with this shape as its argument, then reused on
                    // later calls.
                    multiScreen = new MultiScreen(this);
                }
                return multiScreen;
            }
        }

        public ITVPlayer PlayerControl
        {
            get
            {
                return playerControl;
            }
        }

        private ViewPlay viewPlay;
        public ViewPlay ViewPlay
        {
            get
            {
                return viewPlay;
            }

        }


        public StringFormat TextFormat
        {
            get
            {
                return this.mTextFormat;
            }
        }

        public SingleScreen Screen
        {
            get
            {
                if (this.screen == null)
                {
                    this.screen = new SingleScreen((ScreenWall)wall.Wall);
                }
                return this.screen;
            }
            set
            {
                // Only a different instance triggers the update; assigning the same object again
                // leaves channel, text and image as they are.
                if (this.screen != value)
                {
                    this.screen = value;
                    // Only the first decode channel is bound; when the output channel is null or
                    // has no decode channels, the previous DecodeChannel stays in place.
                    if (this.screen.OutputChannel != null 
                        && this.screen.OutputChannel.DecodeChannels.Count > 0)
                    {
                        this.DecodeChannel = this.screen.OutputChannel.DecodeChannels[0];
                    }
                    // Text is rebuilt from the output channel alone, so a camera line added by the
                    // parameterless FormatText is dropped until the next decode change.
                    this.FormatText(this.screen.OutputChannel);

                    // An AlarmRect of 1 shows the alarm bitmap; any other value clears the image.
                    if (this.screen.AlarmRect == 1)
                    {
                        this.Image = ResourceService.GetBitmap("VideoWallConfigure.Alarm");
                    }
                    else
                    {
                        this.Image = null;
                    }
                    
                }
            }
        }


        private DecodeChannel decodeChannel;
        public DecodeChannel DecodeChannel
        {
            get
            {
                return this.decodeChannel;
            }
            set
            {
                // Unsubscribes from the old channel before storing the new one, so events from a
                // replaced channel no longer reach this shape; the player receives the new channel
                // even when it is null.
                if (this.decodeChannel != value)
                {
                    if (this.decodeChannel != null)
                    {
                        this.decodeChannel.VideoDecodeChanged -= new EventHandler(decodeChannel_VideoDecodeChanged);
                        this.decodeChannel.GetDecodeStateFailed -= new EventHandler<DecodeExceptionEventArgs>(decodeChannel_GetDecodeStateFailed);
                    }
                    this.decodeChannel = value;
                    this.playerControl.DecodeChannel = this.decodeChannel;

                    if (this.decodeChannel != null)
                    {
                        this.decodeChannel.VideoDecodeChanged += new EventHandler(decodeChannel_VideoDecodeChanged);
                        this.decodeChannel.GetDecodeStateFailed += new EventHandler<DecodeExceptionEventArgs>(decodeChannel_GetDecodeStateFailed);
                    }
                }
            }
        }

        #endregion

        #region 方法

        private void CreateWallContentMenu()
        {
            // The menu is built from this add-in tree path only when that node exists; otherwise
            // the preview has no context menu, and DoMouseDown returns early.
            string wallContentMenuPath = "/Zxvnms/Workbench/VideoWallPlay/Wall";
            if (AddInTree.ExistsTreeNode(wallContentMenuPath))
            {
                this.viewPlay.ContextMenuStrip = MenuService.CreateContextMenu(this.viewPlay, wallContentMenuPath);
            }
        }

        void viewPlay_MouseClick(object sender, MouseEventArgs e)
        {
        }



        #region 热点插事件处理

        void viewPlay_DragEnter(object sender, DragEventArgs e)
        {
            DoDragEnter(e);
        }

        void viewPlay_DragDrop(object sender, DragEventArgs e)
        {
            // After the drop is handled, the preview plays cameraDevice. That is the camera from
            // the last decode change, not necessarily the camera just dropped.
            DoDragDrop(e);
            if (cameraDevice != null)
            {
                viewPlay.PlayVideo(cameraDevice);
            }
        }

        void viewPlay_MouseDown(object sender, MouseEventArgs e)
        {
            // Converts the click from preview coordinates to screen coordinates and then to
            // GraphControl coordinates, so the shape handles the press as if the graph itself had
            // been clicked; Site is cast to GraphControl, the control that DoSiteChange adds the
            // preview to.
            GraphControl graphControl = this.Site as GraphControl;
            Point mouseLocation = graphControl.PointToClient(viewPlay.PointToScreen(e.Location));
            graphControl.HitHover(mouseLocation);//当菜单弹出后，焦点可能会丢掉，故在操作前抢占焦点
            this.DoMouseDown(e.Button, e.Clicks, mouseLocation.X, mouseLocation.Y, e.Delta);
        }

        #endregion

        #region ITVPlayer事件处理
        void playerControl_Stoped(object sender, EventArgs e)
        {
            // Only a TimingVideoDecode has its state overwritten before the status and preview are
            // refreshed; with any other decode type, this handler changes nothing.
            if (this.DecodeChannel.VideoDecode != null 
                && this.DecodeChannel.VideoDecode is TimingVideoDecode)
            {
                (this.DecodeChannel.VideoDecode as TimingVideoDecode).State = (DecodeState)(-1);
                this.SetPlayImageText();
                this.SetViewPlayStateByScreen();
            }
            
        }

        void playerControl_CameraPlayed(object sender, IDNameEventArgs e)
        {
            // Marks a timing decode as Playing, so SetPlayImageText shows the play icon and
            // SetViewPlayStateByScreen can start the preview if it is visible.
            if (this.DecodeChannel.VideoDecode != null
                && this.DecodeChannel.VideoDecode is TimingVideoDecode)
            {
                (this.DecodeChannel.VideoDecode as TimingVideoDecode).State = DecodeState.Playing;
                this.SetPlayImageText();
                this.SetViewPlayStateByScreen();
            }
            
        }

        void decodeChannel_GetDecodeStateFailed(object sender, DecodeExceptionEventArgs e)
        {
            // The error message becomes the status line in red; SetColorText first clears any
            // earlier status entry.
            this.SetColorText("\r\n" + e.Exception.Message, Color.Red);
        }
        #endregion

        #region DecodeChannel事件处理
        void decodeChannel_VideoDecodeChanged(object sender, EventArgs e)
        {
            // cameraDevice is reset first, so the comparison below reduces to Camera being
            // non-null; with a null Camera, or a decode that is not a TimingVideoDecode, it stays
            // null and the preview is not re-evaluated.
            cameraDevice = null;
            if(this.decodeChannel.VideoDecode != null
                && this.decodeChannel.VideoDecode is TimingVideoDecode
                && cameraDevice != (this.decodeChannel.VideoDecode as TimingVideoDecode).Camera)
            {
                this.cameraDevice = (this.decodeChannel.VideoDecode as TimingVideoDecode).Camera;
                this.SetViewPlayStateByScreen();
            }
            // Text and status are rebuilt after cameraDevice is settled, so the camera line and
            // icon match the new decode.
            this.FormatText();
            this.SetPlayImageText();
        }
        #endregion


        protected override void DoResize(float w, float h)
        {
            base.DoResize(w, h);
            // Keeps the preview laid over the shape; Point.Ceiling rounds the float location up,
            // for example (10.2, 5.7) becomes (11, 6).
            if (viewPlay != null)
            {
                viewPlay.Location = System.Drawing.Point.Ceiling(this.Location);
                viewPlay.Size = this.Size.ToSize();
            }
        }
        #region 热点事件处理

        protected internal override void DoDragEnter(DragEventArgs drgevent)
        {
            base.DoDragEnter(drgevent);
            // Drops are accepted as a copy only when the screen has an output channel to play to;
            // otherwise the drop is refused.
            if (this.screen.OutputChannel == null)
            {
                drgevent.Effect = DragDropEffects.None;
            }
            else
            {
                drgevent.Effect = DragDropEffects.Copy;
            }

        }

        protected internal override void DoDragDrop(DragEventArgs drgevent)
        {
            base.DoDragDrop(drgevent);
            // Dragged data must be text used as a key into the camera collection; the item found
            // is sent to the wall player only if it is a CameraDevice.
            if (drgevent.Data.GetDataPresent(DataFormats.Text))
            {
                string treeNodeTagText = drgevent.Data.GetData(DataFormats.Text).ToString();

                IDNameCollection<SubItem> items = ModuleManagerHelper.GetItems(typeof(CameraDevice));
                object camera = items[treeNodeTagText];
                if (camera is CameraDevice)
                {
                    this.playerControl.PlayCamera((CameraDevice)camera);
                }
            }
        }

        protected internal override void DoMouseDown(MouseButtons button, int clicks, int x, int y, int delta)
        {
            base.DoMouseDown(button, clicks, x, y, delta);

            // Each menu item implementing IStatusUpdate refreshes its status on every press, so
            // the items reflect the screen's state at the time of the click.
            if (viewPlay.ContextMenuStrip == null)
            {
                return;
            }
            foreach (object item in viewPlay.ContextMenuStrip.Items)
            {
                if (item is IStatusUpdate)
                {
                    (item as IStatusUpdate).UpdateStatus();
                }
            }
        }

        protected override void DoSiteChange(GraphLib.Interface.IGraphSite v)
        {
            base.DoSiteChange(v);
            (v as GraphControl).Controls.Add(viewPlay);
            viewPlay.Location = System.Drawing.Point.Ceiling(this.Location);
            viewPlay.Size = this.Size.ToSize();
        }

        public override void Paint(Graphics g)
        {
            {
                // Places the first coloured text below the measured main text. If the main text
                // leaves 10 pixels of height or less, the status is dropped. Example: with height
                // 100 and text 60 high, the status fills the 40-pixel band that starts 60 below
                // the top; with text 95 high, 95 exceeds 90 and the status is cleared.
                if (g != null && this.ColorTexts.Count > 0)
                {
                    GraphicsLib.Basic.ColorText ct = this.ColorTexts[0];
                    ct.TxtFormat.Alignment = System.Drawing.StringAlignment.Near;

                    SizeF sizeText = g.MeasureString(this.Text, Font, this.Size, TextFormat);

                    if (sizeText.Height > (this.Size.Height - 10))
                    {
                        this.ColorTexts.Clear();
                    }
                    else
                    {
                        ct.Rectangle = new RectangleF(this.Location.X,
                            this.Location.Y + sizeText.Height,
                            this.Size.Width,
                            this.Size.Height - sizeText.Height);
                    }
                }
                base.Paint(g);
            }
        }

        #endregion

        public override void Delete()
        {
            // Deleting the shape also releases the preview and the event subscriptions through
            // Dispose.
            base.Delete();
            this.Dispose();
        }

        public override void Dispose()
        {
            // Tear-down order: close the preview connection, unhook channel and player events so
            // no handler runs on a disposed shape, detach the preview from its parent, then
            // dispose it and the base shape.
            if (viewPlay.Initialized)
            {
                viewPlay.UnInitialize();
            }
            if (this.DecodeChannel != null)
            {
                this.decodeChannel.VideoDecodeChanged -= new EventHandler(decodeChannel_VideoDecodeChanged);
                this.decodeChannel.GetDecodeStateFailed -= new EventHandler<DecodeExceptionEventArgs>(decodeChannel_GetDecodeStateFailed);
            }
            playerControl.CameraPlayed -= new EventHandler<IDNameEventArgs>(playerControl_CameraPlayed);
            playerControl.Stoped -= new EventHandler(playerControl_Stoped);
            if (viewPlay.Parent != null)
            {
                viewPlay.Parent.Controls.Remove(viewPlay);
            }
            viewPlay.Dispose();
            
            base.Dispose();

        }

        public void ChangeViewPlayVisible()
        {
            if (this.viewPlay != null)
            {
                // Visibility is toggled before SetViewPlayStateByScreen, which starts playback
                // only for a visible preview; hiding the preview also stops any playback still
                // running.
                viewPlay.Visible = !viewPlay.Visible;
                this.SetViewPlayStateByScreen();
                if (this.viewPlay.PlatState != PlayState.Stop && !viewPlay.Visible)
                {
                    this.viewPlay.Stop();
                }
            }
        }

        public void StopViewPlay()
        {
            if (this.viewPlay != null)
            {
                this.viewPlay.StopVideo();
            }
        }

        public void SetViewPlayStateByScreen()
        {
            // Acts only when the preview's camera differs from cameraDevice. It stops the preview,
            // then restarts it with cameraDevice only when a timing decode is Playing, the preview
            // is visible and a camera is known.
            if (this.viewPlay.CameraDevice != this.cameraDevice)
            {
                this.viewPlay.StopVideo();
                if (this.decodeChannel != null
                    && this.decodeChannel.VideoDecode is TimingVideoDecode
                    && this.decodeChannel.VideoDecode.State == DecodeState.Playing
                    && this.viewPlay.Visible
                    && this.cameraDevice != null)
                {
                    // Pumps pending window messages before the new video is started.
                    Application.DoEvents();
                    this.viewPlay.PlayVideo(this.cameraDevice);
                }
            }
        }

        /// <summary>
        /// 对显示文本进行格式化
        /// </summary>
        public void FormatText(OutputChannel oc)
        {
            // Replaces the text entirely; with a null channel the shape shows no text. Otherwise
            // it shows the decoder label and name, a blank line, then the output channel label and
            // ID.
            this.Text = "";
            if (oc != null)
            {
                this.Text += ResourceService.GetString("VideoWallPlay.Decoder") + ": " + oc.DecoderDevice.Name;
                this.Text += "\r\n\r\n" + ResourceService.GetString("VideoWallPlay.OutputChannel") + ": " + oc.ID;
            }
        }

        public void FormatText()
        {
            // With no output channel, the existing text is kept and the camera line is appended to
            // it.
            if (this.screen.OutputChannel != null)
            {
                this.FormatText(this.screen.OutputChannel);
            }

            if (this.cameraDevice != null)
            {
                this.Text += "\r\n\r\n" + ResourceService.GetString("VideoWallPlay.PlayVideo") + ": "
                    + this.cameraDevice.Name;
            }
        }

        private void SetPlayImageText()
        {
            // Maps the decode state to a status string and icon: Playing and Started show the play
            // icon, Intermit shows the pause icon, and Failed and any other state show no icon.
            if(this.decodeChannel != null
                && this.decodeChannel.VideoDecode != null)
            {
                string text = "";
                switch(this.decodeChannel.VideoDecode.State)
                {
                    case DecodeState.Playing:
                        text = ResourceService.GetString("VideoWallPlay.PlayingState");
                        this.Image = ResourceService.GetBitmap("VideoWallPlay.CameraPlay");
                        break;
                    case DecodeState.Failed:
                        text = ResourceService.GetString("VideoWallPlay.ConnectServerFailed");
                        this.Image = null;
                        break;
                    case DecodeState.Intermit:
                        text = ResourceService.GetString("VideoWallPlay.MediaIntermitted");
                        this.Image = ResourceService.GetBitmap("VideoWallPlay.CameraPause");
                        break;
                    case DecodeState.Started:
                        text = ResourceService.GetString("VideoWallPlay.ApplyingVideo");
                        this.Image = ResourceService.GetBitmap("VideoWallPlay.CameraPlay");
                        break;
                    default:
                        text = ResourceService.GetString("VideoWallPlay.Stop");
                        this.Image = null;
                        break;
                }
                
                if (!string.IsNullOrEmpty(text))
                {
                    SetColorText("\r\n" + text, Color.FromArgb(0x00, 0x67, 0xAC));
                }

                // Pumps window messages so the new icon and status can be drawn right away.
                Application.DoEvents();

            }

        }

        #endregion

        private void SetColorText(string str, Color color)
        {
            // Only one status entry is kept: the list is cleared, and a centred entry covering the
            // whole shape is added, which Paint later moves below the main text.
            this.ColorTexts.Clear();
            ColorText ct = new ColorText();
            ct.Brush = new SolidBrush(color);
            ct.Font = this.Font;
            ct.Text = str;
            ct.TxtFormat = new System.Drawing.StringFormat();
            ct.TxtFormat.Alignment = System.Drawing.StringAlignment.Center;
            ct.TxtFormat.LineAlignment = System.Drawing.StringAlignment.Near;

            ct.Rectangle = this.Rectangle;
            this.ColorTexts.Add(ct);
            // Requests a repaint so the new status appears.
            this.Invalidate();
        }
    }

}
