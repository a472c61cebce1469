/*
 * Holds one piece of text for a graphic element, with its own brush, optional font, format and
 * target rectangle. Paint draws it clipped to that rectangle.
 */
using System.Drawing;

namespace GraphicsLib.Basic
{
    /// <summary>
    /// 图元中以指定颜色、字体和格式绘制在指定区域内的一段文本
    /// </summary>
    public class ColorText
    {
        private Brush mBrush = Brushes.Black;
        private Font mFont;
        /// <summary>
        /// Text starts empty and the rectangle starts as Empty, so nothing is drawn until both are
        /// set.
        /// </summary>
        private string mText = string.Empty;
        private StringFormat mTxtFormat = new StringFormat();
        private RectangleF mRectangle = RectangleF.Empty;

        /// <summary>
        /// 文本画刷
        /// </summary>
        public Brush Brush
        {
            get { return mBrush; }
            set { mBrush = value; }
        }

        /// <summary>
        /// 文本字体，为空时使用图元的字体
        /// </summary>
        public Font Font
        {
            get { return mFont; }
            set { mFont = value; }
        }

        /// <summary>
        /// 文本内容
        /// </summary>
        public string Text
        {
            get { return mText; }
            set { mText = value; }
        }

        /// <summary>
        /// 文本格式
        /// </summary>
        public StringFormat TxtFormat
        {
            get { return mTxtFormat; }
            set { mTxtFormat = value; }
        }

        /// <summary>
        /// 文本绘制区域
        /// </summary>
        public RectangleF Rectangle
        {
            get { return mRectangle; }
            set { mRectangle = value; }
        }

        /// <summary>
        /// 绘制文本
        /// </summary>
        public void Paint(Graphics g, Font defaultFont)
        {
            // Empty text, or a rectangle with zero or negative width or height, draws nothing.
            if (string.IsNullOrEmpty(mText) || mRectangle.Width <= 0 || mRectangle.Height <= 0)
                return;
            // A null font falls back to the caller's default, and a null brush falls back to
            // black.
            g.DrawString(mText, mFont ?? defaultFont, mBrush ?? Brushes.Black, mRectangle, mTxtFormat);
        }
    }
}
