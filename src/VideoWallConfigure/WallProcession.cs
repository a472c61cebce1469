/*
 * Edits one local video wall as shapes on a GraphControl whose pixel size equals the wall's size,
 * so a shape's bounds are the screen's wall coordinates. Assigning Wall redraws every stored
 * screen and raises WallChanged. The mouse handlers let the user drag out a new screen on empty
 * space, and BeginQuickShape replaces all shapes with an even grid. Nothing reaches the wall's
 * screen list until SaveWall reconciles the shapes with the stored screens and saves them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using GraphLib.Collections;
using GraphLib.Shapes;
using GraphLib.UI;
using ICSharpCode.Core;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Utility;

namespace VideoWallConfigure
{
    /// <summary>
    /// 电视墙配置的流程：一面本地电视墙按实际坐标画在图形控件上，屏的位置即墙上的坐标。
    /// 新建、编辑、删除、保存墙，画屏、快速分屏、删除屏。
    /// </summary>
    internal class WallProcession
    {
        private GraphControl graphControl;
        private LocalScreenWall screenWall;
        /// <summary>
        /// 最近一次按下鼠标所在的屏
        /// </summary>
        private ScreenShape hitedScreen;
        private bool isUseDrawShape;
        private bool drawing;
        private Point drawStart;
        private Rectangle drawRect = Rectangle.Empty;

        /// <summary>
        /// 新建、编辑、删除了墙，或换了一面墙
        /// </summary>
        public event EventHandler WallChanged;

        public WallProcession(GraphControl graphControl)
        {
            this.graphControl = graphControl;
            graphControl.MouseDown += new MouseEventHandler(graphControl_MouseDown);
            graphControl.MouseMove += new MouseEventHandler(graphControl_MouseMove);
            graphControl.MouseUp += new MouseEventHandler(graphControl_MouseUp);
            graphControl.Paint += new PaintEventHandler(graphControl_Paint);
            // A shape whose Site is gone has been removed from the control, so the remembered hit
            // screen is dropped rather than left pointing at it.
            graphControl.ShapeDeleted += delegate { if (hitedScreen != null && hitedScreen.Site == null) hitedScreen = null; };
        }

        #region 属性
        /// <summary>
        /// 编辑的电视墙；设置后按墙重画所有屏
        /// </summary>
        public LocalScreenWall Wall
        {
            get
            {
                // Lazily creates an empty wall so callers never get null.
                if (screenWall == null)
                {
                    screenWall = new LocalScreenWall();
                }
                return screenWall;
            }
            set
            {
                screenWall = value;
                // The redraw comes before the event, so WallChanged listeners already see the
                // shapes of the new wall.
                RefleshWall();
                if (WallChanged != null)
                {
                    WallChanged(this, EventArgs.Empty);
                }
            }
        }

        public ShapeCollection Shapes
        {
            get { return graphControl.Shapes; }
        }

        public ScreenShape HitedScreen
        {
            get { return hitedScreen; }
        }

        /// <summary>
        /// 是否用鼠标在空白处画新屏
        /// </summary>
        public bool IsUseDrawShape
        {
            get { return isUseDrawShape; }
            set { isUseDrawShape = value; }
        }
        #endregion

        #region 画墙
        /// <summary>
        /// 图形控件的大小为墙的大小，每个屏画成一个 ScreenShape
        /// </summary>
        public void RefleshWall()
        {
            // Starts from an empty control so shapes never pile up across walls.
            this.DeleteAll();
            hitedScreen = null;
            LocalScreenWall wall = this.Wall;
            if (wall.IsNew)
            {
                // 还没有保存的墙没有屏
                graphControl.Size = new Size(Math.Max(wall.Width, 1), Math.Max(wall.Height, 1));
                return;
            }
            // Example: with width 0 and screens spanning 0–960 and 960–1920 across and 0–540 down,
            // the loop sets the wall to 1920 by 540. The computed size is written back to the wall
            // object itself.
            if (wall.Width <= 0 || wall.Height <= 0)
            {
                // 没有宽高的墙取各屏的最大右下角
                foreach (SingleScreen s in wall.Screens)
                {
                    wall.Width = Math.Max(wall.Width, s.Bounds.Right);
                    wall.Height = Math.Max(wall.Height, s.Bounds.Bottom);
                }
            }
            if (wall.Width <= 0 || wall.Height <= 0)
            {
                // 既没有宽高也没有屏：按面板的大小
                Size area = graphControl.Parent == null ? new Size(1024, 768) : graphControl.Parent.ClientSize;
                wall.Width = Math.Max(area.Width, 100);
                wall.Height = Math.Max(area.Height, 100);
            }
            graphControl.Size = new Size(Math.Max(wall.Width, 1), Math.Max(wall.Height, 1));
            foreach (SingleScreen s in wall.Screens)
            {
                ScreenShape shape = ScreenShape.NewScreenShape("", s, this);
                // The size is Right minus Left and Bottom minus Top, so the shape covers exactly
                // the stored bounds.
                graphControl.AddShape(shape, new PointF(s.Bounds.Left, s.Bounds.Top), new SizeF(s.Bounds.Right - s.Bounds.Left, s.Bounds.Bottom - s.Bounds.Top));
                shape.Screen = s;
            }
            graphControl.Invalidate();
        }

        private void graphControl_MouseDown(object sender, MouseEventArgs e)
        {
            // Recorded on every press, including null on empty space, so HitedScreen always
            // reflects the latest click.
            hitedScreen = graphControl.HitShape as ScreenShape;
            // A rubber-band screen starts only in draw mode, on empty space, with the left button,
            // and on a wall that is not new.
            if (isUseDrawShape && hitedScreen == null && e.Button == MouseButtons.Left && !Wall.IsNew)
            {
                drawing = true;
                drawStart = e.Location;
                drawRect = Rectangle.Empty;
            }
        }

        private void graphControl_MouseMove(object sender, MouseEventArgs e)
        {
            if (drawing)
            {
                // The old frame is invalidated two pixels larger, so the dashed outline, which
                // DrawRectangle paints one pixel past the width and height, is fully erased.
                graphControl.Invalidate(Rectangle.Inflate(drawRect, 2, 2));
                // Normalizes the corners so dragging in any direction works: from (200,150) to
                // (120,300) gives left 120, top 150, right 200, bottom 300, an 80 by 150 frame.
                drawRect = Rectangle.FromLTRB(Math.Min(drawStart.X, e.X), Math.Min(drawStart.Y, e.Y), Math.Max(drawStart.X, e.X), Math.Max(drawStart.Y, e.Y));
                // Clipped to the control so a new screen cannot extend past the wall.
                drawRect.Intersect(new Rectangle(Point.Empty, graphControl.Size));
                graphControl.Invalidate(Rectangle.Inflate(drawRect, 2, 2));
            }
        }

        private void graphControl_MouseUp(object sender, MouseEventArgs e)
        {
            if (drawing)
            {
                drawing = false;
                graphControl.Invalidate(Rectangle.Inflate(drawRect, 2, 2));
                // 太小的框当作误点
                if (drawRect.Width > 10 && drawRect.Height > 10)
                {
                    // Both sides must exceed 10 pixels, so an 8 by 50 frame is dropped.
                    AddScreen(drawRect);
                }
                drawRect = Rectangle.Empty;
            }
        }

        private void graphControl_Paint(object sender, PaintEventArgs e)
        {
            // Drawn only during a drag, and only when the frame has area.
            if (drawing && drawRect.Width > 0 && drawRect.Height > 0)
            {
                using (Pen pen = new Pen(Color.Blue, 1))
                {
                    pen.DashStyle = DashStyle.Dash;
                    e.Graphics.DrawRectangle(pen, drawRect);
                }
            }
        }

        private ScreenShape AddScreen(RectangleF rect)
        {
            // The shape is created without a SingleScreen. SaveWall later adds whatever Screen
            // such a shape holds.
            ScreenShape shape = ScreenShape.NewScreenShape("", null, this);
            graphControl.AddShape(shape, rect.Location, rect.Size);
            return shape;
        }

        /// <summary>
        /// 快速分屏：删除所有屏，按墙的行数和列数把整面墙等分
        /// </summary>
        public void BeginQuickShape()
        {
            LocalScreenWall wall = this.Wall;
            string text = MessageService.ShowInputBox(ResourceService.GetString("TORTAVIA.NetView.AddIns.ScreenWall.ScreenWallConfig"),
                "行数x列数", wall.Rows + "x" + wall.Columns);
            if (string.IsNullOrEmpty(text))
            {
                return;
            }
            // Lower-casing lets 'X' work, and '*' or ',' also separate the numbers; '2X3' yields 2
            // rows and 3 columns.
            string[] parts = text.ToLower().Split('x', '*', ',');
            int rows, cols;
            // Anything other than two positive integers, such as '2x', '0x3' or '2x3x4', leaves
            // the wall and its shapes untouched.
            if (parts.Length != 2 || !int.TryParse(parts[0].Trim(), out rows) || !int.TryParse(parts[1].Trim(), out cols) || rows < 1 || cols < 1)
            {
                return;
            }
            wall.Rows = rows;
            wall.Columns = cols;
            this.DeleteAll();
            // Cells divide the control's size, which RefleshWall set to the wall's size. For
            // example, 1920 by 1080 with 2 rows and 3 columns gives 640 by 540 cells, and the cell
            // at row 1, column 2 starts at (1280, 540).
            float w = graphControl.Width * 1.0f / cols;
            float h = graphControl.Height * 1.0f / rows;
            for (int r = 0; r < rows; r++)
            {
                for (int c = 0; c < cols; c++)
                {
                    AddScreen(new RectangleF(c * w, r * h, w, h));
                }
            }
            graphControl.Invalidate();
        }
        #endregion

        #region 删除屏
        public void DeleteSelected()
        {
            // Always deletes the first selected shape, so the loop ends only when each Delete
            // takes that shape out of the selection.
            while (this.graphControl.Selection.Shapes.Count > 0)
            {
                this.graphControl.Selection.Shapes[0].Delete();
            }
            this.graphControl.Invalidate();
        }

        public void DeleteAll()
        {
            // Same pattern over all shapes: each Delete must remove the shape from Shapes for the
            // loop to end.
            while (this.graphControl.Shapes.Count > 0)
            {
                this.graphControl.Shapes[0].Delete();
            }
            hitedScreen = null;
            this.graphControl.Invalidate();
        }
        #endregion

        #region 墙
        /// <summary>
        /// 新建的墙放在本地数据库路由的根局站下
        /// </summary>
        private Office RootOffice
        {
            get
            {
                // The database route's root office is used when a route exists; otherwise the
                // module manager's root office is used.
                if (ModuleManager.Instance.DBRoute != null)
                {
                    return (ModuleManager.Instance.DBRoute as Route).RootOffice;
                }
                return ModuleManager.Instance.RootOffice;
            }
        }

        public void CreateNewWall()
        {
            LocalScreenWall wall = new LocalScreenWall(RootOffice);
            // The wall becomes current only when the editor returns OK; a cancelled wall is
            // discarded.
            if (DefaultItemEditor.Show(wall) == DialogResult.OK)
            {
                this.Wall = wall;
            }
        }

        public void EditWall()
        {
            // New walls cannot be edited. Reassigning the same wall after OK forces a redraw and a
            // WallChanged.
            if (!Wall.IsNew && DefaultItemEditor.Show(Wall) == DialogResult.OK)
            {
                this.Wall = Wall;
            }
        }

        public void DeleteWall()
        {
            if (Wall.IsNew)
            {
                return;
            }
            if (MessageService.AskQuestion("确定要删除电视墙<" + Wall.Name + ">?"))
            {
                Wall.Delete();
                // Replaces the deleted wall with an empty one, which clears the drawing and raises
                // WallChanged.
                this.Wall = new LocalScreenWall();
            }
        }

        /// <summary>
        /// 把图形上的屏写回墙：删掉图形上已没有的屏，加入新画的屏，再保存
        /// </summary>
        public void SaveWall()
        {
            LocalScreenWall wall = this.Wall;
            List<SingleScreen> screens = new List<SingleScreen>();
            foreach (ScreenShape shape in this.Shapes)
            {
                screens.Add(shape.Screen);
            }
            // Iterates over a copy because the loop removes items from wall.Screens. A screen
            // without an ID was never stored, so it is only dropped from the list; one with an ID
            // goes through DeleteScreen.
            foreach (SingleScreen old in new List<SingleScreen>(wall.Screens))
            {
                if (!screens.Contains(old))
                {
                    if (string.IsNullOrEmpty(old.ID))
                    {
                        wall.Screens.Remove(old);
                    }
                    else
                    {
                        wall.DeleteScreen(old, false);
                    }
                }
            }
            // Screens from newly drawn shapes are appended, and screens already on the wall are
            // not added twice.
            foreach (SingleScreen s in screens)
            {
                if (!wall.Screens.Contains(s))
                {
                    wall.Screens.Add(s);
                }
            }
            // Everything is saved in one call, after the list has been reconciled.
            wall.SaveScreens();
            MessageService.ShowMessage(ResourceService.GetString("VideoWallConfigure.EditedMessage"));
        }
        #endregion
    }
}
