/*
 * Wraps a RulerDocument scroll area in a control that draws a horizontal ruler along the top and a
 * vertical ruler down the left, each 18 pixels thick. Assigning Document hooks the document's
 * Scroll, MouseWheel and RefreshRuler events. It then lays out the strips and the document with
 * SerRulersDocument, and computes tick spacing and labels with InitRuler. The tick gap and label
 * step are static fields of BaseRuler, so both strips read the same values, and these must be
 * computed before the strips paint. Each strip keeps its own first-tick position and first label,
 * and its OnPaint walks forward from them to draw the ticks.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;

namespace Garnebex.UI.Ruler
{
    [Designer(typeof(RulerDesigner))]
    [DefaultProperty("Document")]
    [ToolboxBitmap(typeof(Ruler), "Rulers.bmp")]
    public class Ruler : Control
    {
        /// <summary>
        /// Thickness in pixels of each strip, and the offset of the document on any side where a
        /// strip is shown.
        /// </summary>
        public const int RulerWidth = 18; //标尺的宽度
        private RulerDocument mDocument;//标尺所在的scrollablecontrol对象
        private Rulers mRulers = Rulers.Both;//默认水平与垂直标尺都要显示
        /// <summary>
        /// Corner image painted by OnPaint at the origin. With both strips shown, only the top-left
        /// RulerWidth square of it is left uncovered by child controls.
        /// </summary>
        private Image img;//背景图片
 
        private HorizontalRule hRule = new HorizontalRule();//水平标尺类
        private VerticalRule vRule = new VerticalRule();//垂直标尺类

        /// <summary>
        /// Places the horizontal strip right of the corner square and the vertical one below it;
        /// their lengths are set later by OnResize and SerRulersDocument.
        /// </summary>
        public Ruler()
        {
            Controls.Add(hRule);
            Controls.Add(vRule);

            hRule.Left = RulerWidth;
            hRule.Top = 0;
            hRule.Height = RulerWidth;
            hRule.BackColor = Color.LightGray;

            vRule.Top = RulerWidth;
            vRule.Left = 0;
            vRule.Width = RulerWidth;
            vRule.BackColor = Color.LightGray;
            //載入背景图片

            System.Reflection.Assembly Asm = System.Reflection.Assembly.GetExecutingAssembly();
            // The resource name must match an embedded resource of this assembly for the image to
            // load.
            img = Image.FromStream(Asm.GetManifestResourceStream("Garnebex.UI.Ruler.Rulers.bmp"));
        }

        /// <summary>
        /// 这是标尺所对应的Document scrollablecontrol
        /// </summary>
        [DefaultValue((string)null), Browsable(false)]
        public virtual RulerDocument Document
        {
            set
            {
                // Reassigning the same document returns early, so its handlers are never attached
                // twice.
                if (mDocument == value)
                {
                    return;
                }

                //移出原来控件上的情况
                if (mDocument != null)
                {
                    // Detaches the outgoing document and hands it back, undocked, to this
                    // control's parent so it stays on the form as a sibling; this needs the ruler
                    // to have a parent.
                    mDocument.Scroll -= new ScrollEventHandler(DocumentScroll);
                    mDocument.MouseWheel -= new MouseEventHandler(mDocumentMouseWheel);
                    mDocument.MouseMove -= new MouseEventHandler(mDocumentMouseMove);
                    mDocument.RefreshRuler -= new EventHandler(mDocumentRefreshRuler);
                    Controls.Remove(mDocument);
                    mDocument.Dock = DockStyle.None;
                    Parent.Controls.Add(mDocument);
                }

                mDocument = value;

                // ShowRuler is static, so this turns tick painting on or off for every strip. With
                // a null document both strips paint blank and the setter stops here.
                BaseRuler.ShowRuler = mDocument != null;

                if (!BaseRuler.ShowRuler)
                {
                    return;
                }

                // Handlers are attached before layout and the first InitRuler so later scrolls and
                // refresh requests keep the ticks in step; the document becomes a child only after
                // it is positioned.
                mDocument.Scroll += new ScrollEventHandler(DocumentScroll);//标尺跟着画布一起运动
                mDocument.MouseWheel += new MouseEventHandler(mDocumentMouseWheel);//另标尺跟着滚轮运动
                mDocument.MouseMove += new MouseEventHandler(mDocumentMouseMove);
                mDocument.RefreshRuler += new EventHandler(mDocumentRefreshRuler);
                SerRulersDocument();
                InitRuler();
                Controls.Add(mDocument);
            }
            get
            {
                return mDocument;
            }
        }

        /// <summary>
        /// 标尺的背景照片
        /// </summary>
        [Category("Appearance"), DefaultValue((string)null), Description("标尺的背景图片")]
        public Image RulerBackgroundImage
        {
            get
            {
                return hRule.BackgroundImage;
            }
            set
            {
                // Both strips always get the same image; the getter reads the horizontal one.
                hRule.BackgroundImage = value;
                vRule.BackgroundImage = value;
            }
        }

        /// <summary>
        /// 选择显示水平标尺还是垂直标尺
        /// </summary>
        [DefaultValue(Rulers.Both), Category("Appearance"), Description("标尺的显示")]
        public Rulers Rulers
        {
            set
            {
                if (mRulers == value)
                {
                    return;
                }
                mRulers = value;
                // Without a document, layout waits; the Document setter applies the stored mode
                // once one is assigned.
                if (mDocument != null)
                {
                    SerRulersDocument();
                }
            }
            get
            {
                return mRulers;
            }
        }

        /// <summary>
        /// 标尺的颜色，水平标尺与垂直标尺颜色一样
        /// </summary>
        [Category("Appearance"), Description("标尺的颜色")]
        public Color RulerColor
        {
            set
            {
                hRule.BackColor = value;
                vRule.BackColor = value;
            }
            get
            {
                return hRule.BackColor;
            }
        }

        /// <summary>
        /// Pixel distance between major ticks, as last computed by InitRuler or DocumentScroll.
        /// </summary>
        [Browsable(false)]
        public float RulerScaleWidth
        {
            get { return Ruler.BaseRuler.RulerScale; }
        }

        [Browsable(false)]
        public float HRulerStartLocation
        {
            get { return hRule.StartLocation; }
        }

        /// <summary>
        /// The vertical strip stores its start in a frame rotated by -90 degrees, where screen y is
        /// minus x, so negating gives a screen offset comparable to the horizontal one.
        /// </summary>
        [Browsable(false)]
        public float VRulerStartLocation
        {
            get { return -vRule.StartLocation; }
        }

        /// <summary>
        /// Paints only the corner image; the strips and the document paint themselves as child
        /// controls.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.DrawImage(img, 0, 0);
        }

        /// <summary>
        /// Stretches both strips to the control size minus the corner, then lets SerRulersDocument
        /// adjust them for the current mode.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            hRule.Width = this.Width - RulerWidth;
            vRule.Height = this.Height - RulerWidth;
            if (mDocument!=null)
            {
                SerRulersDocument();
            }
        }

        /// <summary>
        /// 根据何标尺显示的情况，定好标尺与document scrollablecontrol的位置
        /// </summary>
        private void SerRulersDocument()
        {
            // Requires mDocument to be non-null; every caller checks this first.
            switch (mRulers)
            {
                // Both resets Top and Left because the Horizontal and Vertical cases move a strip
                // to 0. Example: a 300x200 ruler puts the document at (18,18), sized 282x182.
                case Rulers.Both:
                    vRule.Top = RulerWidth;
                    hRule.Left = RulerWidth;
                    vRule.Height = this.Height - RulerWidth;
                    hRule.Width = this.Width - RulerWidth;
                    mDocument.Top = RulerWidth;
                    mDocument.Left = RulerWidth;
                    mDocument.Width = hRule.Width;
                    mDocument.Height = vRule.Height;
                    hRule.Visible = true;
                    vRule.Visible = true;
                    break;
                // The document fills the whole control, e.g. 300x200 at (0,0).
                case Rulers.None:
                    hRule.Visible = false;
                    vRule.Visible = false;
                    mDocument.Top = 0;
                    mDocument.Left = 0;
                    mDocument.Width = this.Width;
                    mDocument.Height = this.Height;
                    break;
                // The top strip spans the full width from 0, and the document sits below it: a
                // 300x200 ruler gives the document (0,18), sized 300x182.
                case Rulers.Horizontal:
                    hRule.Left = 0;
                    hRule.Width = this.Width;
                    mDocument.Top = RulerWidth;
                    mDocument.Left = 0;
                    mDocument.Width = this.Width;
                    mDocument.Height = this.Height - RulerWidth;
                    hRule.Visible = true;
                    vRule.Visible = false;
                    break;
                // The left strip spans the full height from 0, and the document sits right of it:
                // a 300x200 ruler gives the document (18,0), sized 282x200.
                case Rulers.Vertical:
                    vRule.Top = 0;
                    vRule.Height = this.Height;
                    mDocument.Top = 0;
                    mDocument.Left = RulerWidth;
                    mDocument.Width = this.Width - RulerWidth;
                    mDocument.Height = this.Height;
                    hRule.Visible = false;
                    vRule.Visible = true;
                    break;
            }
        }

        /// <summary>
        /// Finds the major tick gap tp, the smallest multiple of ten document units that is at
        /// least 50 pixels. With Scale 1, tp is 50 pixels and the labels step by 50. With Scale 2,
        /// tp is 60 pixels and the labels step by 30. With Scale 0.5, tp is 50 pixels and the
        /// labels step by 100. Scale must be positive, or the loop never ends.
        /// </summary>
        private void InitRuler()
        {
            float tp = 0f;
            float tscale = mDocument.Scale;
            do
            {
                tp = tp + tscale * 10;
            }
            while (tp < 50f);
            // Aligns the ticks so that one lands on the zero point, starting one gap further left
            // so partial marks at the edge still draw. Example with ZeroPosition.X 120, tp 50,
            // Scale 1 and no scroll: 120 % 50 is 20, so the first tick is at -30 labelled -150,
            // followed by 20 (-100), 70 (-50) and 120 (0).
            hRule.RulerStartValue = Convert.ToInt32((-mDocument.ZeroPosition.X - tp + mDocument.ZeroPosition.X % tp) / tscale);
            hRule.StartLocation = mDocument.AutoScrollPosition.X - tp + mDocument.ZeroPosition.X % tp;

            // Values here are in the vertical strip's rotated frame, where screen y equals minus
            // x. With ZeroPosition.Y 120 and tp 50, StartLocation is -20 (screen y 20) labelled
            // -100, so zero falls at screen y 120.
            vRule.RulerStartValue = Convert.ToInt32((-mDocument.ZeroPosition.Y + mDocument.ZeroPosition.Y % tp) / tscale);
            vRule.StartLocation = -mDocument.AutoScrollPosition.Y - mDocument.ZeroPosition.Y % tp;

            // Written to statics that both strips read while painting; ScaleValue is the label
            // step per major tick.
            Ruler.BaseRuler.RulerScale = tp;

            Ruler.BaseRuler.ScaleValue = Convert.ToInt32(tp / tscale);
        }

        /// <summary>
        /// Recomputes the gap as InitRuler does, then updates and repaints only the strip along the
        /// axis that scrolled.
        /// </summary>
        private void DocumentScroll(object sender, ScrollEventArgs e)
        {
            float tp = 0f;
            float tscale = mDocument.Scale;
            do
            {
                tp = tp + tscale * 10;
            }
            while (tp < 50f);

            Ruler.BaseRuler.RulerScale = tp;
            Ruler.BaseRuler.ScaleValue = Convert.ToInt32(tp / tscale);

            if (e.ScrollOrientation == ScrollOrientation.HorizontalScroll)
            {
                hRule.RulerStartValue = Convert.ToInt32((-mDocument.ZeroPosition.X - tp + mDocument.ZeroPosition.X % tp) / tscale);
                hRule.StartLocation = mDocument.AutoScrollPosition.X - tp + mDocument.ZeroPosition.X % tp;
                hRule.Invalidate();
            }
            else
            {
                vRule.RulerStartValue = Convert.ToInt32((-mDocument.ZeroPosition.Y + mDocument.ZeroPosition.Y % tp) / tscale);
                vRule.StartLocation = -mDocument.AutoScrollPosition.Y - mDocument.ZeroPosition.Y % tp;
                vRule.Invalidate();
            }
        }

        /// <summary>
        /// Each wheel turn recomputes both axes and repaints both strips, whichever way the
        /// document moved.
        /// </summary>
        private void mDocumentMouseWheel(object sender, MouseEventArgs e)
        {
            InitRuler();
 
            hRule.Invalidate();
            vRule.Invalidate();
        }

        private void mDocumentMouseMove(object sender, MouseEventArgs e)
        {

        }

        /// <summary>
        /// Raised by the document through DoRefreshRuler; recomputes from its current Scale,
        /// ZeroPosition and scroll offset, then repaints both strips.
        /// </summary>
        private void mDocumentRefreshRuler(object sender, EventArgs e)
        {
            InitRuler();
           
            hRule.Invalidate();
            vRule.Invalidate();
        }

        /// <summary>
        /// Common state and drawing resources for the two strips. Double buffering, with all
        /// painting done in WM_PAINT, keeps the frequent partial repaints from flickering.
        /// </summary>
        internal abstract class BaseRuler : Control
        {
            protected float mStartLocation;//标尺的起始位置
            protected int mRulerStartValue;//标尺起始数值
            /// <summary>
            /// -1 keeps the red marker off the visible strip until MouseLocation is set.
            /// </summary>
            protected int mMouseLocation = -1;//鼠标当前位置

            /// <summary>
            /// Label box, moved to each major tick; its 28 pixel width bounds the label text along
            /// the strip.
            /// </summary>
            protected RectangleF RulerRect = new RectangleF(0, 0, 28, 18);//画刻线文字所用的画板
            protected Font mFont = new Font(new FontFamily("Times New Roman"), 11, FontStyle.Regular, GraphicsUnit.Pixel);
            protected SolidBrush mTextBrush = new SolidBrush(Color.Black);
            protected StringFormat mTextFormat = new StringFormat();
            protected Brush mRulerBrush = new SolidBrush(Color.Silver);
            protected Pen mScaleLinePen = new Pen(Color.Black);

            /// <summary>
            /// Static, so every strip in the process shares these values. They stay zero until
            /// InitRuler runs, and ShowRuler keeps OnPaint from looping with a zero gap before
            /// then.
            /// </summary>
            public static float RulerScale;//标尺画大刻度线的距离
            public static int ScaleValue;//标尺每个大刻度线代表的数值
            public static bool ShowRuler = false;

            /// <summary>
            /// 标尺起始位置
            /// </summary>
            public int RulerStartValue
            {
                set
                {
                    mRulerStartValue = value;
                }
                get
                {
                    return mRulerStartValue;
                }
            }

            public float StartLocation
            {
                set
                {
                    mStartLocation = value;
                }
                get
                {
                    return mStartLocation;
                }
            }

            public BaseRuler()
            {
                SetStyle(ControlStyles.DoubleBuffer, true);
                SetStyle(ControlStyles.UserPaint, true);
                SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            }
        }

        internal sealed class HorizontalRule : BaseRuler
        {
            /// <summary>
            /// Invalidates only the span between the old and new positions, widened by one pixel on
            /// each side. Moving from 10 to 30 repaints x 9 through 31, which erases the old red
            /// line and draws the new one.
            /// </summary>
            public int MouseLocation
            {
                set
                {
                    Rectangle rectToRefresh;
                    if (value > mMouseLocation)
                    {
                        rectToRefresh = new Rectangle(mMouseLocation - 1, 0, value - mMouseLocation + 2, Ruler.RulerWidth);
                    }
                    else
                    {
                        rectToRefresh = new Rectangle(value - 1, 0, mMouseLocation - value + 2, Ruler.RulerWidth);
                    }
                    mMouseLocation = value;
                    Invalidate(rectToRefresh);
                }
                get
                {
                    return mMouseLocation;
                }
            }

            public HorizontalRule()
            {
            }

            /// <summary>
            /// Draws a major tick from y 0 to 16 with its label every RulerScale pixels, from
            /// StartLocation until the strip's width, adding ScaleValue to the label at each step.
            /// </summary>
            protected override void OnPaint(PaintEventArgs e)
            {
                base.OnPaint(e);
                if (!BaseRuler.ShowRuler)
                {
                    return;
                }

                // Four short ticks split each gap into fifths; with RulerScale 50 they fall 10,
                // 20, 30 and 40 pixels after the major tick.
                float oneP = BaseRuler.RulerScale / 5;
                float twoP = 2 * BaseRuler.RulerScale / 5;
                float fourP = 3 * BaseRuler.RulerScale / 5;
                float fiveP = 4 * BaseRuler.RulerScale / 5;

                Graphics g = e.Graphics;
                int v = mRulerStartValue;
                float i = mStartLocation;
                while (i < Width)
                {
                    RulerRect.X = i;

                    g.DrawLine(mScaleLinePen, i, 16, i, 0);
                    g.DrawString(v.ToString(), mFont, mTextBrush, RulerRect, mTextFormat);
                    g.DrawLine(mScaleLinePen, i + oneP, 16, i + oneP, 11);
                    g.DrawLine(mScaleLinePen, i + twoP, 16, i + twoP, 11);
                    g.DrawLine(mScaleLinePen, i + fourP, 16, i + fourP, 11);
                    g.DrawLine(mScaleLinePen, i + fiveP, 16, i + fiveP, 11);


                    i = i + BaseRuler.RulerScale;
                    v += BaseRuler.ScaleValue;
                }
                //画鼠标指针
                g.DrawLine(new Pen(Color.Red), mMouseLocation, 16, mMouseLocation, 0);
            }
        }

        internal sealed class VerticalRule : BaseRuler
        {
            public int MouseLocation
            {
                set
                {
                    Rectangle rectToRefresh;
                    if (value > mMouseLocation)
                    {
                        rectToRefresh = new Rectangle(0, mMouseLocation - 1, Ruler.RulerWidth, value - mMouseLocation + 2);
                    }
                    else
                    {
                        rectToRefresh = new Rectangle(0, value - 1, Ruler.RulerWidth, mMouseLocation - value + 2);
                    }
                    mMouseLocation = value;
                    Invalidate(rectToRefresh);
                }
                get
                {
                    return mMouseLocation;
                }
            }

            public VerticalRule() : base()
            {}

            /// <summary>
            /// RotateTransform(-90) maps a drawn point (x, y) to screen (y, -x). Ticks are
            /// therefore laid along negative x, so i decreases as it moves down the screen, and the
            /// labels read bottom to top.
            /// </summary>
            protected override void OnPaint(PaintEventArgs e)
            {
                base.OnPaint(e);
                if (!BaseRuler.ShowRuler)
                {
                    return;
                }

                float oneP = BaseRuler.RulerScale / 5;
                float twoP = 2 * BaseRuler.RulerScale / 5;
                float fourP = 3 * BaseRuler.RulerScale / 5;
                float fiveP = 4 * BaseRuler.RulerScale / 5;

                Graphics g = e.Graphics;
                int v = mRulerStartValue;
                g.RotateTransform(-90);
                float i = mStartLocation;
                // Runs one gap past the bottom edge so the last partial tick is drawn.
                while (i > -this.Height - BaseRuler.RulerScale)
                {
                    RulerRect.X = i;

                    g.DrawLine(mScaleLinePen, i, 1, i, 17);
                    g.DrawString(v.ToString(), mFont, mTextBrush, RulerRect, mTextFormat);
                    g.DrawLine(mScaleLinePen, i + oneP, 11, i + oneP, 17);
                    g.DrawLine(mScaleLinePen, i + twoP, 11, i + twoP, 17);
                    g.DrawLine(mScaleLinePen, i + fourP, 11, i + fourP, 17);
                    g.DrawLine(mScaleLinePen, i + fiveP, 11, i + fiveP, 17);

                    i = i - BaseRuler.RulerScale;
                    v += BaseRuler.ScaleValue;
                }
                //画鼠标指针
                g.DrawLine(new Pen(Color.Red), -mMouseLocation, 1, -mMouseLocation, 17);
                // Restores the Graphics transform after the rotated drawing.
                g.ResetTransform();
            }
        }
    }

    /// <summary>
    /// Which strips to show; None is zero, the rest follow in order, and Ruler defaults to Both.
    /// </summary>
    public enum Rulers
    {
        None = 0,
        Both,
        Horizontal,
        Vertical
    }
}
