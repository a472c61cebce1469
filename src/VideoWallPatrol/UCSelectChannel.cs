/*
 * Wall panel variant for picking screens. It shows no context menu, and a mouse-down toggles
 * selection of the screen under the pointer only when that screen has a decode channel.
 * ShowAllScreen splits screens that have no child screens into as many views as their output
 * channel has decode channels.
 */
using System;
using System.Windows.Forms;
using GraphLib;
using GraphLib.Collections;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Utility;
using System.Collections.Generic;
using TORTAVIA.NetView.Module.Collection;
using VideoWallPlay;
using GraphLib.Shapes;

namespace VideoWallPatrol
{
    public class UCSelectChannel : WallPanel
    {
        /// <summary>
        /// The getter always returns an empty string, whatever the setter passed to the base.
        /// </summary>
        protected override string MenuPath
        {
            get { return ""; }
            set
            {
                base.MenuPath = value;
            }
        }
        /// <summary>
        /// 重载鼠标按下
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void wall_MouseDown(object sender, MouseEventArgs e)
        {
            // Screens without a decode channel ignore clicks; for the others each click flips
            // Selected, and Invalidate repaints the shape so the new state is shown.
            if (wallAbstract.HitedScreen.DecodeChannel != null)
            {
                wallAbstract.HitedScreen.Selected = !wallAbstract.HitedScreen.Selected;
                wallAbstract.HitedScreen.Invalidate();
            }
        }
        /// <summary>
        /// 形状集合
        /// </summary>
        public ShapeCollection Shapes
        {
            get
            {
                return wallAbstract.Shapes;
            }
        }
        /// <summary>
        /// 电视墙
        /// </summary>
        public LocalScreenWall Wall
        {
            get
            {
                return wallAbstract.Wall;
            }
            set
            {
                wallAbstract.Wall = value;
            }
        }
        /// <summary>
        /// 显示所有屏幕
        /// </summary>
        public void ShowAllScreen()
        {
            // The shapes are copied into a list before the loop below runs; every shape is cast to
            // ScreenShape, so any other shape type throws InvalidCastException here.
            List<ScreenShape> shap = new List<ScreenShape>();
            foreach(Shape tempShape in this.Shapes)
            {
                ScreenShape screen = (ScreenShape)tempShape;
                shap.Add(screen);
            }
          
            foreach (ScreenShape screen in shap)
            {
                // Example: a screen with no child screens whose output channel has 4 decode
                // channels gets ViewBind(4); a screen with exactly 1 decode channel, or one that
                // already has child screens, is left unchanged.
                if (screen.ChildScreens.Count < 1 && screen.Screen.OutputChannel != null && screen.Screen.OutputChannel.DecodeChannels != null && screen.Screen.OutputChannel.DecodeChannels.Count > 1)
                    screen.MultiScreen.ViewBind(screen.Screen.OutputChannel.DecodeChannels.Count);
            }
        }
    }
}
