/*
 * Binds keys to camera control of the current player. Each class passes two flags, a key and a
 * description to AbstractKeyStoke. Its Run begins one motion, focus, zoom or iris action, and its
 * Stop calls the matching End method. Every action first checks the inherited IsControlable, then
 * casts the inherited Player to IControlableViewPlay. PanAuto differs: its Run toggles automatic
 * panning and its Stop does nothing. Several classes share a key and differ only in the flags, as
 * PanUp and PanFocusOut both use Keys.Up.
 */
using System.Windows.Forms;
using TORTAVIA.NetView.AddIn;

namespace TORTAVIA.NetView.UI
{
    /// <summary>
    /// PTZ向上的控制
    /// </summary>
    class PanUp : AbstractKeyStoke
    {
        /// <summary>
        /// Uses flags (true, false) with Keys.Up. PanFocusOut uses Keys.Up with (true, true) and
        /// UpViewPlay with (false, false), so only the flags tell these bindings apart.
        /// </summary>
        public PanUp()
            : base(true, false, Keys.Up, "Ctrl and Up Pressed")
        {
        }

        public override void Run()
        {
            // Nothing happens when IsControlable is false. Otherwise the result of the as-cast is
            // called directly, with no null check of its own.
            if (IsControlable)
                (Player as IControlableViewPlay).BeginUp();
        }

        public override void Stop()
        {
            // Stop repeats the IsControlable check, so if that value changes between Run and Stop,
            // the End call is skipped or is made without a matching Begin.
            if (IsControlable)
                (Player as IControlableViewPlay).EndUp();
        }
    }

    /// <summary>
    /// PTZ向下的控制
    /// </summary>
    class PanDown : AbstractKeyStoke
    {
        public PanDown()
            : base(true, false, Keys.Down, "Ctrl and Down Pressed")
        {
        }

        public override void Run()
        {
            if (IsControlable)
                (Player as IControlableViewPlay).BeginDown();
        }

        public override void Stop()
        {
            if (IsControlable)
                (Player as IControlableViewPlay).EndDown();
        }
    }

    /// <summary>
    /// PTZ向左的控制
    /// </summary>
    class PanLeft : AbstractKeyStoke
    {
        public PanLeft()
            : base(true, false, Keys.Left, "Ctrl and Left  Pressed")
        {
        }

        public override void Run()
        {
            if (IsControlable)
                (Player as IControlableViewPlay).BeginLeft();
        }

        public override void Stop()
        {
            if (IsControlable)
                (Player as IControlableViewPlay).EndLeft();
        }
    }

    /// <summary>
    /// PTZ向右的控制
    /// </summary>
    class PanRight : AbstractKeyStoke
    {
        public PanRight()
            : base(true, false, Keys.Right, "Ctrl and Right Pressed")
        {
        }

        public override void Run()
        {
            if (IsControlable)
                (Player as IControlableViewPlay).BeginRight();
        }

        public override void Stop()
        {
            if (IsControlable)
                (Player as IControlableViewPlay).EndRight();
        }
    }

    /// <summary>
    /// PTZ的开启、关闭巡航的控制
    /// </summary>
    class PanAuto : AbstractKeyStoke
    {
        /// <summary>
        /// Keys.Space with both flags false; unlike the other classes, only Run acts.
        /// </summary>
        public PanAuto()
            : base(false, false, Keys.Space, "Space Pressed")
        {
        }


        public override void Run()
        {
            if (IsControlable)
            {
                IControlableViewPlay camera = Player as IControlableViewPlay;

                // IsPanAutoRun is read on each press, so the same key both starts and stops
                // automatic panning.
                if (camera.IsPanAutoRun)
                    camera.EndPanAuto();
                else
                    camera.BeginPanAuto();
            }
        }


        /// <summary>
        /// Empty because the toggle in Run already completes the action.
        /// </summary>
        public override void Stop()
        {
        }
    }

    /// <summary>
    /// PTZ的目标远拉控制
    /// </summary>
    class PanFocusOut : AbstractKeyStoke
    {
        /// <summary>
        /// Same key as PanUp, told apart by the second flag being true.
        /// </summary>
        public PanFocusOut()
            : base(true, true, Keys.Up, "Ctrl Shift and Up Pressed")
        {
        }

        public override void Run()
        {
            if (IsControlable)
                (Player as IControlableViewPlay).BeginFocusOut();
        }

        public override void Stop()
        {
            if (IsControlable)
                (Player as IControlableViewPlay).EndFocusOut();
        }
    }

    /// <summary>
    /// PTZ的目标拉近控制
    /// </summary>
    class PanFocusIn : AbstractKeyStoke
    {
        /// <summary>
        /// Mirrors PanFocusOut on Keys.Down: Run begins focusing in and Stop ends it.
        /// </summary>
        public PanFocusIn()
            : base(true, true, Keys.Down, "Ctrl Shift and Down Pressed")
        {
        }

        public override void Run()
        {
            if (IsControlable)
                (Player as IControlableViewPlay).BeginFocusIn();

        }

        public override void Stop()
        {
            if (IsControlable)
                (Player as IControlableViewPlay).EndFocusIn();

        }
    }

    /// <summary>
    /// PTZ的变倍减小控制
    /// </summary>
    class PanZoomOut : AbstractKeyStoke
    {
        /// <summary>
        /// Keys.Left with both flags true, whereas PanLeft has Keys.Left with only the first flag
        /// set.
        /// </summary>
        public PanZoomOut()
            : base(true, true, Keys.Left, "Shift and Left Pressed")
        {
        }

        public override void Run()
        {
            if (IsControlable)
                (Player as IControlableViewPlay).BeginZoomOut();
        }

        public override void Stop()
        {
            if (IsControlable)
                (Player as IControlableViewPlay).EndZoomOut();
        }
    }

    /// <summary>
    /// PTZ的变倍增大控制
    /// </summary>
    class PanZoomIn : AbstractKeyStoke
    {
        public PanZoomIn()
            : base(true, true, Keys.Right, "Shift and Right Pressed")
        {

        }

        public override void Run()
        {
            if (IsControlable)
                (Player as IControlableViewPlay).BeginZoomIn();

        }

        public override void Stop()
        {
            if (IsControlable)
                (Player as IControlableViewPlay).EndZoomIn();

        }
    }

    /// <summary>
    /// PTZ的光圈开启控制
    /// </summary>
    class PanIRISEnLarge : AbstractKeyStoke
    {
        /// <summary>
        /// Keys.Oemplus with both flags false; it pairs with PanIRISShring on Keys.OemMinus.
        /// </summary>
        public PanIRISEnLarge()
            : base(false, false, Keys.Oemplus, "OemPlus pressed")
        {
        }

        public override void Run()
        {

            if (IsControlable)
                (Player as IControlableViewPlay).BeginIRISEnlarge();
        }

        public override void Stop()
        {
            if (IsControlable)
                (Player as IControlableViewPlay).EndIRISEnlarge();

        }
    }

    /// <summary>
    /// PTZ的光圈关闭控制
    /// </summary>
    class PanIRISShring : AbstractKeyStoke
    {
        public PanIRISShring()
            : base(false, false, Keys.OemMinus, "OemMinus Pressed")
        {
        }

        public override void Run()
        {
            if (IsControlable)
                (Player as IControlableViewPlay).BeginIRISShring();
        }

        public override void Stop()
        {
            if (IsControlable)
                (Player as IControlableViewPlay).EndIRISShring();
        }
    }
}
