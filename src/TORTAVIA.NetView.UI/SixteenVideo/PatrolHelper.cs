/*
 * Process-wide singleton that starts a camera patrol in the video view. It opens the view and
 * stops the patrol it started last, if that one is still running. It then hands a new
 * IntervalPatrol over the given cameras to the view's ViewPlayManager, stepping every
 * VideoConfigService.FlipTime in the currently selected pane. Only the most recently started
 * patrol is kept, in m_Patrol.
 */
using System;
using System.Collections.Generic;
using ICSharpCode.Core;
using TORTAVIA.NetView.AddIn;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.UI;

namespace SixteenVideo
{
    /// <summary>
    /// 在选中的窗格中巡回一组摄像机, 间隔为翻页时间
    /// </summary>
    public class PatrolHelper
    {
        private static readonly PatrolHelper m_Instance = new PatrolHelper();
        private IntervalPatrol m_Patrol;

        private PatrolHelper()
        {
        }

        public static PatrolHelper Instance
        {
            get { return m_Instance; }
        }

        public bool StartPatrol(List<CameraDevice> Cameras)
        {
            // Null or empty input returns false without opening the view.
            if (Cameras == null || Cameras.Count == 0) return false;
            SixteenVideoViewContentHelper.Open();
            ViewPlayManager manager = SixteenVideoViewContentHelper.Manager;
            if (m_Patrol != null && m_Patrol.IsPatroling) m_Patrol.StopPatrol();
            List<PatrolNode> nodes = new List<PatrolNode>();
            foreach (CameraDevice camera in Cameras)
            {
                nodes.Add(new PatrolNode(camera));
            }
            // If the selected item is not a ControlViewPlay in Items, IndexOf gives -1, which
            // Math.Max turns into pane 0; a selected pane at index 3 gives the pane list {3}.
            int index = manager.Items.IndexOf(manager.SelectedItem as ControlViewPlay);
            m_Patrol = new IntervalPatrol(nodes, VideoConfigService.FlipTime, new List<int>(new int[] { Math.Max(0, index) }));
            m_Patrol.Name = ResourceService.GetString("TORTAVIA.NetView.Caption.VideoPatrol");
            // A PatrolException from the manager is shown to the user and returned as false; other
            // exceptions propagate to the caller.
            try
            {
                return manager.PlayPatrol(m_Patrol);
            }
            catch (PatrolException ex)
            {
                MessageService.ShowMessage(ex.Message);
                return false;
            }
        }
    }
}
