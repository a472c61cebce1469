/*
 * Draws a rectangular shape in a fixed back-to-front order: an optional shadow, a background
 * tinted by selection or hover state, an image pinned near the top-right corner, an optional
 * label, a list of extra colored texts and finally a border. Each appearance setter stores its
 * value and calls Invalidate so the site repaints the shape's area, and Paint then rebuilds the
 * picture from the current fields.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using GraphicsLib.Basic;
using GraphLib.Interface;

namespace GraphLib.Shapes
{
    /// <summary>
    /// 带图片、边框、阴影和多段彩色文本的矩形形状
    /// </summary>
    public class ImageShape : Shape
    {
        private Image mImage;
        private bool mShadow;
        private Pen mBorderPen = new Pen(Color.Black, 1F);
        private Color mBackColor = Color.White;
        /// <summary>
        /// Exposed read-only through ColorTexts, so callers add or remove items directly; such
        /// changes do not call Invalidate by themselves.
        /// </summary>
        private List<ColorText> mColorTexts = new List<ColorText>();

        public ImageShape()
        {
        }

        public ImageShape(IGraphSite site) : base(site)
        {
        }

        /// <summary>
        /// 显示的图片，画在右上角
        /// </summary>
        [Category("Appearance")]
        public Image Image
        {
            get { return mImage; }
            set
            {
                mImage = value;
                Invalidate();
            }
        }

        /// <summary>
        /// 是否绘制阴影
        /// </summary>
        [Category("Appearance")]
        public bool Shadow
        {
            get { return mShadow; }
            set
            {
                mShadow = value;
                Invalidate();
            }
        }

        /// <summary>
        /// 边框画笔
        /// </summary>
        [Browsable(false)]
        public Pen BorderPen
        {
            get { return mBorderPen; }
            set
            {
                mBorderPen = value;
                Invalidate();
            }
        }

        /// <summary>
        /// 背景色
        /// </summary>
        [Category("Appearance")]
        public Color BackColor
        {
            get { return mBackColor; }
            set
            {
                mBackColor = value;
                Invalidate();
            }
        }

        /// <summary>
        /// 附加的彩色文本，各自画在自己的区域内
        /// </summary>
        [Browsable(false)]
        public List<ColorText> ColorTexts
        {
            get { return mColorTexts; }
        }

        public override void Paint(Graphics g)
        {
            RectangleF r = Rectangle;
            // An empty or inverted rectangle draws nothing, not even the shadow.
            if (r.Width <= 0 || r.Height <= 0)
                return;
            if (mShadow)
            {
                // The shadow is offset 3 pixels right and down and painted first, so the
                // background drawn next covers all of it except a 3-pixel strip along the right
                // and bottom edges.
                using (Brush shadow = new SolidBrush(Color.FromArgb(80, Color.Black)))
                    g.FillRectangle(shadow, r.X + 3, r.Y + 3, r.Width, r.Height);
            }
            Color back = mBackColor;
            // Selection takes precedence over hover, and both replace BackColor with a fixed
            // color.
            if (Selected)
                back = Color.FromArgb(0xCC, 0xE4, 0xF7);
            else if (Hovered)
                back = Color.FromArgb(0xE5, 0xF1, 0xFB);
            using (Brush b = new SolidBrush(back))
                g.FillRectangle(b, r);
            if (mImage != null)
            {
                // Each side is capped at the shape's size on its own, so the image can be
                // squeezed: a 48x48 image in a 100x30 shape is drawn into a 48x30 box whose right
                // edge is 2 pixels inside the shape and whose top is 2 pixels below the shape's
                // top.
                float h = System.Math.Min(mImage.Height, r.Height);
                float w = System.Math.Min(mImage.Width, r.Width);
                g.DrawImage(mImage, r.Right - w - 2, r.Y + 2, w, h);
            }
            if (ShowLabel && !string.IsNullOrEmpty(Text))
                g.DrawString(Text, Font, mTextBrush, r, mTextFormat);
            // Iterates a copy, so the list may change while painting without breaking the loop.
            foreach (ColorText ct in mColorTexts.ToArray())
                ct.Paint(g, Font);
            if (mBorderPen != null)
            {
                if (Selected)
                {
                    // A selected shape gets a temporary pen one pixel wider in the same color, and
                    // the stored pen is left unchanged.
                    using (Pen p = new Pen(mBorderPen.Color, mBorderPen.Width + 1))
                        g.DrawRectangle(p, r.X, r.Y, r.Width, r.Height);
                }
                else
                    g.DrawRectangle(mBorderPen, r.X, r.Y, r.Width, r.Height);
            }
        }

        public override void Dispose()
        {
            // The border pen is disposed with the shape, including a pen assigned through
            // BorderPen.
            if (mBorderPen != null)
                mBorderPen.Dispose();
            base.Dispose();
        }
    }
}
