// Stand-in for the third-party Garnebex FlowChart control (Garnebex.IBuilder.UI.FlowChart.*), written from the callers
// in this repository: a scrollable, zoomable drawing of nodes (an image with a caption) and connections. Nodes are
// selected by a click (Ctrl adds to the selection) and moved by dragging; Delete removes the selected nodes, asking
// NodeDeleting first. Nodes raise their own mouse events and show their hint as a tool tip. SaveImage writes the
// whole drawing to an image file.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using Garnebex.IBuilder.UI.FlowChart.Delegates;
using Garnebex.IBuilder.UI.FlowChart.Nodes;
using Garnebex.UI.GraphLib;
using Garnebex.UI.GraphLib.Basic;
using Garnebex.UI.GraphLib.Connections;
using Garnebex.UI.GraphLib.Delegates;
using Garnebex.UI.GraphLib.Interface;
using Garnebex.UI.GraphLib.Shapes;

namespace Garnebex.UI.GraphLib
{
    /// <summary>Layout services of a graph control.</summary>
    public class Graph
    {
        readonly Garnebex.IBuilder.UI.FlowChart.FlowChart chart;

        internal Graph(Garnebex.IBuilder.UI.FlowChart.FlowChart chart)
        {
            this.chart = chart;
        }

        /// <summary>Fits the scroll area of the control to the shapes it shows.</summary>
        public void AdjustControl1()
        {
            chart.AdjustScrollArea();
        }
    }
}

namespace Garnebex.IBuilder.UI.FlowChart.Structon
{
    /// <summary>A gradient fill description; the code only stores it.</summary>
    public class LinearGradient
    {
    }
}

namespace Garnebex.IBuilder.UI.FlowChart.Delegates
{
    public class NodeCancelEventArgs : CancelEventArgs
    {
        public NodeCancelEventArgs(Node node)
        {
            Node = node;
        }

        public Node Node { get; private set; }
    }

    public delegate void NodeCancelEventHandler(object sender, NodeCancelEventArgs e);
}

namespace Garnebex.IBuilder.UI.FlowChart.Nodes
{
    /// <summary>A node of a flow chart, with its own mouse events.</summary>
    public abstract class Node : Shape
    {
        public event MouseEventHandler MouseDown;
        public event MouseEventHandler MouseUp;
        public event EventHandler MouseEnter;
        public event EventHandler MouseLeave;

        public string Text { get; set; }
        public Font Font { get; set; }
        public bool ShowHint { get; set; }
        public string Hint { get; set; }

        internal void OnMouseDown(MouseEventArgs e)
        {
            if (MouseDown != null) MouseDown(this, e);
        }

        internal void OnMouseUp(MouseEventArgs e)
        {
            if (MouseUp != null) MouseUp(this, e);
        }

        internal void OnMouseEnter()
        {
            if (MouseEnter != null) MouseEnter(this, EventArgs.Empty);
        }

        internal void OnMouseLeave()
        {
            if (MouseLeave != null) MouseLeave(this, EventArgs.Empty);
        }
    }

    /// <summary>A node drawn as an image with its text below, inside the node's bounds.</summary>
    public class ImageNode : Node
    {
        public Image Image { get; set; }

        public override void Paint(Graphics g)
        {
            Rectangle r = Bounds;
            Font font = Font ?? Control.DefaultFont;
            int textHeight = string.IsNullOrEmpty(Text) ? 0 : (int)Math.Ceiling(g.MeasureString(Text, font).Height);
            Rectangle imageArea = new Rectangle(r.X, r.Y, r.Width, Math.Max(r.Height - textHeight, 1));
            if (Image != null)
            {
                float scale = Math.Min(1f, Math.Min((float)imageArea.Width / Image.Width, (float)imageArea.Height / Image.Height));
                int w = Math.Max(1, (int)(Image.Width * scale)), h = Math.Max(1, (int)(Image.Height * scale));
                g.DrawImage(Image, imageArea.X + (imageArea.Width - w) / 2, imageArea.Y + (imageArea.Height - h) / 2, w, h);
            }
            if (textHeight > 0)
            {
                using (StringFormat sf = new StringFormat())
                {
                    sf.Alignment = StringAlignment.Center;
                    sf.Trimming = StringTrimming.EllipsisCharacter;
                    sf.FormatFlags = StringFormatFlags.NoWrap;
                    g.DrawString(Text, font, Brushes.Black, new RectangleF(r.X - 20, r.Bottom - textHeight, r.Width + 40, textHeight), sf);
                }
            }
            if (Selected)
            {
                using (Pen p = new Pen(SystemColors.Highlight, 1))
                {
                    p.DashStyle = DashStyle.Dot;
                    g.DrawRectangle(p, r.X - 2, r.Y - 2, r.Width + 4, r.Height + 4);
                }
            }
        }
    }

    /// <summary>The nodes of a flow chart, in the order they were added.</summary>
    public class NodeCollection : IEnumerable<Node>
    {
        readonly List<Node> list = new List<Node>();

        public int Count
        {
            get { return list.Count; }
        }

        public Node this[int index]
        {
            get { return list[index]; }
        }

        internal List<Node> List
        {
            get { return list; }
        }

        public IEnumerator<Node> GetEnumerator()
        {
            return list.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return list.GetEnumerator();
        }
    }
}

namespace Garnebex.IBuilder.UI.FlowChart
{
    public class FlowChart : ScrollableControl, IGraphHost
    {
        readonly NodeCollection shapes = new NodeCollection();
        readonly List<Connection> connections = new List<Connection>();
        readonly Selection selection = new Selection();
        readonly Graph graph;
        readonly ToolTip toolTip = new ToolTip();
        int zoom = 100;
        Enum rulers;
        Color rulerColor = Color.LightGray;
        Node hovered;
        Node pressed;
        Point dragStart;
        bool dragging;

        public FlowChart()
        {
            graph = new Graph(this);
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint
                | ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
            AutoScroll = true;
            BackColor = Color.White;
        }

        public event NodeCancelEventHandler NodeDeleting;
        public event SecectChangeEventHandler SecectChange;
        public event ConnectionEventHandler ConnectionDeleted;

        public NodeCollection Shapes
        {
            get { return shapes; }
        }

        public List<Connection> Connections
        {
            get { return connections; }
        }

        public ISelection Selection
        {
            get { return selection; }
        }

        public Graph Graph
        {
            get { return graph; }
        }

        /// <summary>The drawing scale in percent.</summary>
        public int Zoom
        {
            get { return zoom; }
            set
            {
                if (value <= 0 || value == zoom) return;
                zoom = value;
                AdjustScrollArea();
                Invalidate();
            }
        }

        /// <summary>
        /// Which rulers are drawn: a value of the application's Garnebex.UI.Ruler.Rulers enum, where 0 means none,
        /// 1 both, 2 the horizontal and 3 the vertical one.
        /// </summary>
        public Enum Rulers
        {
            get { return rulers; }
            set
            {
                rulers = value;
                Invalidate();
            }
        }

        public Color RulerColor
        {
            get { return rulerColor; }
            set
            {
                rulerColor = value;
                Invalidate();
            }
        }

        int RulerMode
        {
            get { return rulers == null ? 0 : Convert.ToInt32(rulers); }
        }

        int RulerWidth(bool horizontal)
        {
            int m = RulerMode;
            return (m == 1 || m == (horizontal ? 2 : 3)) ? 18 : 0;
        }

        public void AddNode(Node node)
        {
            if (node.Host == this) return;
            node.Host = this;
            shapes.List.Add(node);
            AdjustScrollArea();
            Invalidate();
        }

        public Connection AddConnection(Connector from, Connector to)
        {
            Connection c = new Connection(from, to);
            c.Host = this;
            connections.Add(c);
            Invalidate();
            return c;
        }

        void IGraphHost.SetSelected(Target target, bool value)
        {
            Shape shape = target as Shape;
            if (shape != null)
            {
                if (value) selection.Add(shape);
                else selection.Remove(shape);
            }
            target.SetSelected(value);
            if (SecectChange != null) SecectChange(this, new SelectChangeEventArgs(target, value));
            Invalidate();
        }

        void IGraphHost.Delete(Target target)
        {
            Node node = target as Node;
            if (node != null)
            {
                if (!shapes.List.Contains(node)) return;
                NodeCancelEventArgs e = new NodeCancelEventArgs(node);
                if (NodeDeleting != null) NodeDeleting(this, e);
                if (e.Cancel) return;
                foreach (Connection c in connections.ToArray())
                    if (c.From.Owner == node || c.To.Owner == node) c.Delete();
                if (node.Selected) node.Selected = false;
                shapes.List.Remove(node);
                if (hovered == node) hovered = null;
                if (pressed == node) pressed = null;
                node.Host = null;
            }
            Connection connection = target as Connection;
            if (connection != null && connections.Remove(connection))
            {
                connection.Host = null;
                if (ConnectionDeleted != null) ConnectionDeleted(this, new ConnectionEventArgs(connection));
            }
            Invalidate();
        }

        void IGraphHost.Invalidate()
        {
            Invalidate();
        }

        Rectangle Extent()
        {
            Rectangle r = Rectangle.Empty;
            foreach (Node n in shapes)
                r = r.IsEmpty ? n.Bounds : Rectangle.Union(r, n.Bounds);
            return r;
        }

        internal void AdjustScrollArea()
        {
            Rectangle r = Extent();
            AutoScrollMinSize = r.IsEmpty ? Size.Empty
                : new Size((r.Right + 60) * zoom / 100 + RulerWidth(false), (r.Bottom + 60) * zoom / 100 + RulerWidth(true));
        }

        /// <summary>Converts a control point to graph coordinates.</summary>
        Point ToGraph(Point p)
        {
            return new Point((p.X - AutoScrollPosition.X - RulerWidth(false)) * 100 / zoom,
                (p.Y - AutoScrollPosition.Y - RulerWidth(true)) * 100 / zoom);
        }

        Node NodeAt(Point graphPoint)
        {
            for (int i = shapes.Count - 1; i >= 0; i--)
                if (shapes[i].HitTest(graphPoint)) return shapes[i];
            return null;
        }

        Connection ConnectionAt(Point graphPoint)
        {
            foreach (Connection c in connections)
                if (c.HitTest(graphPoint)) return c;
            return null;
        }

        void ClearSelection()
        {
            while (selection.Shapes.Count > 0) selection.Shapes[0].Selected = false;
            foreach (Connection c in connections)
                if (c.Selected) c.Selected = false;
        }

        void Draw(Graphics g, Point offset, int scale)
        {
            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.TranslateTransform(offset.X, offset.Y);
            g.ScaleTransform(scale / 100f, scale / 100f);
            foreach (Connection c in connections) c.Paint(g, Font);
            foreach (Node n in shapes) n.Paint(g);
            g.ResetTransform();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            int rw = RulerWidth(false), rh = RulerWidth(true);
            Draw(e.Graphics, new Point(AutoScrollPosition.X + rw, AutoScrollPosition.Y + rh), zoom);
            if (rh > 0 || rw > 0)
            {
                using (Brush b = new SolidBrush(rulerColor))
                {
                    if (rh > 0) e.Graphics.FillRectangle(b, 0, 0, ClientSize.Width, rh);
                    if (rw > 0) e.Graphics.FillRectangle(b, 0, 0, rw, ClientSize.Height);
                }
                for (int v = 0; v < 10000; v += 50)
                {
                    int px = v * zoom / 100 + AutoScrollPosition.X + rw, py = v * zoom / 100 + AutoScrollPosition.Y + rh;
                    if (rh > 0 && px >= rw && px < ClientSize.Width) e.Graphics.DrawLine(Pens.Gray, px, rh - 6, px, rh);
                    if (rw > 0 && py >= rh && py < ClientSize.Height) e.Graphics.DrawLine(Pens.Gray, rw - 6, py, rw, py);
                }
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            Focus();
            base.OnMouseDown(e);
            Point p = ToGraph(e.Location);
            Node node = NodeAt(p);
            if (node != null)
            {
                if ((ModifierKeys & Keys.Control) != 0)
                    node.Selected = !node.Selected;
                else if (!node.Selected)
                {
                    ClearSelection();
                    node.Selected = true;
                }
                pressed = node;
                dragStart = p;
                dragging = e.Button == MouseButtons.Left;
                node.OnMouseDown(new MouseEventArgs(e.Button, e.Clicks, p.X, p.Y, e.Delta));
                return;
            }
            Connection c = ConnectionAt(p);
            ClearSelection();
            if (c != null) c.Selected = true;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            Point p = ToGraph(e.Location);
            if (dragging && pressed != null && e.Button == MouseButtons.Left)
            {
                int dx = p.X - dragStart.X, dy = p.Y - dragStart.Y;
                if (dx != 0 || dy != 0)
                {
                    foreach (Shape s in selection.Shapes)
                        s.Location = new Point(Math.Max(0, s.Location.X + dx), Math.Max(0, s.Location.Y + dy));
                    dragStart = p;
                    AdjustScrollArea();
                }
                return;
            }
            Node node = NodeAt(p);
            if (node != hovered)
            {
                if (hovered != null) hovered.OnMouseLeave();
                hovered = node;
                toolTip.SetToolTip(this, node != null && node.ShowHint ? node.Hint : null);
                if (node != null) node.OnMouseEnter();
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            Node node = pressed;
            pressed = null;
            dragging = false;
            if (node != null)
            {
                Point p = ToGraph(e.Location);
                node.OnMouseUp(new MouseEventArgs(e.Button, e.Clicks, p.X, p.Y, e.Delta));
            }
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            if (hovered != null) hovered.OnMouseLeave();
            hovered = null;
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.KeyCode == Keys.Delete)
            {
                foreach (Shape s in new List<Shape>(selection.Shapes)) s.Delete();
                e.Handled = true;
            }
        }

        protected override bool IsInputKey(Keys keyData)
        {
            return keyData == Keys.Delete || base.IsInputKey(keyData);
        }

        /// <summary>Writes the whole drawing at the current zoom; the format follows the file extension.</summary>
        public void SaveImage(string fileName)
        {
            Rectangle r = Extent();
            int w = Math.Max(1, (r.Right + 40) * zoom / 100), h = Math.Max(1, (r.Bottom + 40) * zoom / 100);
            using (Bitmap bmp = new Bitmap(w, h))
            {
                using (Graphics g = Graphics.FromImage(bmp))
                {
                    g.Clear(BackColor);
                    if (BackgroundImage != null) g.DrawImage(BackgroundImage, 0, 0, w, h);
                    Draw(g, Point.Empty, zoom);
                }
                string ext = Path.GetExtension(fileName).ToLowerInvariant();
                ImageFormat format = ext == ".bmp" ? ImageFormat.Bmp : ext == ".jpg" || ext == ".jpeg" ? ImageFormat.Jpeg : ImageFormat.Png;
                bmp.Save(fileName, format);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) toolTip.Dispose();
            base.Dispose(disposing);
        }
    }
}
