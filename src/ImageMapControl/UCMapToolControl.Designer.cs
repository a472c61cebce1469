using System;
using System.ComponentModel;
using System.Windows.Forms;
using PictureButton;

namespace ImageMapControl
{
    public partial class UCMapToolControl : PictureBox
    {
        private IContainer components;
        private Timer vtimer = new Timer();
        private Timer htimer = new Timer();
        private bool isHAdd = true;
        private bool isVAdd = true;

        private readonly int changeValue = 5;

        private int vvalue = 50;
        private int hvalue = 50;
        private double maxZoom = 10.0;
        private double currZoon = 1.0;

        public UCMapToolControl()
        {
            InitializeComponent();
            vtimer.Tick += vtimer_Tick;
            htimer.Tick += htimer_Tick;

            zoonHeight = (panZoon.Height - this.pbZoon.Height) / Math.Log(maxZoom, 1.1);
        }

        private void htimer_Tick(object sender, EventArgs e)
        {
            if (isHAdd)
            {
                if (hvalue < 100 && IsCapture(pbRight))
                {
                    HValue += changeValue;
                }
                else
                {
                htimer.Stop();
            }
            }
            else
            {
                if (hvalue > 0 && IsCapture(pbLeft))
                {
                    HValue -= changeValue;
                }
                else
                {
                htimer.Stop();
            }

            }
        }

        bool IsCapture(Control c)
        {
            return c.Parent.RectangleToScreen(c.Bounds).Contains(MousePosition);
        }

        void vtimer_Tick(object sender, EventArgs e)
        {

            if (isVAdd)
            {
                if (vvalue < 100 && IsCapture(pbButtom))
                {
                    VValue += changeValue;
                }
                else
                {
                vtimer.Stop();
            }
            }
            else
            {
                if (vvalue > 0 && IsCapture(pbTop))
                {
                    VValue -= changeValue;
                }
                else
                {
                vtimer.Stop();
            }

            }



        }



        public event EventHandler HValueChanged;
        public event EventHandler VValueChanged;

        public int VValue
        {
            get
            {
                return vvalue;
            }
            set
            {
                int oldValue = vvalue;
                vvalue = value;
                if (vvalue < 0)
                {
                    vvalue = 0;
                }
                else if (vvalue > 100)
                {
                    vvalue = 100;
                }
                if (vvalue == 0)
                {
                    pbTop.Enabled = false;
                    pbButtom.Enabled = true;
                }
                else if (vvalue == 100)
                {
                    pbButtom.Enabled = false;
                    pbTop.Enabled = true;
                }
                else
                {
                    pbButtom.Enabled = true;
                    pbTop.Enabled = true;
                }
                if (vvalue != oldValue)
                {
                    VValueChanged?.Invoke(this, new EventArgs());
                }
            }
        }
        public int HValue
        {
            get
            {
                return hvalue;
            }
            set
            {
                int oldValue = hvalue;
                hvalue = value;
                if (hvalue < 0)
                {
                    hvalue = 0;
                }
                else if (hvalue > 100)
                {
                    hvalue = 100;
                }
                if (hvalue == 0)
                {
                    pbLeft.Enabled = false;
                    pbRight.Enabled = true;
                }
                else if (hvalue == 100)
                {
                    pbRight.Enabled = false;
                    pbLeft.Enabled = true;
                }
                else
                {
                    pbLeft.Enabled = true;
                    pbRight.Enabled = true;
                }
                if (hvalue != oldValue)
                {
                    HValueChanged?.Invoke(this, new EventArgs());
                }
            }
        }

        private void pbTop_MouseDown(object sender, MouseEventArgs e)
        {
            isVAdd = false;
            vtimer.Start();
        }

        private void pbButtom_MouseDown(object sender, MouseEventArgs e)
        {
            isVAdd = true;
            vtimer.Start();
        }

        private void pbLeft_MouseDown(object sender, MouseEventArgs e)
        {
            isHAdd = false;
            htimer.Start();
        }

        private void pbRight_MouseDown(object sender, MouseEventArgs e)
        {
            isHAdd = true;
            htimer.Start();
        }

        private void pbTop_MouseUp(object sender, MouseEventArgs e)
        {
            if (vtimer.Enabled)
            {
                vtimer.Stop();
            }
        }

        private void pbLeft_MouseUp(object sender, MouseEventArgs e)
        {
            if (htimer.Enabled)
            {
                htimer.Stop();
            }
        }


        public double MaxZoom
        {
            get
            {
                return maxZoom;
            }
            set
            {
                maxZoom = value;
                zoonHeight = (panZoon.Height - this.pbZoon.Height) / Math.Log(maxZoom, 1.1);
            }
        }

        private double zoonHeight;

        public double CurrZoon
        {
            get
            {
                return currZoon;
            }
            set
            {
                double oldValue = currZoon;
                this.currZoon = value;
                if (this.currZoon > this.maxZoom)
                {
                    this.currZoon = maxZoom;
                }
                if (this.currZoon < 1.1)
                {
                    this.currZoon = 1;
                    //重设值
                    vvalue = 50;
                    hvalue = 50;

                    pbTop.Enabled = false;
                    pbButtom.Enabled = false;
                    pbLeft.Enabled = false;
                    pbRight.Enabled = false;
                }
                else
                {
                    if (!pbTop.Enabled && vvalue > 0)
                    {
                        pbTop.Enabled = true;
                    }
                    if (!pbButtom.Enabled && vvalue < 100)
                    {
                        pbButtom.Enabled = true;
                    }
                    if (!pbLeft.Enabled && hvalue > 0)
                    {
                        pbLeft.Enabled = true;
                    }
                    if (!pbRight.Enabled && hvalue < 100)
                    {
                        pbRight.Enabled = true;
                    }

                }

                if (oldValue != currZoon)
                {
                    ZoonChanged?.Invoke(this, new EventArgs());
                }

                pbZoon.Top = 223 - (int)(zoonHeight * Math.Log(currZoon, 1.1));


            }


        }

        public event EventHandler ZoonChanged;
        public event EventHandler RefreshCmd;

        public void ZoonIn()
        {
            if (!this.Enabled)
            {
                return;
            }

            if (currZoon < maxZoom)
            {
                CurrZoon *= 1.1;
            }
            else
            {
                CurrZoon = maxZoom;
            }

        }

        public void ZoonOut()
        {
            if (!this.Enabled)
            {
                return;
            }

            if (currZoon == 1)
            {
                return;
            }
            else if (currZoon >= 1.1)
            {
                CurrZoon /= 1.1;
            }
            else
            {
                CurrZoon = 1;
            }

        }

        private void pbZoonIn_Click(object sender, EventArgs e)
        {
            ZoonIn();
        }

        private void pbZoomOut_Click(object sender, EventArgs e)
        {
            ZoonOut();
        }

        private bool mouseDown = false;

        private void pbZoon_MouseMove(object sender, MouseEventArgs e)
        {
            if (mouseDown && e.Button == MouseButtons.Left)
            {
                CurrZoon = Math.Pow(1.1, (223 - pbZoon.Top - e.Y) / zoonHeight);
            }
        }

        private void panZoon_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                CurrZoon = Math.Pow(1.1, (223 - e.Y - panZoon.Top) / zoonHeight);
            }
        }

        private void pbZoon_MouseDown(object sender, MouseEventArgs e)
        {
            mouseDown = true;
        }

        private void pbRefresh_Click(object sender, EventArgs e)
        {
            RefreshCmd?.Invoke(this, new EventArgs());
        }

        // 用于跟踪地图后重设值
        public void CorrectVvalueHvalue(int hval, int vval)
        {
            this.hvalue = hval;
            vvalue = vval;
        }

      

    }
}
