/*
 * Gives Ruler its design-time behavior: only RulerDocument controls can be dropped into it, and
 * the property grid shows this designer's Document and Size instead of the control's own.
 * Assigning a document first gives the outgoing one back the size, dock, location and anchor it
 * had before it was attached. It then saves the incoming document's layout and sizes it to the
 * ruler minus the 18 pixel strips. Size keeps the document in step when the ruler is resized at
 * design time.
 */
namespace Garnebex.UI.Ruler
{
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Windows.Forms.Design;

    public class RulerDesigner : ParentControlDesigner
    {
        /// <summary>
        /// Layout of the attached document from before it was attached, restored when it is swapped
        /// out.
        /// </summary>
        private DockStyle mDock;
        private AnchorStyles mAnchor;
        private Point mloc;
        private Size msize;
        private Control mParent;

        [DefaultValue((string) null), Category("Data"), Browsable(true), Description("Gets or sets the document associated with this ruler.")]
        public RulerDocument Document
        {
            set
            {
                Ruler component = this.Component as Ruler;
                RulerDocument document = component.Document;
                if (document != null)
                {
                    // Puts the outgoing document back where it was before the ruler took it.
                    document.Size = this.msize;
                    document.Dock = this.mDock;
                    document.Location = this.mloc;
                    document.Anchor = this.mAnchor;
                    if (this.mParent != null)
                    {
                        this.mParent.Controls.Add(document);
                    }
                    else
                    {
                        component.Controls.Add(document);
                    }
                }
                if (value != null)
                {
                    // Saved before component.Document changes the incoming document's dock and
                    // position.
                    this.msize = value.Size;
                    this.mDock = value.Dock;
                    this.mloc = value.Location;
                    this.mAnchor = value.Anchor;
                }
                component.Document = value;
                if (value != null)
                {
                    // 0x12 is 18, the same as Ruler.RulerWidth, so the document fills the space
                    // beside both strips.
                    value.Width = component.Size.Width - 0x12;
                    value.Height = component.Size.Height - 0x12;
                }
                component.Invalidate();
            }
            get
            {
                return (this.Component as Ruler).Document;
            }
        }

        public override bool CanParent(Control control)
        {
            // Only RulerDocument controls may be dropped into the ruler.
            return ((control is RulerDocument) && base.CanParent(control));
        }

        protected override void PreFilterProperties(IDictionary properties)
        {
            base.PreFilterProperties(properties);
            // Entries are removed before they are added because IDictionary.Add throws on an
            // existing key; the new descriptors target this designer, so grid edits run the
            // setters here.
            properties.Remove("Document");
            properties.Remove("Size");
            properties.Add("Document", TypeDescriptor.CreateProperty(typeof(RulerDesigner), "Document", typeof(RulerDocument), new Attribute[0]));
            properties.Add("Size", TypeDescriptor.CreateProperty(typeof(RulerDesigner), "Size",typeof(Size), new Attribute[0]));
        }

        [Category("Layout")]
        public Size Size
        {
            set
            {
                Ruler component = this.Component as Ruler;
                RulerDocument document = component.Document;
                component.Size = value;
                if (document != null)
                {
                    // Keeps the document 18 pixels (0x12) smaller on each axis than the ruler.
                    document.Size = new Size(value.Width - 0x12, value.Height - 0x12);
                }
            }
            get
            {
                return (this.Component as Ruler).Size;
            }
        }
        
    }
}
