/*
 * Defines the abstract base for items drawn on a graph surface. It keeps the display text, font,
 * text brush and format, and the hint and hover state, and raises mouse events through the Do*
 * methods. Subclasses supply hit testing, painting and Invalidate, which the property setters and
 * hover handlers call to redraw. The three constructors each set defaults and then call InitEntity
 * to create the pens. The serialization constructor reads back the keys that GetObjectData writes.
 * Static helpers build an arrowhead path and a normalised rectangle from two corners.
 */
using GraphLib.Interface;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Windows.Forms;

namespace GraphLib.Basic
{
    /// <summary>
    /// 可在图元面板中显示的图元对象
    /// </summary>
    public abstract class Entity:IEntity, ISerializable, IDisposable
    {
        /// <summary>
        /// 与图元相关联的数据
        /// </summary>
        private object mData;
        /// <summary>
        /// 图元对象中显示文本的字体
        /// </summary>
        private Font mFont;
        /// <summary>
        /// 黑色画笔
        /// </summary>
        [NonSerialized]
        private Pen mBlackPen;
        /// <summary>
        /// 显示的提示文本信息
        /// </summary>
        private string mHint;
        /// <summary>
        /// 图元是否获取鼠标焦点
        /// </summary>
        private bool mHovered;
        /// <summary>
        /// 绘画图元时默认的画笔
        /// </summary>
        [NonSerialized]
        protected Pen mPen;
        /// <summary>
        /// 是否显示图元提示信息
        /// </summary>
        private bool mShowHint;
        /// <summary>
        /// 是否显示图元文本
        /// </summary>
        private bool mShowLabel;
        /// <summary>
        /// 图元所在现场
        /// </summary>
        private IGraphSite mSite;
        /// <summary>
        /// 图元所显示的文本
        /// </summary>
        private string mText;
        /// <summary>
        /// 显示文本时的文字画笔
        /// </summary>
        protected SolidBrush mTextBrush;
        /// <summary>
        /// 显示文本时的字符串文式
        /// </summary>
        protected StringFormat mTextFormat;
        /// <summary>
        /// 鼠标左键单击时激发
        /// </summary>
        public event EventHandler Click;
        /// <summary>
        /// 鼠标按下时激发
        /// </summary>
        public event MouseEventHandler MouseDown;
        /// <summary>
        /// 鼠标进入图元对象所占区域触发
        /// </summary>
        public event EventHandler MouseEnter;
        /// <summary>
        /// 鼠标离开图元对象所占区域时激发
        /// </summary>
        public event EventHandler MouseLeave;
        /// <summary>
        /// 鼠标移动到图元所占区域时激发
        /// </summary>
        public event MouseEventHandler MouseMove;
        /// <summary>
        /// 鼠标弹起时激发
        /// </summary>
        public event MouseEventHandler MouseUp;

        /// <summary>
        /// 初始化
        /// </summary>
        public Entity()
        {
            // The default constructor uses bold 9pt Verdana with white text, while the site
            // constructor uses regular 9pt Verdana with black text.
            mText = string.Empty;
            mFont = new Font("Verdana", 9F, FontStyle.Bold, GraphicsUnit.Point);
            mTextBrush = new SolidBrush(Color.White);
            mTextFormat = new StringFormat();
            mShowLabel = true;
            mHint = "";
            // InitEntity sets Trimming on mTextFormat, so it must run after the format is created;
            // calling it first would throw NullReferenceException.
            InitEntity();
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="site">图元对象所在现场</param>
        public Entity(IGraphSite site)
        {
            mText = string.Empty;
            mFont = new Font("Verdana", 9F, FontStyle.Regular, GraphicsUnit.Point);
            mTextBrush = new SolidBrush(Color.Black);
            mTextFormat = new StringFormat();
            mShowLabel = true;
            mHint = "";

            InitEntity();
            // The field is assigned directly rather than through the Site setter, so DoSiteChange
            // is not called during construction.
            mSite = site;
        }

        /// <summary>
        /// 从序列化对象中构造Entity
        /// </summary>
        /// <param name="info">SerializationInfo</param>
        public Entity(SerializationInfo info)
        {
            // Defaults are assigned first so every field has a value; the deserialized values
            // below then overwrite them.
            mText = string.Empty;
            mFont = new Font("Verdana", 7.8F, FontStyle.Regular, GraphicsUnit.Point);
            mTextBrush = new SolidBrush(Color.Black);
            mTextFormat = new StringFormat();
            mShowLabel = true;
            mHint = "";

            InitEntity();

            // These keys must match the names written in GetObjectData; SerializationInfo throws
            // SerializationException if a key is absent.
            mText = info.GetString("mText");

            mShowLabel = info.GetBoolean("mShowLabel");

			// The brush and format created above are kept and only their Color and Alignment are
			// restored from the stored values.
			mTextBrush.Color = (Color)info.GetValue("mTextColor", typeof(Color));
			mTextFormat.Alignment = (StringAlignment)info.GetValue("TextAlignment", typeof(StringAlignment));

			mHint = info.GetString("mHint");
			mShowHint = info.GetBoolean("mShowHint");

			// A failure reading the font is swallowed, so the object keeps the 7.8pt Verdana
			// default instead.
			try 
				{
				mFont = (Font)info.GetValue("mFont", typeof(Font));
				} 
			catch 
				{
				} 
        }

        /// <summary>
        /// 显示提示文本信息
        /// </summary>
        protected virtual void DisplayHint()
        {
            // The hint shows only when it is non-empty and ShowHint is set. Site must be non-null
            // here.
            if (mHint != "" && mShowHint)
            {
                Site.SetToolTip(mHint);
            }
        }

        /// <summary>
        /// 释放由图元占用的资源
        /// </summary>
        public virtual void Dispose()
        {
            // Releases the font and the two pens created in InitEntity.
            mFont.Dispose();
            mPen.Dispose();
            mBlackPen.Dispose();
        }

        /// <summary>
        /// 触发鼠标左键单击事件
        /// </summary>
        /// <param name="e">参数集合</param>
        protected internal virtual void DoClick(EventArgs e)
        {
            // An event with no subscribers is null, so it is checked before it is raised.
            if (Click != null)
                Click(this, e);
        }

        /// <summary>
        /// 触发鼠标按下事件
        /// </summary>
        /// <param name="button">鼠标按键</param>
        /// <param name="clicks">单击次数</param>
        protected internal virtual void DoMouseDown(MouseButtons button, int clicks, int x, int y, int delta)
        {
            if (MouseDown != null)
                MouseDown(this, new MouseEventArgs(button, clicks, x, y, delta));
        }

        /// <summary>
        /// 触发鼠标进入图元对象时事件
        /// </summary>
        protected internal virtual void DoMouseEnter()
        {
            // The hover flag is set before Invalidate so the repaint sees the new state, and only
            // then is MouseEnter raised.
            mHovered = true;
            Invalidate();
            if (MouseEnter != null) MouseEnter(this, new EventArgs());
        }

        /// <summary>
        /// 鼠标离开时触发事件
        /// </summary>
        protected internal virtual void DoMouseLeave()
        {
            // The flag is cleared before the repaint, mirroring DoMouseEnter.
            mHovered = false;
            Invalidate();
            if (MouseLeave != null)
                MouseLeave(this, new EventArgs());
        }

        /// <summary>
        /// 鼠标在图元上方移动时触发
        /// </summary>
        protected internal virtual void DoMouseMove(MouseButtons button, int clicks, int x, int y, int delta)
        {
            if (MouseMove != null)
                MouseMove(this, new MouseEventArgs(button, clicks, x, y, delta));
        }

        /// <summary>
        /// 鼠标按下位置上有图元时触发
        /// </summary>
        protected internal virtual void DoMouseUp(MouseButtons button, int clicks, int x, int y, int delta)
        {
            if (MouseUp != null)
                MouseUp(this, new MouseEventArgs(button, clicks, x, y, delta));
        }

        /// <summary>
        /// 设置对象的绘画参数(Site-站点)
        /// </summary>
        protected virtual void DoSiteChange(IGraphSite v)
        {
        }

        /// <summary>
        /// 获取箭头路径
        /// </summary>
        public static GraphicsPath GetArrowPath(PointF sp, PointF ep, float fSize)
        {
            // This is the distance from the start point to the tip. Equal points give zero, and an
            // empty path is returned so the later divisions by fLength never divide by zero.
            float fLength = (float)Math.Sqrt((ep.Y - sp.Y) * (ep.Y - sp.Y) + (ep.X - sp.X) * (ep.X - sp.X));
            GraphicsPath path = new GraphicsPath();
            if (fLength == 0)
                return path;

            // (fDX, fDY) points back from the tip ep toward sp. Divided by fLength it gives the
            // unit shaft direction; (fDY, -fDX) is perpendicular to it.
            float fDX = sp.X - ep.X;
            float fDY = sp.Y - ep.Y;
            // The points are barb, tip, other barb, a notch on the shaft at 2/3 of fSize, and the
            // first barb again to close the outline. Example: sp=(0,0), ep=(10,0), fSize=6 gives
            // fDX=-10, fDY=0 and fLength=10. The barbs are (4,3) and (4,-3), the tip is (10,0) and
            // the notch is (6,0).
            path.AddLines(new PointF[] {new PointF(ep.X + fSize*(fDX + fDY/2)/fLength, 
                                                    ep.Y + fSize*(fDY - fDX/2)/fLength),
											ep,
											new PointF(ep.X + fSize*(fDX - fDY/2)/fLength, 
												       ep.Y + fSize*(fDY + fDX/2)/fLength),
											new PointF(ep.X + 2*fSize*(fDX)/3/fLength, 
									                    ep.Y + 2*fSize*(fDY)/3/fLength),
											new PointF(ep.X + fSize*(fDX + fDY/2)/fLength, 
                                                         ep.Y + fSize*(fDY - fDX/2)/fLength)});

            // The outline ends where it began because the first point is repeated; the figure is
            // not closed with CloseFigure.
            return path;
        }

        /// <summary>
        /// 获取鼠标在某个坐标点时的光标形状
        /// </summary>
        /// <param name="p">坐标点</param>
        /// <returns>光标</returns>
        public virtual Cursor GetCursor(PointF p)
        {
            // The base always returns the default cursor; Target overrides this to show a
            // selection cursor.
            return Cursors.Default;
        }

        /// <summary>
        /// 获取序列化后Entity需要的数据
        /// </summary>
        /// <param name="info">SerializationInfo</param>
        /// <param name="context">StreamingContext</param>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Only text, label flag, font, text colour, alignment and the hint settings are
            // written. Data, Site, the hover state and the pens come back as constructor defaults
            // after deserialization.
            info.AddValue("mText", mText);
            info.AddValue("mShowLabel", mShowLabel);

            info.AddValue("mFont", mFont, typeof(Font));
            info.AddValue("mTextColor", mTextBrush.Color, typeof(Color));
            info.AddValue("TextAlignment", mTextFormat.Alignment, typeof(StringAlignment));
            info.AddValue("mHint", mHint);
            info.AddValue("mShowHint", mShowHint);
        }

        /// <summary>
        /// 获取单击点矩形
        /// </summary>
        /// <param name="P1">单击点</param>
        /// <param name="P2">单击后光标位置</param>
        /// <returns>矩形区域</returns>
        public static RectangleF GetRectangle(PointF P1, PointF P2)
        {
            // The origin takes the smaller coordinate of each axis and the sizes take absolute
            // differences, so the points can be given in any order. Example: P1=(5,8), P2=(2,10)
            // gives X=2, Y=8, Width=3, Height=2.
            RectangleF r = new RectangleF();
            r.X = P1.X <= P2.X ? P1.X : P2.X;
            r.Y = P1.Y <= P2.Y ? P1.Y : P2.Y;
            r.Width = Math.Abs(P2.X - P1.X);
            r.Height = Math.Abs(P2.Y - P1.Y);
            return r;
        }

        /// <summary>
        /// 获取矩形区域
        /// </summary>
        /// <returns>矩形区域</returns>
        public static RectangleF GetRectangle(float x, float y, PointF P2)
        {
            // This is the same normalisation with (x, y) as the first corner.
            RectangleF r = new RectangleF();
            r.X = x <= P2.X ? x : P2.X;
            r.Y = y <= P2.Y ? y : P2.Y;
            r.Width = Math.Abs(P2.X - x);
            r.Height = Math.Abs(P2.Y - y);
            return r;
        }

        /// <summary>
        /// 隐藏提示信息
        /// </summary>
        protected virtual void HideHint()
        {
            // The tooltip is cleared by passing an empty string; Site must be non-null.
            Site.SetToolTip("");
        }

        /// <summary>
        /// 初始化图元
        /// </summary>
        private void InitEntity()
        {
            // Pens are created here instead of in each constructor, so all three constructors get
            // the same two 1px black pens. EllipsisWord trims overflowing text at a word boundary
            // with an ellipsis.
            mBlackPen = new Pen(Brushes.Black, 1F);
            mPen = new Pen(Brushes.Black, 1F);
            mTextFormat.Trimming = StringTrimming.EllipsisWord;
        }

        /// <summary>
        /// 测试坐标点是否位于图元上
        /// </summary>
        /// <param name="p">坐标点</param>
        public abstract bool Hit(PointF p);

        /// <summary>
        /// 测试图元是否实质上与所指的矩形区域相交或包含在该区域
        /// </summary>
        public abstract bool Hit(RectangleF r);

        /// <summary>
        /// 使用新的数据和格式刷新图元显示
        /// </summary>
        public abstract void Invalidate();

        /// <summary>
        /// 绘画图元
        /// </summary>
        /// <param name="g">绘图对象</param>
        public abstract void Paint(Graphics g);

        #region 属性
        /// <summary>
        /// 获取和设置数据
        /// </summary>
        [Browsable(false)]
        public object Data
        {
            get
            {
                return mData;
            }
            set
            {
                mData = value;
            }
        }

        /// <summary>
        /// 获取和设置字体
        /// </summary>
        [Description("文本字体")]
        [Category("Appearance")]
        public Font Font
        {
            get
            {
                return mFont;
            }
            set
            {
                mFont = value;
                // The Font, ShowLabel, Text and TextColor setters call Invalidate so the subclass
                // can redraw; the Hint and ShowHint setters do not.
                Invalidate();
            }
        }

        /// <summary>
        /// 获取和设置提示文本
        /// </summary>
        [Description("提示文体")]
        [DefaultValue("")]
        [Category("Appearance")]
        public virtual string Hint
        {
            get
            {
                return mHint;
            }
            set
            {
                // No redraw follows; the new hint is used the next time DisplayHint runs.
                mHint = value;
            }
        }

        /// <summary>
        /// 获取和设置是否获取鼠标焦点
        /// </summary>
        [Browsable(false)]
        public virtual bool Hovered
        {
            get
            {
                // This has no setter; only DoMouseEnter and DoMouseLeave change the flag.
                return mHovered;
            }
        }

        /// <summary>
        /// 获取和设置是否显示提示信息
        /// </summary>
        [DefaultValue(false)]
        [Category("Appearance")]
        [Description("是否显示提示文体")]
        public virtual bool ShowHint
        {
            get
            {
                return mShowHint;
            }
            set
            {
                mShowHint = value;
            }
        }

        /// <summary>
        /// 获取和设置是否显示图元文本
        /// </summary>
        [DefaultValue(true)]
        [Description("是否显示文本")]
        [Category("Appearance")]
        public virtual bool ShowLabel
        {
            get
            {
                return mShowLabel;
            }
            set
            {
                mShowLabel = value;
                Invalidate();
            }
        }

        /// <summary>
        /// 获取和设置图元显示时的现场
        /// </summary>
        [Browsable(false)]
        [Description("现场")]
        public virtual IGraphSite Site
        {
            get
            {
                return mSite;
            }
            set
            {
                // DoSiteChange runs only when the reference actually changes, so assigning the
                // same site again does nothing.
                if (mSite != value)
                {
                    mSite = value;
                    DoSiteChange(value);
                }
            }
        }

        /// <summary>
        /// 获取和设置文本内容
        /// </summary>
        [Description("文本")]
        [Category("Appearance")]
        [DefaultValue("")]
        public virtual string Text
        {
            get
            {
                return mText;
            }
            set
            {
                mText = value;
                Invalidate();
            }
        }

        /// <summary>
        /// 获取和设置文体颜色
        /// </summary>
        [Description("文体颜色")]
        [DefaultValue(typeof(Color), "Black")]
        [Category("Appearance")]
        public virtual Color TextColor
        {
            get
            {
                return mTextBrush.Color;
            }
            set
            {
                // The colour of the existing brush is changed in place rather than creating a new
                // brush.
                mTextBrush.Color = value;
                Invalidate();
            }
        }
        #endregion
    }
}
