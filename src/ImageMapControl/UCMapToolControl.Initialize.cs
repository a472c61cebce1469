/*
 * Builds the control's picture buttons and zoom track, loading their images from resources and
 * wiring their mouse events to the pan and zoom handlers; Dispose frees the component container.
 */
using System.ComponentModel;
using System.Windows.Forms;
using PictureButton;

namespace ImageMapControl
{
    using System;
    using System.Drawing;
    using System.Drawing.Drawing2D;

    partial class UCMapToolControl
    {
       
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(UCMapToolControl));
            this.panZoon = new System.Windows.Forms.PictureBox();
            this.pbTop = new PictureButton.PictureButton();
            this.pbButtom = new PictureButton.PictureButton();
            this.pbLeft = new PictureButton.PictureButton();
            this.pbRight = new PictureButton.PictureButton();
            this.pbZoonIn = new PictureButton.PictureButton();
            this.pbZoomOut = new PictureButton.PictureButton();
            this.pbZoon = new PictureButton.PictureButton();
            this.pbRefresh = new PictureButton.PictureButton();
            ((System.ComponentModel.ISupportInitialize)(this.panZoon)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbTop)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbButtom)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbLeft)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbRight)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbZoonIn)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbZoomOut)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbZoon)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbRefresh)).BeginInit();
            this.SuspendLayout();
            //
            // panZoon
            //
            this.panZoon.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(44)))), ((int)(((byte)(143)))), ((int)(((byte)(198)))));
            this.panZoon.Cursor = System.Windows.Forms.Cursors.Hand;
            this.panZoon.Image = ((System.Drawing.Image)(resources.GetObject("panZoon.Image")));
            this.panZoon.Location = new System.Drawing.Point(24, 77);
            this.panZoon.Name = "panZoon";
            this.panZoon.Size = new System.Drawing.Size(9, 157);
            this.panZoon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.panZoon.TabIndex = 3;
            this.panZoon.TabStop = false;
            this.panZoon.MouseDown += new System.Windows.Forms.MouseEventHandler(this.panZoon_MouseDown);
            //
            // pbTop
            //
            this.pbTop.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pbTop.DisabledImage = ((System.Drawing.Image)(resources.GetObject("pbTop.DisabledImage")));
            this.pbTop.Enabled = false;
            this.pbTop.HotImage = ((System.Drawing.Image)(resources.GetObject("pbTop.HotImage")));
            this.pbTop.Image = ((System.Drawing.Image)(resources.GetObject("pbTop.Image")));
            this.pbTop.Location = new System.Drawing.Point(21, 1);
            this.pbTop.MouseDownImage = ((System.Drawing.Image)(resources.GetObject("pbTop.MouseDownImage")));
            this.pbTop.Name = "pbTop";
            this.pbTop.Size = new System.Drawing.Size(15, 15);
            this.pbTop.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pbTop.TabIndex = 4;
            this.pbTop.TabStop = false;
            this.pbTop.ToolTip = "";
            this.pbTop.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pbTop_MouseDown);
            this.pbTop.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pbTop_MouseUp);
            //
            // pbButtom
            //
            this.pbButtom.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pbButtom.DisabledImage = ((System.Drawing.Image)(resources.GetObject("pbButtom.DisabledImage")));
            this.pbButtom.Enabled = false;
            this.pbButtom.HotImage = ((System.Drawing.Image)(resources.GetObject("pbButtom.HotImage")));
            this.pbButtom.Image = ((System.Drawing.Image)(resources.GetObject("pbButtom.Image")));
            this.pbButtom.Location = new System.Drawing.Point(21, 39);
            this.pbButtom.MouseDownImage = ((System.Drawing.Image)(resources.GetObject("pbButtom.MouseDownImage")));
            this.pbButtom.Name = "pbButtom";
            this.pbButtom.Size = new System.Drawing.Size(15, 15);
            this.pbButtom.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pbButtom.TabIndex = 4;
            this.pbButtom.TabStop = false;
            this.pbButtom.ToolTip = "";
            this.pbButtom.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pbButtom_MouseDown);
            this.pbButtom.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pbTop_MouseUp);
            //
            // pbLeft
            //
            this.pbLeft.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pbLeft.DisabledImage = ((System.Drawing.Image)(resources.GetObject("pbLeft.DisabledImage")));
            this.pbLeft.Enabled = false;
            this.pbLeft.HotImage = ((System.Drawing.Image)(resources.GetObject("pbLeft.HotImage")));
            this.pbLeft.Image = ((System.Drawing.Image)(resources.GetObject("pbLeft.Image")));
            this.pbLeft.Location = new System.Drawing.Point(2, 20);
            this.pbLeft.MouseDownImage = ((System.Drawing.Image)(resources.GetObject("pbLeft.MouseDownImage")));
            this.pbLeft.Name = "pbLeft";
            this.pbLeft.Size = new System.Drawing.Size(15, 15);
            this.pbLeft.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pbLeft.TabIndex = 4;
            this.pbLeft.TabStop = false;
            this.pbLeft.ToolTip = "";
            this.pbLeft.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pbLeft_MouseDown);
            this.pbLeft.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pbLeft_MouseUp);
            //
            // pbRight
            //
            this.pbRight.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pbRight.DisabledImage = ((System.Drawing.Image)(resources.GetObject("pbRight.DisabledImage")));
            this.pbRight.Enabled = false;
            this.pbRight.HotImage = ((System.Drawing.Image)(resources.GetObject("pbRight.HotImage")));
            this.pbRight.Image = ((System.Drawing.Image)(resources.GetObject("pbRight.Image")));
            this.pbRight.Location = new System.Drawing.Point(40, 20);
            this.pbRight.MouseDownImage = ((System.Drawing.Image)(resources.GetObject("pbRight.MouseDownImage")));
            this.pbRight.Name = "pbRight";
            this.pbRight.Size = new System.Drawing.Size(15, 15);
            this.pbRight.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pbRight.TabIndex = 4;
            this.pbRight.TabStop = false;
            this.pbRight.ToolTip = "";
            this.pbRight.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pbRight_MouseDown);
            this.pbRight.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pbLeft_MouseUp);
            //
            // pbZoonIn
            //
            this.pbZoonIn.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pbZoonIn.DisabledImage = ((System.Drawing.Image)(resources.GetObject("pbZoonIn.DisabledImage")));
            this.pbZoonIn.HotImage = ((System.Drawing.Image)(resources.GetObject("pbZoonIn.HotImage")));
            this.pbZoonIn.Image = ((System.Drawing.Image)(resources.GetObject("pbZoonIn.Image")));
            this.pbZoonIn.Location = new System.Drawing.Point(21, 58);
            this.pbZoonIn.MouseDownImage = ((System.Drawing.Image)(resources.GetObject("pbZoonIn.MouseDownImage")));
            this.pbZoonIn.Name = "pbZoonIn";
            this.pbZoonIn.Size = new System.Drawing.Size(15, 15);
            this.pbZoonIn.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pbZoonIn.TabIndex = 4;
            this.pbZoonIn.TabStop = false;
            this.pbZoonIn.ToolTip = "";
            this.pbZoonIn.Click += new System.EventHandler(this.pbZoonIn_Click);
            //
            // pbZoomOut
            //
            this.pbZoomOut.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pbZoomOut.DisabledImage = ((System.Drawing.Image)(resources.GetObject("pbZoomOut.DisabledImage")));
            this.pbZoomOut.HotImage = ((System.Drawing.Image)(resources.GetObject("pbZoomOut.HotImage")));
            this.pbZoomOut.Image = ((System.Drawing.Image)(resources.GetObject("pbZoomOut.Image")));
            this.pbZoomOut.Location = new System.Drawing.Point(21, 238);
            this.pbZoomOut.MouseDownImage = ((System.Drawing.Image)(resources.GetObject("pbZoomOut.MouseDownImage")));
            this.pbZoomOut.Name = "pbZoomOut";
            this.pbZoomOut.Size = new System.Drawing.Size(15, 15);
            this.pbZoomOut.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pbZoomOut.TabIndex = 4;
            this.pbZoomOut.TabStop = false;
            this.pbZoomOut.ToolTip = "";
            this.pbZoomOut.Click += new System.EventHandler(this.pbZoomOut_Click);
            //
            // pbZoon
            //
            this.pbZoon.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pbZoon.DisabledImage = null;
            this.pbZoon.HotImage = null;
            this.pbZoon.Image = ((System.Drawing.Image)(resources.GetObject("pbZoon.Image")));
            this.pbZoon.Location = new System.Drawing.Point(21, 223);
            this.pbZoon.MouseDownImage = null;
            this.pbZoon.Name = "pbZoon";
            this.pbZoon.Size = new System.Drawing.Size(15, 9);
            this.pbZoon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pbZoon.TabIndex = 4;
            this.pbZoon.TabStop = false;
            this.pbZoon.ToolTip = "";
            this.pbZoon.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pbZoon_MouseMove);
            this.pbZoon.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pbZoon_MouseDown);
            //
            // pbRefresh
            //
            this.pbRefresh.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pbRefresh.DisabledImage = ((System.Drawing.Image)(resources.GetObject("pbRefresh.DisabledImage")));
            this.pbRefresh.HotImage = ((System.Drawing.Image)(resources.GetObject("pbRefresh.HotImage")));
            this.pbRefresh.Image = ((System.Drawing.Image)(resources.GetObject("pbRefresh.Image")));
            this.pbRefresh.Location = new System.Drawing.Point(21, 20);
            this.pbRefresh.MouseDownImage = ((System.Drawing.Image)(resources.GetObject("pbRefresh.MouseDownImage")));
            this.pbRefresh.Name = "pbRefresh";
            this.pbRefresh.Size = new System.Drawing.Size(15, 15);
            this.pbRefresh.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pbRefresh.TabIndex = 4;
            this.pbRefresh.TabStop = false;
            this.pbRefresh.ToolTip = "";
            this.pbRefresh.Click += new System.EventHandler(this.pbRefresh_Click);
            this.pbRefresh.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pbRight_MouseDown);
            this.pbRefresh.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pbLeft_MouseUp);
            //
            // UCMapToolControl
            //
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.pbRefresh);
            this.Controls.Add(this.pbRight);
            this.Controls.Add(this.pbZoomOut);
            this.Controls.Add(this.pbZoon);
            this.Controls.Add(this.pbZoonIn);
            this.Controls.Add(this.pbButtom);
            this.Controls.Add(this.pbLeft);
            this.Controls.Add(this.pbTop);
            this.Controls.Add(this.panZoon);
            this.Name = "UCMapToolControl";
            this.Size = new System.Drawing.Size(57, 254);
            ((System.ComponentModel.ISupportInitialize)(this.panZoon)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbTop)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbButtom)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbLeft)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbRight)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbZoonIn)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbZoomOut)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbZoon)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbRefresh)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.PictureBox panZoon;
        private PictureButton.PictureButton pbTop;
        private PictureButton.PictureButton pbButtom;
        private PictureButton.PictureButton pbLeft;
        private PictureButton.PictureButton pbRight;
        private PictureButton.PictureButton pbZoonIn;
        private PictureButton.PictureButton pbZoomOut;
        /// <summary>
        /// Its starting Top of 223 matches the base the zoom code subtracts from, placing zoom 1 at
        /// the track bottom.
        /// </summary>
        private PictureButton.PictureButton pbZoon;
        private PictureButton.PictureButton pbRefresh;
    }
}
