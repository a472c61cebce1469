/*
 * Shows a floor-plan image in a PictureBox with zooming, panning and movable layer markers placed
 * on top of it. The full image is kept as currBitmap. The toolbar's zoom and horizontal/vertical
 * scroll values pick a visible rectangle (imageLocation, imageSize) that is cropped and stretched
 * over the control. Each layer control is re-placed from its image coordinates through
 * PointToControlLocation whenever that rectangle or the control size changes. InitMap resets the
 * container, loads the image and layers, and snapshots the layer list so RefreshMap can restore it
 * later; layer events are hooked in LoadDeviceItems, unhooked in PrepairContainer and relayed to
 * the host through the interface events.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using System;
using System.ComponentModel;

namespace ImageMapControl
{
    ///<summary>
    ///平面图加载控件类  
    ///</summary>
    public class ImageMapControl : System.Windows.Forms.PictureBox, IImageMapControl
    {
        private Image map;//平面图对象

        /// <summary>
        /// The list object is supplied by InitMap(map, layers) or by the Layers setter and is used
        /// directly, not copied. It stays null until one of them runs, and AddLayer, RemoveLayer
        /// and RefreshMap all assume it is set.
        /// </summary>
        private List<IMapLayer> layers; //加载的所有图层 (IMaplayer)

        /// <summary>
        /// Snapshot of the layer list taken by InitMap and by setting IsEdited to false. RefreshMap
        /// copies it back into layers to drop additions and removals made since then.
        /// </summary>
        private List<IMapLayer> layersOld = new List<IMapLayer>(); //加载的所有图层副本 (IMaplayer)

        private bool isEdited;  //是否编辑过并没有保存的标识  true=未保存   false=已保存

        private bool isEditAble;//图标是否可编辑保存标识  true=可编辑   false=不可编辑

        /// <summary>
        /// Full-resolution copy of the map made in InitImage. Every visible view is cropped from
        /// it, so it stays null when no map is loaded, and the zoom and scroll handlers check for
        /// that.
        /// </summary>
        private Bitmap currBitmap;//原始地图位图

        /// <summary>
        /// Width and height, in bitmap pixels, of the part of the map currently shown. It equals
        /// the bitmap size at zoom 1 and is bitmap size divided by the zoom otherwise. Its ratio to
        /// the control size is the scale used by both coordinate conversions.
        /// </summary>
        private Size imageSize = Size.Empty;//加载的图片大小;

        /// <summary>
        /// 50 on the 0–100 scroll range, so after a reset the view starts centred once the user
        /// zooms in.
        /// </summary>
        private readonly int defalutScrollValue = 50;//滚动条缺省值默认为50;

        /// <summary>
        /// Top-left corner of the visible region inside currBitmap. SetImage keeps it between 0 and
        /// bitmap size minus imageSize on each axis.
        /// </summary>
        private Point imageLocation = Point.Empty;//图片显示区域的左上角的坐标    (图形显示区域相对图形左上角的偏移量);

        private UCMapToolControl ucToolControl = new UCMapToolControl();//工具栏控件

        private event System.EventHandler LayersSelectedChanged;//图标被选中事件

        private event System.EventHandler LayersMouseHover;//图标鼠标停留事件

        private event System.Windows.Forms.MouseEventHandler LayersMouseDown;//图标鼠标按下事件//使用这个事件显示图标的数据。

        private event System.Windows.Forms.MouseEventHandler LayersMouseMove;//图标鼠标移动事件

        private event System.Windows.Forms.MouseEventHandler LayersMouseUp;//当鼠标松开时触发事件

        private event System.EventHandler LayersDoubleClick;//图标双击事件

        private event System.EventHandler LayersClick;//图标单击事件

        /// <summary>
        /// 导出日志事件
        /// </summary>
        private event ExportLogEventHandler ExportLog;

        /// <summary>
        /// 预览按键事件
        /// </summary>
        private event System.Windows.Forms.PreviewKeyDownEventHandler LayersPreviewKeyDown;

        /// <summary>
        /// Kept in screen coordinates, as produced by RectangleToScreen in the mouse-up handler.
        /// </summary>
        Rectangle selectRectangel = Rectangle.Empty; //选择图标的区域
        /// <summary>
        /// 获取鼠标选择地图的矩形区域   注意：一旦鼠标选择了地图的矩形区域 此属性就不在是最新的矩形区域（不是实时更新）
        /// </summary>
        public Rectangle SelectRectangle
        {
            get
            {
                return selectRectangel;
            }
        }


        private bool isRectangelSelected = false;//是否已经选择矩形区域
        /// <summary>
        /// 获取一个值该值指示 鼠标是否已经选择了地图的矩形区域
        /// </summary>
        public bool IsRectangleSelected
        {
            get
            {
                return isRectangelSelected;
            }           
        }

        /// <summary>
        /// Client coordinates where the last mouse press on the map began. It is the anchor for
        /// both panning and rectangle selection.
        /// </summary>
        private Point m_StartPosition = Point.Empty; //拖动图片的时候,记录鼠标位置

        /// <summary>
        /// Set on a single-click press and cleared on every mouse up. MouseMove and MouseUp ignore
        /// drags that did not start with this flag set.
        /// </summary>
        bool m_MouseDown = false;

        private bool isUseRectangleSelect = false; //是否使用鼠标的区域选择图标

        /// <summary>
        /// 是否使用鼠标的区域选择图标
        /// </summary>
        public bool IsUseRectangleSelect
        {
            get { return isUseRectangleSelect; }
            // Changing the mode also swaps the cursor straight away. Both cursors are loaded from
            // resources embedded in this assembly, which is skipped in design mode.
            set {
                isUseRectangleSelect = value;
                if (!this.DesignMode)
                {
                    if (value)
                    {
                        this.Cursor = new Cursor(this.GetType().Assembly.GetManifestResourceStream("ImageMapControl.res.SelectFeatures.cur"));
                    }
                    else
                    {
                        this.Cursor = new Cursor(this.GetType().Assembly.GetManifestResourceStream("ImageMapControl.res.Hand.cur"));
                    }
                }
            }
        }

        /// <summary>
        /// Kept in step by layer_IsSelectedChanged: a layer is added when it reports selected and
        /// removed when it reports unselected.
        /// </summary>
        private List<IMapLayer> selectControl = new List<IMapLayer>(); //选择的图标

        /// <summary>
        /// 获取被选择图标的集合
        /// </summary>
        public List<IMapLayer> SelectedControls
        {
            get { return selectControl; }
        }

        /// <summary>
        /// 图片的显示方式（固定为拉伸，外部不可设置）
        /// </summary>
        [Browsable(false)]
        public new PictureBoxSizeMode SizeMode
        {
            get { return base.SizeMode; }
            // The private setter pins the mode to StretchImage, set in the constructor. The
            // coordinate conversions assume the cropped view fills the whole control.
            private set { base.SizeMode = value; }
        }

        private FrmSelectPanel frmSelectPanel = new FrmSelectPanel();//选择图标时的区域显示

        System.Windows.Forms.ToolTip tpMessage; //鼠标停留时的弹出及显示信息的


        /// <summary>
        /// 地图控件的构造函数
        /// </summary>
        public ImageMapControl()
        {
            //工具栏初始化
            ucToolControl.Location = new Point(20, 20);
            // The toolbar is a child control, so it is removed by Controls.Clear in
            // PrepairContainer, and that method adds it back.
            ucToolControl.Size = new Size(57, 254);
            ucToolControl.BackColor = Color.Transparent;
            // Both scroll bars share one handler because it recomputes the whole imageLocation
            // from both values.
            ucToolControl.VValueChanged += new EventHandler(ucToolControl_HVValueChanged);
            ucToolControl.HValueChanged += new EventHandler(ucToolControl_HVValueChanged);
            ucToolControl.ZoonChanged += new EventHandler(ucToolControl_ZoonChanged);
            ucToolControl.RefreshCmd += new EventHandler(ucToolControl_RefreshCmd);
            this.Controls.Add(ucToolControl);


            tpMessage = new System.Windows.Forms.ToolTip();

            // Stretching makes the cropped region fill the control. This is what gives a zoom
            // effect: a smaller imageSize is drawn at the same control size.
            this.SizeMode = PictureBoxSizeMode.StretchImage; // 缩放图片

            //注册鼠标事件
            this.MouseWheel += new System.Windows.Forms.MouseEventHandler(this.ImageMapControl_MouseWheel);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ImageMapControl_MouseDown);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ImageMapControl_MouseUp);
            this.MouseEnter += new System.EventHandler(this.ImageMapControl_MouseEnter);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.ImageMapControl_MouseMove);
            this.Resize += new System.EventHandler(this.ImageMapControl_Resize);
            if (!this.DesignMode)
            {
                this.Cursor = new Cursor(this.GetType().Assembly.GetManifestResourceStream("ImageMapControl.res.Hand.cur"));
            }

        }

        /// <summary>
        /// 增加图层
        /// </summary>
        /// <param name="layer"></param>
        public void AddLayer(IMapLayer layer)
        {
            if (layer != null)
            {
                // A layer already in the list is ignored, so adding it twice neither loads it
                // twice nor marks the map edited.
                if (!layers.Contains(layer))
                {
                    layers.Add(layer);
                    LoadDeviceItems(layer);
                    this.isEdited = true;
                }
            }
        }
        /// <summary>
        /// 移除图层
        /// </summary>
        /// <param name="layer"></param>
        public void RemoveLayer(IMapLayer layer)
        {
            if (layers.Contains(layer))
            {
                // Deselecting before removal raises IsSelectedChanged while the handler is still
                // attached, so the layer leaves selectControl and the host sees the change. Its
                // event handlers are not detached here.
                layer.IsSelected = false;
                Control lctr = layer as Control;
                this.Controls.Remove(lctr);
                layers.Remove(layer);
                this.isEdited = true;
            }
        }
        /// <summary>
        /// 刷新图层
        /// </summary>
        /// <param name="layer"></param>
        public void RefreshLayer(IMapLayer layer)
        {
            Control ctr = layer as Control;
            if (this.Controls.Contains(ctr))
            {
                // Converts the layer's stored image position to control pixels and centres the
                // control on it. This is the same placement as ResetControl and LoadDeviceItems.
                Point location = this.PointToControlLocation(layer.LayerLocation);               
                ctr.Location = new Point(location.X - ctr.Width / 2, location.Y - ctr.Height / 2);

            }
            else
            {
               
                // A layer not yet among the child controls is added and hooked up, not just moved.
                LoadDeviceItems(layer);
            }
        }
        /// <summary>
        /// 刷新地图并清除已经添加的图层
        /// </summary>
        public void RefreshMap()
        {
            // Rebuilds the list in place from the snapshot, so a caller holding the same list
            // object sees the restored contents.
            layers.Clear();
            layers.AddRange(layersOld);
            foreach (IMapLayer layer in layers)
            {
                // The cast means every layer must be a UCLayer. layerLocationOld is the position
                // stored when the layer was loaded or when edits were last accepted.
                layer.LayerLocation = ((UCLayer)layer).layerLocationOld;                
            }
            // PrepairContainer detaches all layer controls and resets zoom and scroll. LoadMap
            // then reattaches the restored layers at their restored positions.
            PrepairContainer();
            LoadMap();
            if (RefleshMaped != null)
            {
                RefleshMaped(this, new System.EventArgs());
            }
        }

        /// <summary>
        /// 使用指定的平面图和图层初始化地图控件
        /// </summary>
        /// <param name="map">平面图对象</param>
        /// <param name="layers">图层集合</param>
        public void InitMap(Image map, List<IMapLayer> layers)
        {
            this.map = map;
            // The caller's list is kept by reference, so later AddLayer, RemoveLayer and drag-drop
            // calls change that same list.
            this.layers = layers;
            InitMap();
        }

        /// <summary>
        /// 控件大小改变是重定位图层
        /// </summary>
        private void ImageMapControl_Resize(object sender, EventArgs e)
        {
            if (layers != null)
            {
                foreach (IMapLayer layer in layers)
                {
                    this.RefreshLayer(layer);
                }
            }
        }

        /// <summary>
        /// 鼠标拖放(进入)
        /// </summary>
        protected override void OnDragEnter(DragEventArgs drgevent)
        {
            // Only an editable map accepts drops; otherwise the effect stays at its default and
            // the drop is refused.
            if (isEditAble)
            {
                drgevent.Effect = DragDropEffects.Copy;
            }
            base.OnDragEnter(drgevent);
        }

        /// <summary>
        /// 鼠标拖放(放下)
        /// </summary>
        protected override void OnDragDrop(DragEventArgs drgevent)
        {
            if (isEditAble)
            {
                // Only data stored under the UCLayer type is taken. A layer already on the map is
                // ignored.
                IMapLayer layer = drgevent.Data.GetData(typeof(UCLayer)) as IMapLayer;
                if (layer != null && !layers.Contains(layer))
                {
                    Point p = new Point(drgevent.X, drgevent.Y);
                    // Drag event coordinates are screen coordinates. They are converted to client
                    // pixels and then to image coordinates, so the layer keeps its place on the
                    // map through later zoom or pan.
                    Point pmouse = this.PointToClient(p);
                    layer.LayerLocation = this.PointToImageLocation(pmouse);
                    layers.Add(layer);
                    LoadDeviceItems(layer);
                    this.isEdited = true;
                }
            }
            base.OnDragDrop(drgevent);
        }

        /// <summary>
        /// 鼠标移动事件  注意：鼠标按下并拖动时响应
        /// </summary>
        private void ImageMapControl_MouseMove(object sender, MouseEventArgs e)
        {
            // Runs only during a left-button drag in rectangle-select mode. Panning is applied
            // once, on mouse up, not while moving.
            if (m_MouseDown && e.Button == MouseButtons.Left && isUseRectangleSelect == true)
            {
                // The pointer is clamped to the control's bounds so the selection box cannot
                // extend past the map.
                int lastPointX = e.X;
                if (lastPointX > this.Width)
                {
                    lastPointX = this.Width;
                }
                else if (lastPointX < 0)
                {
                    lastPointX = 0;
                }
                int lastPointY = e.Y;
                if (lastPointY > this.Height)
                {
                    lastPointY = this.Height;
                }
                else if (lastPointY < 0)
                {
                    lastPointY = 0;
                }

                // The top-left corner is the smaller of the start and current coordinates, and the
                // width and height are absolute differences. This keeps the rectangle valid
                // whichever way the mouse is dragged.
                int locationpX = m_StartPosition.X;
                int locationPY = m_StartPosition.Y;
                if (locationpX > lastPointX)
                {
                    locationpX = lastPointX;
                }
                if (locationPY > lastPointY)
                {
                    locationPY = lastPointY;
                }

                Rectangle rangle = new Rectangle(locationpX, locationPY, Math.Abs(lastPointX - m_StartPosition.X), Math.Abs(lastPointY - m_StartPosition.Y));
                foreach (Control ctr in this.Controls)
                {
                    IMapLayer layer = ctr as IMapLayer;
                    if (layer != null)
                    {
                        // A layer counts as inside when its control's top-left corner is inside
                        // the box, not its centre or its whole area. Layers outside are deselected
                        // on every move.
                        layer.IsSelected = rangle.Contains(ctr.Location);
                    }
                }


                // The feedback panel is a separate form, so the box is converted to screen
                // coordinates before it is positioned.
                frmSelectPanel.Bounds = this.RectangleToScreen(rangle);
                if (!frmSelectPanel.Visible)
                {
                    frmSelectPanel.Visible = true;
                }

            }


        }
        /// <summary>
        /// 鼠标进入时请求焦点        
        /// </summary>
        private void ImageMapControl_MouseEnter(object sender, EventArgs e)
        {
            this.Focus();
        }

        /// <summary>
        /// 控件的滚轮触发事件     
        /// </summary>
        private void ImageMapControl_MouseWheel(object sender, MouseEventArgs e)
        {
            int delta = e.Delta;
            if (delta > 0)
            {
                // Each wheel notch is 120 units, and the loop steps by 3 notches. A delta of 120
                // or 360 zooms in once, and 480 zooms in twice.
                for (int i = 0; i < delta / 120; i += 3)
                {
                    ucToolControl.ZoonIn();
                }
            }
            if (delta < 0)
            {
                for (int i = 0; i < Math.Abs(delta) / 120; i += 3)
                {
                    ucToolControl.ZoonOut();
                }
            }

        }

        /// <summary>
        /// 当鼠标弹起时    
        /// </summary>
        private void ImageMapControl_MouseUp(object sender, MouseEventArgs e)
        {
            if (m_MouseDown)
            {
                // Panning applies when the middle button was used, or when rectangle selection is
                // off, and only while zoomed in. At zoom 1 there is nothing to scroll, and the
                // divisor below would be zero.
                if ((e.Button == MouseButtons.Middle || isUseRectangleSelect == false) && this.ucToolControl.CurrZoon > 1)
                {
                    int dvalueX = e.X - m_StartPosition.X; //水平方向移动的距离
                    int dvalueY = e.Y - m_StartPosition.Y;//垂直方向移动的距离

                    // The drag distance in control pixels is scaled to bitmap pixels (times
                    // imageSize.Width / Width). It is then turned into a percentage of the
                    // scrollable range (currBitmap.Width minus imageSize.Width). Example: bitmap
                    // 2000 wide at zoom 2 (view 1000), control 500 wide, dragging 100 pixels right
                    // gives 100·100·1000 / (500·1000) = 20, so HValue drops by 20 and the map
                    // follows the mouse.
                    int newHValue = ucToolControl.HValue - (int)((100d * dvalueX * imageSize.Width) / ((double)this.Width * (currBitmap.Width - imageSize.Width)));
                    int newVValue = ucToolControl.VValue - (int)((100d * dvalueY * imageSize.Height) / ((double)this.Height * (currBitmap.Height - imageSize.Height)));
                    // The new values are clamped to the scroll bars' 0–100 range before being
                    // assigned.
                    if (newHValue < 0)
                    {
                        newHValue = 0;
                    }
                    if (newHValue > 100)
                    {
                        newHValue = 100;
                    }
                    if (newVValue < 0)
                    {
                        newVValue = 0;
                    }
                    if (newVValue > 100)
                    {
                        newVValue = 100;
                    }
                    // Assigning the scroll values is expected to raise the toolbar's value-changed
                    // events, which redraw the view through ucToolControl_HVValueChanged.
                    ucToolControl.HValue = newHValue;
                    ucToolControl.VValue = newVValue;
                }
                else if (e.Button == MouseButtons.Left)
                {
                    int lastPointX = e.X;
                    if (lastPointX > this.Width)
                    {
                        lastPointX = this.Width;
                    }
                    else if (lastPointX < 0)
                    {
                        lastPointX = 0;
                    }
                    int lastPointY = e.Y;
                    if (lastPointY > this.Height)
                    {
                        lastPointY = this.Height;
                    }
                    else if (lastPointY < 0)
                    {
                        lastPointY = 0;
                    }
                    // The size is not normalised here, unlike in MouseMove. Only a drag down and
                    // to the right gives a positive width and height, so only then is
                    // IsRectangleSelected set.
                    Rectangle rangle = new Rectangle(m_StartPosition, new Size(lastPointX - m_StartPosition.X, lastPointY - m_StartPosition.Y));

                    this.selectRectangel = this.RectangleToScreen(rangle);
                    if (this.selectRectangel.Width > 0 && this.selectRectangel.Height > 0)
                    {
                        this.isRectangelSelected = true;
                    }
                    else
                    {
                        this.isRectangelSelected = false;
                    }
                }
            }

            if (!this.DesignMode)
            {
                if (isUseRectangleSelect)
                {
                    this.Cursor = new Cursor(this.GetType().Assembly.GetManifestResourceStream("ImageMapControl.res.SelectFeatures.cur"));
                }
                else
                {
                    this.Cursor = new Cursor(this.GetType().Assembly.GetManifestResourceStream("ImageMapControl.res.Hand.cur"));
                }
            }
            // Cleared on every mouse up, so a later move without a new press does not continue the
            // drag or selection.
            this.m_MouseDown = false;
            if (frmSelectPanel.Visible)
            {
                frmSelectPanel.Visible = false;
            }
        }

        /// <summary>
        /// 当鼠标按下时
        /// </summary>
        private void ImageMapControl_MouseDown(object sender, MouseEventArgs e)
        {
            // A double-click zooms in on the clicked point instead of starting a drag, and
            // m_MouseDown stays false.
            if (e.Clicks == 2)
            {
                // Scale from bitmap pixels to control pixels on each axis. For example, a
                // 500-pixel control showing a 1000-pixel view gives 0.5.
                double x = (double)this.Width / ((double)imageSize.Width * 1d);
                double y = (double)this.Height / ((double)imageSize.Height * 1d);
                //双击放大
                int ex = imageLocation.X - (int)((this.Width / 2 - e.X) / x) + imageSize.Width / 2;
                int ey = imageLocation.Y - (int)((this.Height / 2 - e.Y) / y) + imageSize.Height / 2;

                // Zooms in five steps. Before each step the view is recentred on the clicked point
                // using the current, shrinking imageSize. DoEvents and the 100 ms pause let
                // pending messages, including repaints, be handled so each step is seen.
                for (int i = 0; i < 5; i++)
                {
                    imageLocation.X = ex - imageSize.Width / 2;
                    imageLocation.Y = ey - imageSize.Height / 2;
                    ucToolControl.ZoonIn();
                    Application.DoEvents();
                    Thread.Sleep(100);
                }
            }
            else
            {
                // The middle button always pans. The left button pans when rectangle selection is
                // off, and only the cursor differs between the two modes.
                if (e.Button == MouseButtons.Middle || isUseRectangleSelect == false)
                {//中间键按下拖动
                    if (!this.DesignMode)
                    {
                        this.Cursor = new Cursor(this.GetType().Assembly.GetManifestResourceStream("ImageMapControl.res.movehand.cur"));
                    }
                }
                else if (e.Button == MouseButtons.Left)
                {//鼠标左键拖动选择图标
                    this.Cursor = Cursors.Cross;
                    // A new left-button press clears the previous rectangle result until the
                    // matching mouse up sets it again.
                    this.isRectangelSelected = false;
                }
                this.m_MouseDown = true;
                m_StartPosition = e.Location;
            }
            // Every press on the map background clears the current layer selection.
            this.RemoveSelectLayer();

        }


        /// <summary>
        /// 工具栏切换缩放比例时重新设置容器的大小
        /// </summary>
        private void ucToolControl_ZoonChanged(object sender, EventArgs e)
        {
            // The view size before zooming is kept so SetImage can keep the same bitmap point at
            // the centre of the new view.
            Size oldsize = new Size(imageSize.Width, imageSize.Height);
            zoomImage(ucToolControl.CurrZoon); //重新设置容器的大小
            SetImage(oldsize);
            if (ucToolControl.CurrZoon != 1d && currBitmap != null)
            {
                // Turns the recentred imageLocation back into 0–100 scroll values so the toolbar
                // bars match the view. It is skipped at zoom 1, where the scrollable range is
                // zero.
                int corHvalue = imageLocation.X * 100 / (currBitmap.Width - imageSize.Width);
                int corVvalue = imageLocation.Y * 100 / (currBitmap.Height - imageSize.Height);
                ucToolControl.CorrectVvalueHvalue(corHvalue, corVvalue);
            }
        }

        /// <summary>
        /// 刷新图片工具刷新按钮
        /// </summary>
        private void ucToolControl_RefreshCmd(object sender, EventArgs e)
        {
            this.RefreshMap();
        }

        /// <summary>
        /// 工具栏的滚动条值变化时文档变化
        /// </summary>
        private void ucToolControl_HVValueChanged(object sender, EventArgs e)
        {
            if (currBitmap != null)
            {
                // Inverse of the pan calculation: the scroll percentage times the scrollable
                // range. Example: bitmap 2000 wide, view 1000, HValue 50 gives X = 500.
                imageLocation = new Point((currBitmap.Width - imageSize.Width) * ucToolControl.HValue / 100, (currBitmap.Height - imageSize.Height) * ucToolControl.VValue / 100);
                this.SetImage(imageSize);
            }
        }

        //图层图片被选中状态发生改变
        private void layer_IsSelectedChanged(object sender, EventArgs e)
        {
            IMapLayer layer = sender as IMapLayer;
            if (layer != null)
            {
                // Checking membership before adding or removing keeps each layer in the list at
                // most once, even when the selection event fires again without a change.
                if (layer.IsSelected && !selectControl.Contains(layer))
                {
                    selectControl.Add(layer);
                }
                else if (!layer.IsSelected && selectControl.Contains(layer))
                {
                    selectControl.Remove(layer);
                }
            }
            // The host is notified after selectControl is updated, so SelectedControls already
            // reflects the change in its handler.
            if (LayersSelectedChanged != null)
            {
                this.LayersSelectedChanged(sender, e);
            }
        }

        /// <summary>
        /// 图层的双击触发时间
        /// </summary>
        private void layer_LayerDoubleClick(object sender, EventArgs e)
        {
            if (this.LayersDoubleClick != null)
            {
                this.LayersDoubleClick(sender, e);
            }
        }

        /// <summary>
        /// 图层的单击触发时间
        /// </summary>
        private void layer_LayerClick(object sender, EventArgs e)
        {
            if (this.LayersClick != null)
            {
                this.LayersClick(sender, e);
            }
        }

        /// <summary>
        /// 图层的鼠标松开触发事件
        /// </summary>
        private void layer_LayerMouseUp(object sender, MouseEventArgs e)
        {
            if (this.LayersMouseUp != null)
            {
                this.LayersMouseUp(sender, e);
            }
        }

        //图层的鼠标移动事件  不等于判断地图的移动
        private void layer_LayerMouseMove(object sender, MouseEventArgs e)
        {
            // Only editable maps allow dragging a layer, and only with the left button. Other
            // moves are just forwarded to the host.
            if (e.Button == MouseButtons.Left && isEditAble)
            {
                Control pic = sender as Control;
                if (pic != null)
                {
                    // Releasing capture and sending a non-client left-button-down with the caption
                    // hit-test value makes Windows move the layer control with the mouse, the
                    // usual way to drag a window by its title bar. The follow-up button-up ends
                    // that button state once the move is over.
                    WinApi.ReleaseCapture();
                    WinApi.SendMessage(pic.Handle, WinApi.WM_NCLBUTTONDOWN, WinApi.HT_CAPTION, 0);
                    WinApi.SendMessage(pic.Handle, WinApi.WM_LBUTTONUP, 0, 0);
                    // After the move the control is clamped inside the map. Its centre is then
                    // converted back to image coordinates, so the new position survives later
                    // zoom, pan and resize.
                    AdujustPostion(pic);
                    ((IMapLayer)pic).LayerLocation = PointToImageLocation(new Point(pic.Location.X + pic.Width / 2, pic.Location.Y + pic.Height / 2));
                }
                isEdited = true;
            }
            if (this.LayersMouseMove != null)
            {
                this.LayersMouseMove(sender, e);
            }
        }

        /// <summary>
        /// 图层的鼠标悬浮触发事件
        /// </summary>
        private void layer_LayerMouseHover(object sender, EventArgs e)
        {
            Control cctrl = sender as Control;
            // The tooltip appears 5 pixels right of and 20 pixels below the pointer, relative to
            // the layer control, and hides after 2000 ms.
            Point pmouse = cctrl.PointToClient(Control.MousePosition);
            tpMessage.Show(((IMapLayer)sender).ToolTipText, cctrl, pmouse.X + 5, pmouse.Y + 20, 2000);
            if (this.LayersMouseHover != null)
            {
                this.LayersMouseHover(sender, e);
            }
        }
        //图层的鼠标按下触发事件
        private void layer_LayerMouseDown(object sender, MouseEventArgs e)
        {
            IMapLayer layer = sender as IMapLayer;
            // A plain click on an unselected layer replaces the selection. Ctrl+click adds the
            // layer, and Ctrl+click on a selected layer removes it. The check compares the
            // modifiers for equality, so Ctrl combined with Shift or Alt counts as a plain click.
            if (!layer.IsSelected)
            {
                if (Control.ModifierKeys != Keys.Control)
                {
                    this.RemoveSelectLayer();
                }
                layer.IsSelected = true;
            }
            else
            {
                if (Control.ModifierKeys == Keys.Control)
                {
                    layer.IsSelected = false;
                }
            }
            if (this.LayersMouseDown != null)
            {
                this.LayersMouseDown(sender, e);
            }
        }

        /// <summary>
        /// 图层的按键事件
        /// </summary>
        private void layer_LayerPreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            if (this.LayersPreviewKeyDown != null)
            {
                this.LayersPreviewKeyDown(sender, e);
            }
        }

        /// <summary>
        /// 调整图层控件的位置不让它能拖出图片的边界。
        /// </summary>
        /// <param name="control"></param>
        private void AdujustPostion(Control control)
        {
            // Clamps against the parent's size. If the control is wider than its parent, the
            // right-edge check runs last and wins, which can leave Left negative.
            if (control.Parent != null)
            {
                if (control.Left < 0)
                {
                    control.Left = 0;
                }
                if (control.Right > control.Parent.Width)
                {
                    control.Left = control.Parent.Width - control.Width;
                }
                if (control.Top < 0)
                {
                    control.Top = 0;
                }
                if (control.Bottom > control.Parent.Height)
                {
                    control.Top = control.Parent.Height - control.Height;
                }
            }
        }

        /// <summary>
        /// 加载图层
        /// </summary>
        private void LoadDeviceItems(IMapLayer layer)
        {
            Control pic = layer as Control;
            // Controls already on the map are skipped. This keeps the handlers below from being
            // attached twice when LoadDeviceItems runs again for the same layer.
            if (!this.Controls.Contains(pic))
            {
                ((UCLayer)layer).layerLocationOld = layer.LayerLocation;
                // The control is added before it is positioned, and its centre, not its corner, is
                // placed on the converted image point.
                this.Controls.Add(pic);
                Point location = this.PointToControlLocation(layer.LayerLocation);
                pic.Location = new Point(location.X - pic.Width / 2, location.Y - pic.Height / 2);
                layer.LayerMouseDown += new MouseEventHandler(layer_LayerMouseDown);
                layer.LayerMouseHover += new EventHandler(layer_LayerMouseHover);
                layer.LayerMouseMove += new MouseEventHandler(layer_LayerMouseMove);
                layer.LayerMouseUp += new MouseEventHandler(layer_LayerMouseUp);
                layer.LayerClick += new EventHandler(layer_LayerClick);
                layer.LayerDoubleClick += new EventHandler(layer_LayerDoubleClick);
                layer.IsSelectedChanged += new EventHandler(layer_IsSelectedChanged);
                layer.LayerPreviewKeyDown += new PreviewKeyDownEventHandler(layer_LayerPreviewKeyDown);
            }
        }

        /// <summary>
        /// 地图容器初始化
        /// </summary>
        private void PrepairContainer()
        {
            // Editing is turned off on every reset, so the host has to enable it again after
            // InitMap or RefreshMap.
            this.isEdited = false;
            this.isEditAble = false;
            this.selectControl.Clear();
            foreach (Control con in this.Controls)
            {
                if (con is IMapLayer)
                {
                    IMapLayer layer = con as IMapLayer;
                    // Each delegate is built fresh. Removal still matches the ones added in
                    // LoadDeviceItems, because delegates compare equal when their target and
                    // method are the same.
                    layer.LayerMouseDown -= new MouseEventHandler(layer_LayerMouseDown);
                    layer.LayerMouseHover -= new EventHandler(layer_LayerMouseHover);
                    layer.LayerMouseMove -= new MouseEventHandler(layer_LayerMouseMove);
                    layer.LayerMouseUp -= new MouseEventHandler(layer_LayerMouseUp);
                    layer.LayerClick -= new EventHandler(layer_LayerClick);
                    layer.LayerDoubleClick -= new EventHandler(layer_LayerDoubleClick);
                    layer.IsSelectedChanged -= new EventHandler(layer_IsSelectedChanged);
                    layer.LayerPreviewKeyDown -= new PreviewKeyDownEventHandler(layer_LayerPreviewKeyDown);
                }
            }
            // Clearing removes every child control, layers and the toolbar alike. The toolbar is
            // added back at once, and the scroll values are reset to the centre and zoom to 1.
            this.Controls.Clear();
            this.Controls.Add(ucToolControl);
            ucToolControl.HValue = this.defalutScrollValue;
            ucToolControl.VValue = this.defalutScrollValue;
            imageSize = Size.Empty;
            currBitmap = null;
            ucToolControl.CurrZoon = 1d;
            this.Image = null;
            imageLocation = Point.Empty;
        }
        /// <summary>
        /// 缩放地图图片
        /// </summary>
        /// <param name="zm"></param>
        private void zoomImage(double zm)
        {
            if (this.currBitmap != null)
            {
                // Zoom factors below 1 are ignored, so the view is never larger than the bitmap.
                if (zm < 1)
                {
                    return;
                }
                // Example: a 2000×1500 bitmap at zoom 2 gives a 1000×750 view. A zoom that would
                // shrink either side below one pixel leaves imageSize unchanged.
                int imgW = (int)(currBitmap.Width / zm);
                int imgH = (int)(currBitmap.Height / zm);
                if (imgW >= 1 && imgH >= 1 )
                {
                    this.imageSize = new Size(imgW, imgH);
                }
            }
        }

        /// <summary>
        /// 清除选择的图层
        /// </summary>
        private void RemoveSelectLayer()
        {
            // The index never advances. Each pass clears the first entry's selection, and the loop
            // ends only as layer_IsSelectedChanged removes deselected layers from selectControl.
            for (int i = 0; i < selectControl.Count; )
            {
                selectControl[i].IsSelected = false;
            }
        }

        /// <summary>
        /// 设置地图（图片）的显示区域 指示放大或则缩小之后 地图的显示的水平 和 垂直 偏移距离
        /// sizeOld 放大或则缩小之前地 图的显示区域大小，这个大小在地图初始化的时候被初始化为地图的大小 
        /// </summary>
        /// <param name="sizeOld"></param>
        private void SetImage(Size sizeOld)
        {
            // Runs only when a bitmap is loaded and zoom is at least 1. Otherwise the displayed
            // image is left as it is.
            if (ucToolControl.CurrZoon >= 1d && currBitmap != null)
            {
                // Shifts the corner by half the change in view size, which keeps the same bitmap
                // point at the centre. Example: zooming from a 2000-pixel view to 1000 with X = 0
                // gives X = 500.
                int x = (sizeOld.Width - imageSize.Width) / 2 + imageLocation.X;
                int y = (sizeOld.Height - imageSize.Height) / 2 + imageLocation.Y;
                // Clamped so the cropped rectangle stays inside currBitmap; Clone needs a
                // rectangle inside the source.
                if (x < 0)
                {
                    x = 0;
                }
                else if (x > currBitmap.Width - imageSize.Width)
                {
                    x = currBitmap.Width - imageSize.Width;
                }
                if (y < 0)
                {
                    y = 0;
                }
                else if (y > currBitmap.Height - imageSize.Height)
                {
                    y = currBitmap.Height - imageSize.Height;
                }
                imageLocation = new Point(x, y);
                Rectangle r = new Rectangle(imageLocation, imageSize);
                // Only the visible region is copied. The control's stretch mode then scales it up
                // to fill the control.
                Bitmap bitmap = currBitmap.Clone(r, currBitmap.PixelFormat);
                this.Image = bitmap;
                // Layers are moved after each new view, so markers stay on their image points
                // while zooming and panning.
                ResetControl();
            }
        }

        /// <summary>
        /// 地图发生变化时重新设置 图层的位置
        /// </summary>
        private void ResetControl()
        {
            foreach (Control c in this.Controls)
            {
                IMapLayer g = c as IMapLayer;
                if (g != null)
                {
                    PointF kLocation = g.LayerLocation;
                    // A layer whose image position is exactly (0,0) is left where it is.
                    if (kLocation != PointF.Empty)
                    {
                        Point p = this.PointToControlLocation(kLocation);
                        int x = p.X - c.Width / 2;
                        int y = p.Y - c.Height / 2;
                        c.Location = new Point(x, y);
                    }
                }
            }
            // Layer controls may overlap the toolbar area after moving, so the toolbar is raised
            // to stay clickable.
            ucToolControl.BringToFront();
        }
        /// <summary>
        /// 将图形上的实际位置坐标（转换成控件上的坐标）
        /// </summary>
        /// <param name="layerLocation"></param>
        /// <returns></returns>
        private Point PointToControlLocation(PointF layerLocation)
        {
            Point p = Point.Empty;
            // Control pixels per bitmap pixel on each axis, based on the current view size.
            float lenX = this.Width * 1f / ((float)imageSize.Width * 1f);
            float lenY = this.Height * 1f / ((float)imageSize.Height * 1f);
            // Example: control 500 wide, view 1000 wide starting at X = 500, layer at image X 750:
            // (750 − 500) × 0.5 = 125.
            p = new Point((int)((layerLocation.X - imageLocation.X) * lenX), (int)((layerLocation.Y - imageLocation.Y) * lenY));
            return p;
        }

        /// <summary>
        /// 将控件上的坐标 转换成图形上的实际坐标
        /// </summary>
        /// <param name="location"></param>
        /// <returns></returns>
        private PointF PointToImageLocation(Point location)
        {
            PointF floatLocation = PointF.Empty;
            float lenX = this.Width * 1f / ((float)imageSize.Width * 1f);
            float lenY = this.Height * 1f / ((float)imageSize.Height * 1f);            
            // Inverse of PointToControlLocation: divide by the scale, then add the view's corner.
            // Example: 125 / 0.5 + 500 = 750.
            float returnX = (float)location.X / lenX + (float)imageLocation.X;
            float returnY = (float)location.Y / lenY + (float)imageLocation.Y;            
            floatLocation = new PointF(returnX, returnY);
            return floatLocation;
        }

        // 加载背景图片
        /// <summary>
        /// 加载背景图片,并显示(使用用户提供的小工具可以改变显示的大小以及区域。)
        /// </summary>
        /// <param name="image"></param>
        private void InitImage(Image image)
        {
            this.Image = image;
            if (image != null)
            {
                ucToolControl.Enabled = true;
                // The zoom limit is set to the shorter side of the image. For example, an 800×600
                // map gets a limit of 600.
                ucToolControl.MaxZoom = image.Width > image.Height ? image.Height : image.Width;
                // The bitmap is a copy, so zooming and cropping work from it rather than from the
                // caller's image. The view starts as the whole image.
                currBitmap = new Bitmap(image);
                imageSize = currBitmap.Size;
            }
            else
            {
                // With no image the toolbar is disabled, and currBitmap stays null, so the zoom
                // and scroll handlers do nothing.
                ucToolControl.Enabled = false;
            }
        }
        #region  图片加载相关函数
        /// <summary>
        /// 初始化地图控件     
        /// </summary>      
        public void InitMap()
        {
            // The order matters: the container is reset first, the map and layers are loaded into
            // it, and then the snapshot is taken so RefreshMap returns to this loaded state.
            PrepairContainer();
            LoadMap();
            layersOld.Clear();
            layersOld.AddRange(layers);
            

        }

        /// <summary>
        /// 加载地图图片以及其中的图层
        /// </summary>
        private void LoadMap()
        {
            InitImage(map);
            // Loads every layer in the list. Each one is converted using the imageSize just set by
            // InitImage, so the image has to be loaded first.
            LoadDeviceItems();
        }

        /// <summary>
        /// 加载图层
        /// </summary>
        private void LoadDeviceItems()
        {
            if (layers != null)
            {
                foreach (IMapLayer layer in layers)
                {
                    this.LoadDeviceItems(layer);
                }
            }
        }

        /// <summary>
        /// 导出日志
        /// </summary>
        /// <param name="lever">日志等级</param>
        /// <param name="log">日志内容</param>
        private void OnExportLog(object sender, LogLever lever, object log)
        {
            if (ExportLog != null)
            {
                ExportLog(sender, lever, log);
            }
        }

        #endregion  图片加载相关函数


        #region IImageMapControl

        public Image Map
        {
            get
            {
                return map;
            }
            set
            {
                if (this.map != value)
                {
                    this.map = value;
                    // The map is reloaded without PrepairContainer, so layers already shown stay
                    // attached and only new entries in layers are added.
                    LoadMap();
                    this.isEdited = true;
                }

            }
        }

        public List<IMapLayer> Layers
        {
            get
            {
                return layers;
            }
            set
            {
                layers = value;
            }
        }

        public bool IsEdited
        {
            get
            {
                return this.isEdited;
            }
            set
            {
                this.isEdited = value;
                // Setting false accepts the current state. Each layer's present position becomes
                // the one RefreshMap restores, and the list snapshot is retaken; this also needs
                // every layer to be a UCLayer.
                if (!value)
                {
                    foreach (IMapLayer layer in layers)
                    {
                        ((UCLayer)layer).layerLocationOld = layer.LayerLocation;
                    }
                    layersOld.Clear();
                    layersOld.AddRange(layers);
                }
            }
        }

        public bool IsEditAble
        {
            get
            {
                return this.isEditAble;
            }
            set
            {
                this.isEditAble = value;
            }
        }
        object mapInfo;
        object IImageMapControl.MapInfo
        {
            get
            {
                return mapInfo;
            }
            set
            {
                mapInfo = value;
            }
        }

        /// <summary>
        /// 获取当前鼠标相对图片的坐标
        /// </summary>
        PointF IImageMapControl.MousePoint
        {
            get
            {
                Point p = this.PointToClient(Control.MousePosition);
                PointF floatLocation = PointF.Empty;
                // A pointer outside the control gives PointF.Empty rather than a point beyond the
                // visible map.
                if (this.ClientRectangle.Contains(p))
                {                   
                    floatLocation = PointToImageLocation(p);
                }
                return floatLocation;
            }
        }

        void IImageMapControl.RefleshMap()
        {
            this.RefreshMap();
        }

        /// <summary>
        /// The interface events are implemented explicitly and forward to the private events. Hosts
        /// can subscribe only through an IImageMapControl reference, except for RefleshMaped, which
        /// is also public.
        /// </summary>
        event System.EventHandler IImageMapControl.LayersSelectedChanged
        {
            add { this.LayersSelectedChanged += value; }
            remove { this.LayersSelectedChanged -= value; }
        }

        event System.EventHandler IImageMapControl.LayersMouseHover
        {
            add { this.LayersMouseHover += value; }
            remove { this.LayersMouseHover -= value; }
        }

        event System.Windows.Forms.MouseEventHandler IImageMapControl.LayersMouseDown
        {
            add { this.LayersMouseDown += value; }
            remove { this.LayersMouseDown -= value; }
        }

        event System.Windows.Forms.MouseEventHandler IImageMapControl.LayersMouseMove
        {
            add { this.LayersMouseMove += value; }
            remove { this.LayersMouseMove -= value; }
        }

        event System.Windows.Forms.MouseEventHandler IImageMapControl.LayersMouseUp
        {
            add { this.LayersMouseUp += value; }
            remove { this.LayersMouseUp -= value; }
        }

        event System.EventHandler IImageMapControl.LayersDoubleClick
        {
            add { this.LayersDoubleClick += value; }
            remove { this.LayersDoubleClick -= value; }
        }

        //图标刷新函数
        public event System.EventHandler RefleshMaped;

        event System.EventHandler IImageMapControl.RefleshMaped
        {
            add { this.RefleshMaped += value; }
            remove { this.RefleshMaped -= value; }
        }

        event System.EventHandler IImageMapControl.LayersClick
        {
            add { this.LayersClick += value; }
            remove { this.LayersClick -= value; }
        }

        event ExportLogEventHandler IImageMapControl.ExportLog
        {
            add { this.ExportLog += value; }
            remove { this.ExportLog -= value; }
        }

        event System.Windows.Forms.PreviewKeyDownEventHandler IImageMapControl.LayersPreviewKeyDown
        {
            add { this.LayersPreviewKeyDown += value; }
            remove { this.LayersPreviewKeyDown -= value; }
        }

        /// <summary>
        /// 初始化地图
        /// </summary>
        void IImageMapControl.InitMap()
        {
            InitMap();
        }
        #endregion

        /// <summary>
        /// 获取地图图片图形的最新缩放比例函数（公共属性）
        /// </summary>
        public double CurrZoom
        {
            // Reads the zoom straight from the toolbar: 1 when fully zoomed out, and reset to 1 by
            // every InitMap and RefreshMap.
            get { return this.ucToolControl.CurrZoon; }
        }

    }

        
   
   
    /// <summary>
    /// 导出日志
    /// </summary>
    /// <param name="lever">日志等级</param>
    /// <param name="log">日志内容</param>
    public delegate void ExportLogEventHandler(object sender, LogLever lever, object log);
}
