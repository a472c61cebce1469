// Stand-in for the third-party PictureButton control (PictureButton.dll), written from its callers in
// src/ImageMapControl: a picture box that shows Image normally, HotImage under the mouse, MouseDownImage
// while pressed and DisabledImage when disabled (each falling back to Image), with a tool tip.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace PictureButton
{
    public class PictureButton : PictureBox
    {
        Image normalImage;
        Image hotImage;
        Image mouseDownImage;
        Image disabledImage;
        string toolTip = "";
        readonly ToolTip toolTipControl = new ToolTip();
        bool hot;
        bool pressed;

        [DefaultValue(null)]
        public new Image Image
        {
            get { return normalImage; }
            // Setting Image stores the normal-state picture and shows it only when no other state
            // applies, unlike PictureBox.Image, which is always the picture shown; a disabled
            // button with a DisabledImage keeps showing that picture.
            set { normalImage = value; ShowState(); }
        }

        [DefaultValue(null)]
        public Image HotImage
        {
            get { return hotImage; }
            set { hotImage = value; ShowState(); }
        }

        [DefaultValue(null)]
        public Image MouseDownImage
        {
            get { return mouseDownImage; }
            set { mouseDownImage = value; ShowState(); }
        }

        [DefaultValue(null)]
        public Image DisabledImage
        {
            get { return disabledImage; }
            set { disabledImage = value; ShowState(); }
        }

        [DefaultValue("")]
        public string ToolTip
        {
            get { return toolTip; }
            set
            {
                toolTip = value ?? "";
                toolTipControl.SetToolTip(this, toolTip);
            }
        }

        /// <summary>Shows the image of the current state; a missing state image falls back to Image.</summary>
        void ShowState()
        {
            Image image = normalImage;
            if (!Enabled)
                image = disabledImage ?? normalImage;
            else if (pressed)
                image = mouseDownImage ?? hotImage ?? normalImage;
            else if (hot)
                image = hotImage ?? normalImage;
            if (base.Image != image) base.Image = image;
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            ShowState();
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            hot = true;
            ShowState();
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            hot = false;
            pressed = false;
            ShowState();
            base.OnMouseLeave(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left) pressed = true;
            ShowState();
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            pressed = false;
            ShowState();
            base.OnMouseUp(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) toolTipControl.Dispose();
            base.Dispose(disposing);
        }
    }
}
