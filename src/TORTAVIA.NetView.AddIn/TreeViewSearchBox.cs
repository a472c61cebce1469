/*
 * Attaches a SearchControl to a TreeView's parent and acts as its searchable source. One
 * constructor docks the box at the top; the other places it over the tree and shifts the tree
 * down.
 */
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop;
using ICSharpCode.SharpDevelop.Gui;

using System.Windows.Forms;

namespace TORTAVIA.NetView.AddIn
{
    public class TreeViewSearchBox : TreeViewSearchable
    {
        private TreeView tv;
        private SearchControl sc;

        public TreeViewSearchBox(TreeView tv)
        {
            this.tv = tv;

            sc = new SearchControl();
            sc.Searchable = this;
            sc.Dock = DockStyle.Top;

            // The tree must already have a parent here, or adding the control throws.
            tv.Parent.Controls.Add(sc);
        }

        public TreeViewSearchBox(TreeView tv,bool flag)
        {
            this.tv = tv;

            sc = new SearchControl();
            sc.Searchable = this;

            sc.Anchor =  AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            sc.Dock = DockStyle.None;
            sc.Left = tv.Left;
            sc.Top = tv.Top;
            sc.Width = tv.Width;
            // Example: a tree at Top 10 with Height 200 and a 20-pixel box becomes Height 180 at
            // Top 30, directly under the box.
            tv.Height = tv.Height - sc.Height;
            tv.Top = sc.Bottom;

            tv.Parent.Controls.Add(sc);
        }

        public override TreeView TreeView
        {
            get { return this.tv; }
        }
        public SearchControl SearchBox
        {
            get { return sc; }
        }
        public bool IsShowFilter
        {
            get { return sc.IsShowFiltration; }
            set { sc.IsShowFiltration = value; }
        }
    }
}
