/*
 * A clickable tile that toggles a selected state, shows it through its background color and a
 * localized label, and raises StateChanged only when the state really changes. The temp field
 * holds the color to restore after hovering: mouse enter saves the current back color and shows
 * the hover color, mouse leave puts it back, and a state change refreshes temp so a click while
 * hovering is not undone on leave. Drawing writes the tile number and the selected or unselected
 * text near the center, on every paint and resize.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using ICSharpCode.Core;

namespace PatrolConfig
{
    class ViewPanel : Panel,IViewPanel
    {
        /// <summary>
        /// Stays -1 until the owner assigns NO; LayoutPanel gives each tile 1 to 16.
        /// </summary>
        private int m_NO = -1;
        private bool m_State = false;
        public event EventHandler StateChanged ;

        private Color m_HoverColor = Color.White;
        private Color temp = Color.White;
        private Color m_SelectedColor = Color.SkyBlue;
        private Color m_DefaultColor = Color.Gainsboro; 

        public ViewPanel()
        {
            this.BackColor = this.m_DefaultColor;
            this.BorderStyle = BorderStyle.FixedSingle;
        }

        protected virtual void OnStateChanged(EventArgs e)
        {
            // The color follows the new state, so this must run after m_State is written, as the
            // State setter does.
            this.BackColor = m_State ? this.m_SelectedColor : this.m_DefaultColor;
            // Refreshing temp here means a mouse leave after a click restores the new state's
            // color, not the one saved at mouse enter.
            temp = this.BackColor;
            EventHandler eh = this.StateChanged;
            if (eh != null)
            {
                eh(this, e);
            }
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            temp = this.BackColor;
            this.BackColor = this.m_HoverColor;
            this.Cursor = Cursors.Hand;
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            this.BackColor = temp;
            this.Cursor = Cursors.Default;
            base.OnMouseLeave(e);
        }

        protected override void OnClick(EventArgs e)
        {
            // Going through the State setter recolors the tile and raises StateChanged; each click
            // flips between selected and unselected.
            this.State = !this.State;
            base.OnClick(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Draw();
        }

        private void Draw()
        {
            // Clears the whole tile to BackColor before drawing the number and label.
            using (Graphics g = this.CreateGraphics())
            {
                g.Clear(this.BackColor);

                string NoStr = this.m_NO.ToString();
                Brush brush = new SolidBrush(this.ForeColor);

                // Width and Height are ints, so halving truncates first: Width 101, Height 80 and
                // font size 9 give x = 50 - 9 = 41 and y = 40 - 9 - 2 = 29.
                float x = this.Width / 2 - this.Font.Size;
                float y = this.Height / 2 - this.Font.Size - 2;

                g.DrawString(NoStr, this.Font, brush, 
                             new PointF(x, y));

                // Both labels are looked up by key on every draw.
                string str1 = ResourceService.GetString("TORTAVIA.NetView.AddIn.SixteenVideo.Dependency.Patrol.Selected");
                string str2 = ResourceService.GetString("TORTAVIA.NetView.AddIn.SixteenVideo.Dependency.Patrol.Unselected");

                // The label starts two font sizes left of center on the vertical midline, just
                // below the number.
                g.DrawString((this.State ? str1 : str2),
                             this.Font,
                             brush,
                             new PointF(this.Width/2-2*this.Font.Size,
                                        this.Height/2));
            }
        }

        protected override void OnSizeChanged(EventArgs e)
        {
			base.OnSizeChanged(e);			
            // Redraws at the new size so the text is placed against the new center.
            Draw();
        }

        #region IViewPanel 成员

        public int NO
        {
            get
            {
                return this.m_NO ;
            }
            set
            {
                this.m_NO = value;
            }
        }

        /// <summary>
        /// Hidden from the designer's property grid; the default matches m_State's initial false.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.DefaultValue(false)]
        public bool State
        {
            get
            {
                return this.m_State;
            }
            set
            {
                // Setting the current value again does nothing, so no recolor and no event.
                if (this.m_State != value)
                {
                    this.m_State = value;
                    this.OnStateChanged(EventArgs.Empty);
                }
            }
        }

        [System.ComponentModel.Browsable(true)]
        public Color HoverColor 
        {
            set
            {
                this.m_HoverColor = value;
            }
            get
            {
                return m_HoverColor;
            }
        }

        [System.ComponentModel.Browsable(true)]
        public Color SelectedColor 
        {
            set
            {
                this.m_SelectedColor = value;
                // The new color shows at once only while selected; otherwise it applies at the
                // next selection.
                if (m_State)
                    this.BackColor = this.m_SelectedColor;
            }
            get
            {
                return this.m_SelectedColor;
            }
        }

        [System.ComponentModel.Browsable(true)]
        public Color DefaultColor 
        {
            set
            {
                this.m_DefaultColor = value;
                // Mirrors SelectedColor: applied at once only while the tile is unselected.
                if (!this.m_State)
                    this.BackColor = this.m_DefaultColor;
            }
            get
            {
                return this.m_DefaultColor;
            }
        }
        #endregion
    }
}
