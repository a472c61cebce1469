/*
 * User control for one map layer: it draws an icon area ImageHeight pixels high with the layer
 * name centered below, and highlights itself when selected. Its size is recomputed from the image,
 * name and font whenever any of them changes, and the control's center stays in place. Mouse,
 * click and key events are raised again as layer events with the control as sender. LayerLocation
 * is a separate map value whose changes raise LayerLocationChanged without moving the control.
 * Flash swaps the drawn icon on a timer and leaves LayerImage unchanged.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ImageMapControl
{
    /// <summary>
    /// 地图上的图层控件：上面是图标（高度 ImageHeight），下面是图层名称。
    /// 鼠标、按键事件以图层事件的形式转发给地图控件。
    /// </summary>
    public class UCLayer : UserControl, IMapLayer
    {
        /// <summary>
        /// 加载或保存时的位置，RefreshMap 放弃修改时恢复到这里
        /// </summary>
        internal PointF layerLocationOld = PointF.Empty;

        /// <summary>
        /// Map position, independent of the control's pixel Location; only its setter raises
        /// LayerLocationChanged.
        /// </summary>
        private PointF layerLocation = PointF.Empty;
        private Image layerImage;
        private string layerName = "";
        private string toolTipText = "";
        private bool isSelected;
        private object layerInfo;
        /// <summary>
        /// With no image and no name, the control is 24 by this height.
        /// </summary>
        private int imageHeight = 16;

        /// <summary>
        /// Created on the first Flash and disposed with the control.
        /// </summary>
        private Timer flashTimer;
        private Image flashImage;
        /// <summary>
        /// Remaining ticks; each tick decrements it and the flash ends at zero.
        /// </summary>
        private int flashCount;

        public UCLayer()
        {
            this.SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.OptimizedDoubleBuffer
                | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
            this.BackColor = Color.Transparent;
            this.Cursor = Cursors.Hand;
            // Gives the initial size before any image or name is set.
            ResetSize();
        }

        /// <summary>
        /// 图标区域的高度，名称画在它下面
        /// </summary>
        public int ImageHeight
        {
            get { return imageHeight; }
            set
            {
                imageHeight = value;
                ResetSize();
            }
        }

        /// <summary>
        /// 图标在 orginImage 和 newImage 之间闪烁几次，然后显示 LayerImage
        /// </summary>
        public void Flash(Image orginImage, Image newImage)
        {
            // A single timer is reused, so a new Flash restarts the sequence with the new images
            // rather than running two at once.
            if (flashTimer == null)
            {
                flashTimer = new Timer();
                flashTimer.Interval = 300;
                flashTimer.Tick += new EventHandler(flashTimer_Tick);
            }
            // 8 ticks at 300 ms: ticks 1 to 7 alternate the images and tick 8 stops, so each image
            // shows 4 times over about 2.4 seconds before LayerImage returns.
            flashCount = 8;
            flashImage = orginImage;
            // The image pair is kept in the timer's Tag so the tick handler can alternate between
            // them.
            flashTimer.Tag = new Image[] { orginImage, newImage };
            flashTimer.Start();
            Invalidate();
        }

        private void flashTimer_Tick(object sender, EventArgs e)
        {
            Image[] images = (Image[])flashTimer.Tag;
            flashCount--;
            if (flashCount <= 0)
            {
                flashTimer.Stop();
                // Clearing flashImage lets OnPaint fall back to LayerImage.
                flashImage = null;
            }
            else
            {
                // Toggles by reference against the first image of the pair.
                flashImage = flashImage == images[0] ? images[1] : images[0];
            }
            Invalidate();
        }

        private void ResetSize()
        {
            // Width is at least 24 and at least the image or text width plus 4, and height is
            // ImageHeight plus the text height. Example: a 32-wide image and a name measuring
            // 50x15, with ImageHeight 16, give 54x31.
            int width = 24;
            int height = imageHeight;
            if (layerImage != null)
            {
                width = Math.Max(width, layerImage.Width + 4);
            }
            if (!string.IsNullOrEmpty(layerName))
            {
                Size text = TextRenderer.MeasureText(layerName, this.Font);
                width = Math.Max(width, text.Width + 4);
                height += text.Height;
            }
            // 保持中心不变，地图控件按中心定位图层
            Point center = new Point(this.Left + this.Width / 2, this.Top + this.Height / 2);
            this.Size = new Size(width, height);
            // Without a parent, only the size changes.
            if (this.Parent != null)
            {
                this.Location = new Point(center.X - width / 2, center.Y - height / 2);
            }
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            if (isSelected)
            {
                using (Brush b = new SolidBrush(Color.FromArgb(96, SystemColors.Highlight)))
                {
                    // Width - 1 and Height - 1 keep the outline inside the client area.
                    g.FillRectangle(b, 0, 0, Width - 1, Height - 1);
                }
                g.DrawRectangle(SystemPens.Highlight, 0, 0, Width - 1, Height - 1);
            }
            // A running flash overrides LayerImage.
            Image image = flashImage ?? layerImage;
            if (image != null)
            {
                // The image is scaled down to fit the icon height, never up, keeping its aspect
                // ratio and centered: a 40x32 image with ImageHeight 16 draws 20x16. A zero image
                // height skips the division.
                int h = Math.Min(image.Height, imageHeight);
                int w = image.Height > 0 ? image.Width * h / image.Height : image.Width;
                g.DrawImage(image, new Rectangle((Width - w) / 2, (imageHeight - h) / 2, w, h));
            }
            if (!string.IsNullOrEmpty(layerName))
            {
                // The name fills the area below the icon and uses the highlight text color while
                // selected.
                TextRenderer.DrawText(g, layerName, this.Font, new Rectangle(0, imageHeight, Width, Height - imageHeight),
                    isSelected ? SystemColors.HighlightText : this.ForeColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.Top);
            }
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            // A new font changes the measured name, so the control is resized.
            ResetSize();
        }

        #region 事件转发
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // Taking focus on press lets this control receive the key events forwarded as
            // LayerPreviewKeyDown.
            this.Focus();
            if (LayerMouseDown != null) LayerMouseDown(this, e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (LayerMouseMove != null) LayerMouseMove(this, e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (LayerMouseUp != null) LayerMouseUp(this, e);
        }

        protected override void OnMouseHover(EventArgs e)
        {
            base.OnMouseHover(e);
            if (LayerMouseHover != null) LayerMouseHover(this, e);
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            if (LayerClick != null) LayerClick(this, e);
        }

        protected override void OnDoubleClick(EventArgs e)
        {
            base.OnDoubleClick(e);
            if (LayerDoubleClick != null) LayerDoubleClick(this, e);
        }

        protected override void OnPreviewKeyDown(PreviewKeyDownEventArgs e)
        {
            base.OnPreviewKeyDown(e);
            if (LayerPreviewKeyDown != null) LayerPreviewKeyDown(this, e);
        }
        #endregion

        #region IMapLayer 成员
        public PointF LayerLocation
        {
            get { return layerLocation; }
            set
            {
                // Assigning an equal location raises no event.
                if (layerLocation != value)
                {
                    layerLocation = value;
                    if (LayerLocationChanged != null) LayerLocationChanged(this, EventArgs.Empty);
                }
            }
        }

        public Image LayerImage
        {
            get { return layerImage; }
            set
            {
                layerImage = value;
                ResetSize();
            }
        }

        public string LayerName
        {
            get { return layerName; }
            set
            {
                // Null is stored as empty so ResetSize and OnPaint can test for a missing name the
                // same way.
                layerName = value ?? "";
                ResetSize();
            }
        }

        public string ToolTipText
        {
            get { return toolTipText; }
            // ToolTipText and LayerInfo are plain stored values with no side effects.
            set { toolTipText = value; }
        }

        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                // Repaints and notifies only on an actual change.
                if (isSelected != value)
                {
                    isSelected = value;
                    Invalidate();
                    if (IsSelectedChanged != null) IsSelectedChanged(this, EventArgs.Empty);
                }
            }
        }

        public object LayerInfo
        {
            get { return layerInfo; }
            set { layerInfo = value; }
        }

        public void CreateContextMenu(ContextMenuStrip menu)
        {
            // The given menu becomes this control's own context menu.
            this.ContextMenuStrip = menu;
        }

        public event EventHandler IsSelectedChanged;
        public event EventHandler LayerMouseHover;
        public event MouseEventHandler LayerMouseDown;
        public event MouseEventHandler LayerMouseMove;
        public event MouseEventHandler LayerMouseUp;
        public event EventHandler LayerDoubleClick;
        public event EventHandler LayerClick;
        public event PreviewKeyDownEventHandler LayerPreviewKeyDown;
        public event EventHandler LayerLocationChanged;
        #endregion

        protected override void Dispose(bool disposing)
        {
            // The timer exists only if Flash has been called.
            if (disposing && flashTimer != null)
            {
                flashTimer.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
