/*
 * Lays out a video wall's screens as shapes on a graph control and keeps them scaled to the
 * control. RefleshWall clears the control and adds one ScreenShape per screen, scaled from wall
 * coordinates to the control's size, and records the client rectangle in oldR. ChangeSize then
 * rescales every shape from oldR to the current rectangle, so RefleshWall must run before the
 * first resize. Selection on any shape is forwarded through SelectedShapeChanged. Other members
 * clear shape text and request decode state, stop playback, or delete shapes.
 */
namespace VideoWallPlay

{
    using GraphLib.Basic;

    using GraphLib.Collections;

    using GraphLib.Drawing;

    using GraphLib.Shapes;

    using GraphLib.UI;

    using TORTAVIA.NetView.Agency;

    using TORTAVIA.NetView.Module;

    using TORTAVIA.NetView.Module.Entity;

    using System;


    using System.Collections.Generic;


    using System.Drawing;


    using System.Windows.Forms;



    public class WallProcession : IDisposable

    {

        /// <summary>
        /// Client rectangle the shapes were last laid out in; ChangeSize scales from it, then
        /// replaces it.
        /// </summary>
        private RectangleF oldR = RectangleF.Empty;

        private GraphControl graphControl;

        private LocalScreenWall screenWall;

        /// <summary>
        /// Backing delegate for SelectedShapeChanged; shape_Select invokes it.
        /// </summary>
        private EventHandler k;



        public event EventHandler SelectedShapeChanged

        {

            // Synchronized accessors lock on this instance, so concurrent subscribe and
            // unsubscribe cannot lose a handler.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]

            add {

                this.k = (EventHandler)Delegate.Combine(this.k, value);

            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]

            remove {

                this.k = (EventHandler)Delegate.Remove(this.k, value);

            }

        }



        public WallProcession(GraphControl graphControl)

        {

            this.graphControl = graphControl;

            // The control is set Locked as soon as it is wrapped.
            graphControl.Locked = true;

        }



        public LocalScreenWall Wall

        {

            get

            {

           

                // Created on first read, so the getter never returns null, but RefleshWall reads
                // the field and skips layout while it is still null.
                if (null == screenWall)

                {

                    screenWall = new LocalScreenWall();

                }

                return this.screenWall;

            }

            set

            {

                screenWall = value;

                // Assigning a wall rebuilds all shapes at once.
                RefleshWall();

            }



        }



        public void RefleshWall()

        {

            // DeleteAll also detaches shape_Select, so rebuilding leaves no handler on removed
            // shapes.
            this.DeleteAll();

            this.oldR = this.graphControl.ClientRectangle;

            if (null != this.screenWall)

            {

                

                //全部以窗口区域大小 按比例算显示

                float wea = this.graphControl.Width * 1.0f / (this.screenWall.Width * 1.0f);

                // Example: a control 800 wide showing a wall 1600 wide gives 0.5, so a screen with
                // Left 400 and Right 800 is placed at x 200 with width 200.
                float heithg = this.graphControl.Height * 1.0f / (this.screenWall.Height * 1.0f);



                foreach (SingleScreen singleScreen in this.screenWall.Screens)

                {

                    ScreenShape screenShape = ScreenShape.NewScreenShape("", singleScreen, this);

                    this.graphControl.AddShape(screenShape, new PointF(singleScreen.Bounds.Left * wea, singleScreen.Bounds.Top * heithg), new SizeF((singleScreen.Bounds.Right - singleScreen.Bounds.Left) * wea, (singleScreen.Bounds.Bottom - singleScreen.Bounds.Top) * heithg));

                    screenShape.Screen = singleScreen;

                    screenShape.Select += new EventHandler(this.shape_Select);

                }

            }

        }



        /// <summary>
        /// Forwards with the shape as sender, so subscribers learn which screen was selected.
        /// </summary>
        private void shape_Select(object sender, EventArgs e)

        {

            if (k != null)

                k(sender, e);



        }



        public void SelectShape(ScreenShape shape)

        {

            // An already selected shape is left alone; otherwise the selection is cleared first,
            // leaving only this shape selected.
            if (!shape.Selected)

            {

                this.graphControl.Abstract.DeselectAll();

                shape.Selected = true;

                this.graphControl.HitHover(shape.Location);

            }

        }



        public void ChangeSize()

        {

            float wea = this.graphControl.Width * 1.0f / (this.screenWall.Width * 1.0f);

            float heithg = this.graphControl.Height * 1.0f / (this.screenWall.Height * 1.0f);







            foreach (ScreenShape shape in this.Shapes)

            {



                // Scaling is relative to oldR, not recomputed from wall coordinates, so sizes the
                // user changed are kept in proportion.
                ChangeShapeSize(shape, oldR, this.graphControl.ClientRectangle);



                shape.Invalidate();

            }

            oldR = this.graphControl.ClientRectangle;



        }



        protected internal void ChangeShapeSize(ScreenShape shape, RectangleF ORect, RectangleF NRect)

        {

            // Floors the old size so a zero-size rectangle does not cause division by zero.
            float w = ORect.Width <= 0 ? 1 : ORect.Width;

            float h = ORect.Height <= 1 ? 1 : ORect.Height;



            float scW = NRect.Width / w;

            float scH = NRect.Height / h;



            RectangleF rect = RectangleF.Empty;

            // Example: old 400x300 at origin, new 800x600, shape at (100,50) size 100x100 gives
            // scale 2 and a shape at (200,100) size 200x200.
            rect.X = ((shape.Location.X - ORect.X) * scW) + NRect.X;

            rect.Y = ((shape.Location.Y - ORect.Y) * scH) + NRect.Y;



            // A shape whose edge touches the old right or bottom edge exactly is stretched to the
            // new edge, so rounding leaves no gap at the border.
            if (shape.Location.X + shape.Size.Width == ORect.Right)

            {

                rect.Width = NRect.Right - rect.X;

            }

            else

            {

                rect.Width = shape.Size.Width * scW;

            }



            if (shape.Location.Y + shape.Size.Height == ORect.Bottom)

            {

                rect.Height = NRect.Bottom - rect.Y;

            }

            else

            {

                rect.Height = shape.Size.Height * scH;

            }



            shape.Location = rect.Location;

            shape.Size = rect.Size;



        }





        public ShapeCollection Shapes

        {

            get

            {

                return this.graphControl.Shapes;

            }

        }



        public void DeleteSelected()

        {

            int i = 0;

            // i stays 0, so the loop ends only once the count reaches zero; it depends on Delete
            // removing each shape from the selection.
            while (i < this.graphControl.Selection.Shapes.Count)

            {

                this.graphControl.Selection.Shapes[i].Delete();

            }

            this.graphControl.Invalidate();

        }



        public void DeleteAll()

        {

            int i = 0;

            // Same pattern as DeleteSelected: the front shape is detached and deleted until the
            // collection is empty.
            while (i < this.graphControl.Shapes.Count)

            {

                this.graphControl.Shapes[i].Select -= new EventHandler(this.shape_Select);

                this.graphControl.Shapes[i].Delete();

            }

            this.graphControl.Invalidate();

        }



        public ScreenShape HitedScreen

        {

            get

            {

                return this.graphControl.HitShape as ScreenShape;

            }

        }



        private List<LocalDecoderDevice> DecoderDevices = new List<LocalDecoderDevice>();



        private void GetDecoderDevices()

        {

            // Builds the list only once, when it is empty and shapes exist, keeping each local
            // decoder device once and skipping screens without an output channel.
            if ((this.DecoderDevices.Count == 0) && (this.Shapes.Count > 0))

            {

                foreach (ScreenShape shape in this.Shapes)

                {

                    if (((shape.Screen.OutputChannel != null) && (shape.Screen.OutputChannel.DecoderDevice is LocalDecoderDevice)) && !this.DecoderDevices.Contains(shape.Screen.OutputChannel.DecoderDevice as LocalDecoderDevice))

                    {

                        this.DecoderDevices.Add(shape.Screen.OutputChannel.DecoderDevice as LocalDecoderDevice);

                    }

                }

            }

        }



        public void RefreshScreenWall()

        {

            foreach (ScreenShape shape in this.Shapes)

            {

                // Clears each shape's coloured text and repaints before asking for fresh decode
                // state for the wall.
                shape.ColorTexts.Clear();

                shape.Invalidate();

            }

            TORTAVIA.NetView.AddIn.DecodeService.GetDecodeState(this.screenWall);

        }



        public void StopAllViewPlay()

        {

            foreach (ScreenShape shape in this.Shapes)

            {

                shape.StopViewPlay();

            }

        }



        #region IDisposable

        public void Dispose()

        {

            // Disposing detaches the handlers and removes every shape from the control.
            this.DeleteAll();

        }

        #endregion

    }

}
