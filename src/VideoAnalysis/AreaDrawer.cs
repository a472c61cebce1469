/*
 * Draws selection outlines onto a supplied Graphics with a supplied Pen, taking the drag start and
 * end either as Points or as four ints. DrawSelection and DrawRectangleSelection classify the drag
 * with DrawingDirection and then stroke four separate edges with DrawLine, DrawLineSelection
 * strokes one segment, and the DrawRectangle overloads normalise the corners into a Rectangle for
 * a single Graphics.DrawRectangle call. The class holds no fields, so each call depends only on
 * its arguments.
 */
using System;

using System.Drawing;
using System.Windows.Forms;

namespace VideoAnalysis
{
    public class AreaDrawer
    {
        /// <summary>
        /// Directions are named in screen coordinates, where Y grows downward, so an end point with
        /// a smaller Y than the start lies above it and counts as Top.
        /// </summary>
        private enum Direction
        {
            TopLeft,
            TopRight,
            BottomLeft,
            BottomRight
        }

        /// <summary>
        /// 区域绘制方向
        /// </summary>
        /// <param name="startPoint">起始点</param>
        /// <param name="endPoint">结束点</param>
        /// <returns></returns>
        private static Direction DrawingDirection(Point startPoint, Point endPoint)
        {
            //左上
            if (startPoint.X > endPoint.X && startPoint.Y > endPoint.Y)
            {
                // Comparisons are strict, so a drag with equal X or equal Y fails the first three
                // tests and is classed BottomRight; for example start (10,10) and end (10,5) gives
                // BottomRight although the end is above.
                return Direction.TopLeft;
            }
            //右上
            if (startPoint.X < endPoint.X && startPoint.Y > endPoint.Y)
            {
                return Direction.TopRight;
            }
            //左下
            if (startPoint.X > endPoint.X && startPoint.Y < endPoint.Y)
            {
                return Direction.BottomLeft;
            }
            //右下
            return Direction.BottomRight;
        }

        /// <summary>
        /// Same classification as the Point overload, taking the coordinates as separate ints so
        /// DrawRectangleSelection need not build Points.
        /// </summary>
        private static Direction DrawingDirection(int xOfStartPoint, int yOfStartPoint, int xOfEndPoint, int yOfEndPoint)
        {
            //左上
            if (xOfStartPoint > xOfEndPoint && yOfStartPoint > yOfEndPoint)
            {
                return Direction.TopLeft;
            }
            //右上
            if (xOfStartPoint < xOfEndPoint && yOfStartPoint > yOfEndPoint)
            {
                return Direction.TopRight;
            }
            //左下
            if (xOfStartPoint > xOfEndPoint && yOfStartPoint < yOfEndPoint)
            {
                return Direction.BottomLeft;
            }
            //右下
            return Direction.BottomRight;
        }

        /// <summary>
        /// Every case strokes the same four edges, the verticals at start X and end X and the
        /// horizontals at start Y and end Y; only the drawing order differs between the top and
        /// bottom cases, so the outline is identical whichever way the user drags.
        /// </summary>
        public static void DrawSelection(Graphics g, Pen p, Point startPoint, Point endPoint)
        {
            // A click with no movement draws nothing; if only one coordinate matches, the four
            // lines still run and the outline collapses to one segment, e.g. start (10,10) and end
            // (10,30) draw both verticals at X 10.
            if (startPoint.X == endPoint.X && startPoint.Y == endPoint.Y) return;

            switch (DrawingDirection(startPoint, endPoint))
            {
                case Direction.TopLeft:

                    g.DrawLine(p, startPoint.X, startPoint.Y, startPoint.X, endPoint.Y);
                    g.DrawLine(p, startPoint.X, startPoint.Y, endPoint.X, startPoint.Y);
                    g.DrawLine(p, startPoint.X, endPoint.Y, endPoint.X, endPoint.Y);
                    g.DrawLine(p, endPoint.X, startPoint.Y, endPoint.X, endPoint.Y); 
                    break;

                case Direction.TopRight:

                    g.DrawLine(p, startPoint.X, startPoint.Y, startPoint.X, endPoint.Y);
                    g.DrawLine(p, startPoint.X, startPoint.Y, endPoint.X, startPoint.Y);
                    g.DrawLine(p, startPoint.X, endPoint.Y, endPoint.X, endPoint.Y);
                    g.DrawLine(p, endPoint.X, startPoint.Y, endPoint.X, endPoint.Y); 
                    break;

                case Direction.BottomLeft:

                    g.DrawLine(p, startPoint.X, startPoint.Y, endPoint.X, startPoint.Y);
                    g.DrawLine(p, startPoint.X, startPoint.Y, startPoint.X, endPoint.Y);
                    g.DrawLine(p, endPoint.X, startPoint.Y, endPoint.X, endPoint.Y);
                    g.DrawLine(p, startPoint.X, endPoint.Y, endPoint.X, endPoint.Y); 
                    break;

                case Direction.BottomRight:

                    g.DrawLine(p, startPoint.X, startPoint.Y, endPoint.X, startPoint.Y);
                    g.DrawLine(p, startPoint.X, startPoint.Y, startPoint.X, endPoint.Y);
                    g.DrawLine(p, endPoint.X, startPoint.Y, endPoint.X, endPoint.Y);
                    g.DrawLine(p, startPoint.X, endPoint.Y, endPoint.X, endPoint.Y); 
                    break;
                    
                default:
                    break;
            }

        }

        /// <summary>
        /// Int counterpart of DrawSelection, with the same four edges and the same early return for
        /// coincident points.
        /// </summary>
        public static void DrawRectangleSelection(Graphics g, Pen p, int xOfStartPoint, int yOfStartPoint, int xOfEndPoint, int yOfEndPoint)
        {
            if (xOfStartPoint == xOfEndPoint && yOfStartPoint == yOfEndPoint) return;        

            switch (DrawingDirection(xOfStartPoint, yOfStartPoint, xOfEndPoint, yOfEndPoint))
            {
                case Direction.TopLeft:

                    g.DrawLine(p, xOfStartPoint, yOfStartPoint, xOfStartPoint, yOfEndPoint);
                    g.DrawLine(p, xOfStartPoint, yOfStartPoint, xOfEndPoint, yOfStartPoint);
                    g.DrawLine(p, xOfStartPoint, yOfEndPoint, xOfEndPoint, yOfEndPoint);
                    g.DrawLine(p, xOfEndPoint, yOfStartPoint, xOfEndPoint, yOfEndPoint);                    
                    break;

                case Direction.TopRight:

                    g.DrawLine(p, xOfStartPoint, yOfStartPoint, xOfStartPoint, yOfEndPoint);
                    g.DrawLine(p, xOfStartPoint, yOfStartPoint, xOfEndPoint, yOfStartPoint);
                    g.DrawLine(p, xOfStartPoint, yOfEndPoint, xOfEndPoint, yOfEndPoint);
                    g.DrawLine(p, xOfEndPoint, yOfStartPoint, xOfEndPoint, yOfEndPoint);                    
                    break;

                case Direction.BottomLeft:

                    g.DrawLine(p, xOfStartPoint, yOfStartPoint, xOfEndPoint, yOfStartPoint);
                    g.DrawLine(p, xOfStartPoint, yOfStartPoint, xOfStartPoint, yOfEndPoint);
                    g.DrawLine(p, xOfEndPoint, yOfStartPoint, xOfEndPoint, yOfEndPoint);
                    g.DrawLine(p, xOfStartPoint, yOfEndPoint, xOfEndPoint, yOfEndPoint);                    
                    break;

                case Direction.BottomRight:

                    g.DrawLine(p, xOfStartPoint, yOfStartPoint, xOfEndPoint, yOfStartPoint);
                    g.DrawLine(p, xOfStartPoint, yOfStartPoint, xOfStartPoint, yOfEndPoint);
                    g.DrawLine(p, xOfEndPoint, yOfStartPoint, xOfEndPoint, yOfEndPoint);
                    g.DrawLine(p, xOfStartPoint, yOfEndPoint, xOfEndPoint, yOfEndPoint);                   
                    break;

                default:
                    break;
            }

        }

        /// <summary>
        /// Only exact coincidence of the two points is skipped; any other pair, including a
        /// one-pixel drag, draws the segment.
        /// </summary>
        public static void DrawLineSelection(Graphics g, Pen p, int xOfStartPoint, int yOfStartPoint, int xOfEndPoint, int yOfEndPoint)
        {
            if (xOfStartPoint == xOfEndPoint && yOfStartPoint == yOfEndPoint) return;
            g.DrawLine(p, xOfStartPoint, yOfStartPoint, xOfEndPoint, yOfEndPoint);
        }   

        /// <summary>
        /// Min and Max turn any pair of opposite corners into a top-left origin with non-negative
        /// width and height; for start (50,40) and end (20,10) the rectangle is X 20, Y 10, width
        /// 30, height 30.
        /// </summary>
        public static void DrawRectangle(Graphics g, Pen p, Point startPoint, Point endPoint)
        {
            int x = Math.Min(startPoint.X, endPoint.X);
            int xMax = Math.Max(startPoint.X, endPoint.X);
            int y = Math.Min(startPoint.Y, endPoint.Y);
            int yMax = Math.Max(startPoint.Y, endPoint.Y);
            // There is no early return here, so coincident points reach Graphics.DrawRectangle as
            // a rectangle of width and height 0.
            Rectangle rect = new Rectangle(x, y, xMax - x, yMax - y);
            g.DrawRectangle(p, rect);
        }

        /// <summary>
        /// Int overload of the normalising DrawRectangle, with the same Min and Max arithmetic and
        /// no check for coincident points.
        /// </summary>
        public static void DrawRectangle(Graphics g, Pen p, int xOfStartPoint, int yOfStartPoint, int xOfEndPoint, int yOfEndPoint)
        {
            int x = Math.Min(xOfStartPoint, xOfEndPoint);
            int xMax = Math.Max(xOfStartPoint, xOfEndPoint);
            int y = Math.Min(yOfStartPoint, yOfEndPoint);
            int yMax = Math.Max(yOfStartPoint, yOfEndPoint);
            Rectangle rect = new Rectangle(x, y, xMax - x, yMax - y);
            g.DrawRectangle(p, rect);
        }
    }
}
