// Stand-in for the third-party navigation pane MT.WindowsUI.NavigationPane (NavigateBar with NavigateBarButtons),
// written from its callers: an Outlook-style pane with a caption on top, the selected button's control in the
// middle and one button for each page stacked at the bottom. Clicking a button shows its control.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace MT.WindowsUI.NavigationPane
{
    /// <summary>A page of the pane: its caption, image and the control it shows.</summary>
    public class NavigateBarButton
    {
        public NavigateBarButton()
        {
            Caption = "";
        }

        public NavigateBarButton(string caption, Control relatedControl)
        {
            Caption = caption ?? "";
            RelatedControl = relatedControl;
        }

        public string Caption { get; set; }
        public Image Image { get; set; }
        public Control RelatedControl { get; set; }
        public object Tag { get; set; }
        public bool Selected { get; internal set; }
    }

    public class NavigateBarButtonEventArgs : EventArgs
    {
        public NavigateBarButtonEventArgs(NavigateBarButton button)
        {
            Button = button;
        }

        public NavigateBarButton Button { get; private set; }
    }

    public class NavigateBar : UserControl
    {
        const int ButtonHeight = 26;
        readonly List<NavigateBarButton> buttons = new List<NavigateBarButton>();
        readonly Label caption = new Label();
        readonly Panel content = new Panel();
        readonly Panel buttonPanel = new Panel();
        NavigateBarButton selected;

        public event EventHandler<NavigateBarButtonEventArgs> SelectedButtonChanged;

        public NavigateBar()
        {
            caption.Dock = DockStyle.Top;
            caption.Height = 22;
            caption.TextAlign = ContentAlignment.MiddleLeft;
            caption.BackColor = SystemColors.ActiveCaption;
            caption.ForeColor = SystemColors.ActiveCaptionText;
            caption.Font = new Font(Font, FontStyle.Bold);
            content.Dock = DockStyle.Fill;
            buttonPanel.Dock = DockStyle.Bottom;
            buttonPanel.Height = 0;
            Controls.Add(content);
            Controls.Add(buttonPanel);
            Controls.Add(caption);
        }

        public IList<NavigateBarButton> NavigateBarButtons
        {
            get { return buttons.AsReadOnly(); }
        }

        public void AddButton(NavigateBarButton button)
        {
            buttons.Add(button);
            Button b = new Button();
            b.Text = button.Caption;
            b.Image = button.Image;
            b.ImageAlign = ContentAlignment.MiddleLeft;
            b.TextAlign = ContentAlignment.MiddleLeft;
            b.FlatStyle = FlatStyle.Flat;
            b.Dock = DockStyle.Top;
            b.Height = ButtonHeight;
            b.Tag = button;
            b.Click += delegate { SelectedButton = button; };
            buttonPanel.Controls.Add(b);
            buttonPanel.Controls.SetChildIndex(b, 0);
            buttonPanel.Height = buttons.Count * ButtonHeight;
            if (selected == null) SelectedButton = button;
        }

        public NavigateBarButton SelectedButton
        {
            get { return selected; }
            set
            {
                if (value == selected || (value != null && !buttons.Contains(value))) return;
                if (selected != null) selected.Selected = false;
                selected = value;
                content.Controls.Clear();
                caption.Text = "";
                if (selected != null)
                {
                    selected.Selected = true;
                    caption.Text = selected.Caption;
                    if (selected.RelatedControl != null)
                    {
                        selected.RelatedControl.Dock = DockStyle.Fill;
                        content.Controls.Add(selected.RelatedControl);
                    }
                }
                if (SelectedButtonChanged != null) SelectedButtonChanged(this, new NavigateBarButtonEventArgs(selected));
            }
        }
    }
}
