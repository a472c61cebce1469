/*
 * Base scroll area that a Ruler measures: auto scroll is on, and Ruler reads Scale (pixels per
 * ruler unit) and ZeroPosition (the pixel origin) to place and label ticks. Subclasses change the
 * protected fields and call DoRefreshRuler to make the attached Ruler recompute and repaint.
 */
namespace Garnebex.UI.Ruler
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    [ToolboxItem(false)]
    public class RulerDocument : ScrollableControl
    {
        internal event EventHandler RefreshRuler;

        public RulerDocument()
        {
            base.AutoScroll = true;
        }

        /// <summary>
        /// Does nothing while no Ruler is attached, because the event then has no handlers.
        /// </summary>
        protected void DoRefreshRuler()
        {
            if (this.RefreshRuler != null)
            {
                this.RefreshRuler(this, new EventArgs());
            }
        }

        /// <summary>
        /// Converts pixels to ruler units; Convert.ToInt32 rounds halves to even, so with Scale 2,
        /// 25 pixels gives 12.
        /// </summary>
        public int PointToRulerValue(float pv)
        {
            return Convert.ToInt32((float) (pv / this.mScale));
        }

        public float RulerValueToPoint(int v)
        {
            return (v * this.mScale);
        }

        [Browsable(false)]
        public virtual PointF ZeroPosition
        {
            get
            {
                return this.mZeroPosition;
            }
        }

        [Browsable(false)]
        public virtual float Scale
        {
            get
            {
                return this.mScale;
            }
        }

        /// <summary>
        /// The defaults make one ruler unit equal one pixel, with zero at the top-left.
        /// </summary>
        protected float mScale = 1f;
        protected PointF mZeroPosition = new PointF(0f, 0f);
    }
}
