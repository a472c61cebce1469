// Stand-in for the graph types of the third-party Garnebex GraphLib library (Garnebex.UI.GraphLib.*), written from
// the callers in this repository: selectable graph elements (Target), shapes with a top and a bottom connector,
// connections between connectors, the selection and the event types. The FlowChart control draws and edits them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using Garnebex.UI.GraphLib.Basic;
using Garnebex.UI.GraphLib.Connections;
using Garnebex.UI.GraphLib.Shapes;

namespace Garnebex.UI.GraphLib.Basic
{
    /// <summary>An element of a graph that can be selected and deleted.</summary>
    public abstract class Target : IDisposable
    {
        bool selected;

        /// <summary>The graph that shows this element; null until it is added.</summary>
        public IGraphHost Host { get; internal set; }

        public event EventHandler Select;
        public event EventHandler Unselect;

        /// <summary>Any object the caller keeps with the element.</summary>
        public object Data { get; set; }

        public virtual bool Selected
        {
            get { return selected; }
            set
            {
                if (selected == value) return;
                if (Host != null) Host.SetSelected(this, value);
                else SetSelected(value);
            }
        }

        /// <summary>Changes the state and raises Select or Unselect; called by the graph.</summary>
        public void SetSelected(bool value)
        {
            if (selected == value) return;
            selected = value;
            if (value)
            {
                if (Select != null) Select(this, EventArgs.Empty);
            }
            else if (Unselect != null) Unselect(this, EventArgs.Empty);
        }

        /// <summary>Removes the element from its graph.</summary>
        public virtual void Delete()
        {
            if (Host != null) Host.Delete(this);
        }

        public virtual void Dispose()
        {
        }
    }

    /// <summary>The point of a shape where connections start or end.</summary>
    public class Connector
    {
        public Connector(Shape owner, int index)
        {
            Owner = owner;
            Index = index;
        }

        public Shape Owner { get; private set; }

        /// <summary>The Data of the owning shape.</summary>
        public object Data
        {
            get { return Owner.Data; }
        }

        /// <summary>0 is the top middle of the shape, 1 the bottom middle.</summary>
        public int Index { get; private set; }

        public Point Location
        {
            get
            {
                Rectangle r = Owner.Bounds;
                return new Point(r.X + r.Width / 2, Index == 0 ? r.Top : r.Bottom);
            }
        }
    }

    /// <summary>What a graph control does for its elements.</summary>
    public interface IGraphHost
    {
        void SetSelected(Target target, bool selected);
        void Delete(Target target);
        void Invalidate();
    }
}

namespace Garnebex.UI.GraphLib.Shapes
{
    /// <summary>A shape placed on the graph, with a top (0) and a bottom (1) connector.</summary>
    public abstract class Shape : Target
    {
        Point location;
        Size size = new Size(64, 64);
        readonly Connector[] connectors;

        protected Shape()
        {
            connectors = new Connector[] { new Connector(this, 0), new Connector(this, 1) };
        }

        public Connector[] Connectors
        {
            get { return connectors; }
        }

        public Point Location
        {
            get { return location; }
            set
            {
                location = value;
                if (Host != null) Host.Invalidate();
            }
        }

        public Size Size
        {
            get { return size; }
            set
            {
                size = value;
                if (Host != null) Host.Invalidate();
            }
        }

        public Rectangle Bounds
        {
            get { return new Rectangle(location, size); }
        }

        /// <summary>Draws the shape in graph coordinates.</summary>
        public abstract void Paint(Graphics g);

        public virtual bool HitTest(Point p)
        {
            return Bounds.Contains(p);
        }
    }
}

namespace Garnebex.UI.GraphLib.Connections
{
    /// <summary>A line from one shape's connector to another's, with an optional label.</summary>
    public class Connection : Target
    {
        public Connection(Connector from, Connector to)
        {
            From = from;
            To = to;
            LineColor = Color.Black;
            LineStyle = DashStyle.Solid;
            LineWeight = 1;
            Text = "";
        }

        public Connector From { get; private set; }
        public Connector To { get; private set; }
        public Color LineColor { get; set; }
        DashStyle lineStyle;
        string text;

        /// <summary>A new style repaints the chart that holds the connection.</summary>
        public DashStyle LineStyle
        {
            get { return lineStyle; }
            set
            {
                lineStyle = value;
                if (Host != null) Host.Invalidate();
            }
        }

        public float LineWeight { get; set; }
        public bool ShowLabel { get; set; }

        /// <summary>A new label repaints the chart that holds the connection.</summary>
        public string Text
        {
            get { return text; }
            set
            {
                text = value;
                if (Host != null) Host.Invalidate();
            }
        }
        public Font Font { get; set; }

        public void Paint(Graphics g, Font defaultFont)
        {
            Point a = From.Location;
            Point b = To.Location;
            using (Pen pen = new Pen(Selected ? SystemColors.Highlight : LineColor, LineWeight))
            {
                pen.DashStyle = LineStyle;
                pen.CustomEndCap = new AdjustableArrowCap(4, 4);
                g.DrawLine(pen, a, b);
            }
            if (ShowLabel && !string.IsNullOrEmpty(Text))
            {
                Font f = Font ?? defaultFont;
                SizeF s = g.MeasureString(Text, f);
                PointF m = new PointF((a.X + b.X) / 2f - s.Width / 2, (a.Y + b.Y) / 2f - s.Height / 2);
                using (Brush back = new SolidBrush(Color.FromArgb(200, Color.White)))
                    g.FillRectangle(back, new RectangleF(m, s));
                using (Brush fore = new SolidBrush(LineColor))
                    g.DrawString(Text, f, fore, m);
            }
        }

        /// <summary>True when p lies within a few pixels of the line.</summary>
        public bool HitTest(Point p)
        {
            Point a = From.Location;
            Point b = To.Location;
            double dx = b.X - a.X, dy = b.Y - a.Y;
            double len2 = dx * dx + dy * dy;
            double t = len2 == 0 ? 0 : Math.Max(0, Math.Min(1, ((p.X - a.X) * dx + (p.Y - a.Y) * dy) / len2));
            double x = a.X + t * dx - p.X, y = a.Y + t * dy - p.Y;
            return x * x + y * y <= 16 + LineWeight * LineWeight;
        }
    }
}

namespace Garnebex.UI.GraphLib.Interface
{
    /// <summary>The selected shapes of a graph.</summary>
    public interface ISelection
    {
        bool Empty { get; }
        ShapeList Shapes { get; }
    }

    /// <summary>A list of shapes, in the order they were added.</summary>
    public class ShapeList : IEnumerable<Shape>
    {
        readonly List<Shape> list = new List<Shape>();

        public int Count
        {
            get { return list.Count; }
        }

        public Shape this[int index]
        {
            get { return list[index]; }
        }

        public bool Contains(Shape s)
        {
            return list.Contains(s);
        }

        public int IndexOf(Shape s)
        {
            return list.IndexOf(s);
        }

        internal void Add(Shape s)
        {
            if (!list.Contains(s)) list.Add(s);
        }

        internal bool Remove(Shape s)
        {
            return list.Remove(s);
        }

        public IEnumerator<Shape> GetEnumerator()
        {
            return list.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return list.GetEnumerator();
        }
    }

    public class Selection : ISelection
    {
        readonly ShapeList shapes = new ShapeList();

        public bool Empty
        {
            get { return shapes.Count == 0; }
        }

        public ShapeList Shapes
        {
            get { return shapes; }
        }

        public void Add(Shape s)
        {
            shapes.Add(s);
        }

        public bool Remove(Shape s)
        {
            return shapes.Remove(s);
        }
    }
}

namespace Garnebex.UI.GraphLib.Delegates
{
    public class SelectChangeEventArgs : EventArgs
    {
        public SelectChangeEventArgs(Target target, bool selected)
        {
            Target = target;
            Selected = selected;
        }

        public Target Target { get; private set; }
        public bool Selected { get; private set; }
    }

    public delegate void SecectChangeEventHandler(object sender, SelectChangeEventArgs e);

    public class ConnectionEventArgs : EventArgs
    {
        public ConnectionEventArgs(Connection connection)
        {
            Connection = connection;
        }

        public Connection Connection { get; private set; }
    }

    public delegate void ConnectionEventHandler(object sender, ConnectionEventArgs e);
}
